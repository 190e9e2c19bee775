/*
 * Lists the main user and every opponent in GameConstants.opponentList as player cards in a grid,
 * then starts a challenge match on request. Starting builds the in-game screen, removes every
 * MatchManager on it except its ChallengeManager, passes the same opponents and initialises the
 * match. It creates a new match only when none is current, then closes this screen with a fade.
 */
using UnityEngine;

public class ChallengeRandomGUI : GUIScript 
{
	public GameObject m_playerDataPrefab;
	public UIGrid m_playerGrid;

	// Use this for initialization
	void Start () 
	{
		UpdateLabelByConstant();
		
		User curUser = GameConstants.mainUser;
		// The main user is described with the username as both ids and the stored name field, and
		// is added before the opponents.
		MatchPlayer newPlayer = MatchPlayer.Create(curUser.parseUser.Username,curUser.parseUser.Username,curUser.parseUser.Get<string>(User.FIELD_NAME));
		
		InstantiatePlayerData(newPlayer,true);

		for(int i=0;i<GameConstants.opponentList.Count;i++)
		{
			InstantiatePlayerData(GameConstants.opponentList[i]);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateGUIScript();
	}

	public void InstantiatePlayerData(MatchPlayer curPlayer,bool isMain = false)
	{
		GameObject newFrame = Instantiate(m_playerDataPrefab) as GameObject;
		// Assigning transform.parent keeps world values, so the local position and scale are reset
		// afterwards.
		newFrame.transform.parent = m_playerGrid.gameObject.transform;
		newFrame.transform.localPosition = Vector3.zero;
		newFrame.transform.localScale = Vector3.one;
		
		FriendDataScript curScript = newFrame.GetComponent<FriendDataScript>();
		// Each card holds a one-element MatchPlayer array with its player; the main user's card is
		// marked, and no card shows a close button.
		curScript.m_currentFriend = new MatchPlayer[1]{curPlayer};
		curScript.Init();
		if(isMain)
		{
			newFrame.GetComponent<FriendDataScript>().SetMainPlayer();
		}
		newFrame.GetComponent<FriendDataScript>().m_closeButton.SetActive(false);
		
		// The grid lays out again so the new card takes its place.
		m_playerGrid.repositionNow = true;
	}

	public override void FinishFade ()
	{
		if(IsFadeIn)
		{
			IsShow = true;
			IsFadeIn = false;
		}
		if(IsFadeOut)
		{
			IsShow = false;
			IsFadeOut = false;
			CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Challenge_Random);
		}
	}
	
	public void ChallengeWithRandomPlayer()
	{
		CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame,false,GUIManager.GUIType.None);
		GameObject gameController = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
		
		ChallengeManager curMatchManager = gameController.GetComponent<ChallengeManager>();
		
		//"Destroi" os scripts de partida que não é a da partida definida
		MatchManager[] allMatchTypes = gameController.GetComponents<MatchManager>();
		for(int i=0;i<allMatchTypes.Length;i++)
		{
			if(!allMatchTypes[i].Equals(curMatchManager))
			{
				Destroy(allMatchTypes[i]);
			}
		}
		
		curMatchManager.enabled = true;
		
		curMatchManager.SetOpponent(GameConstants.opponentList.ToArray());

		curMatchManager.Init();
		
		curMatchManager.InitMatch();
		
		CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame,true);

		// No category is set here, and an existing current match is neither assigned nor loaded.
		if(GameConstants.currentMatch == null)
		{
			curMatchManager.CreateNewMatch();
		}
		
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Challenge_Random,true);
	}

	public override void UpdateLabelByConstant ()
	{
		m_labelUpdatableByConstants[0].text = Localization.Get("SELECT_FRIENDS_TITLE");
		// Labels 0 and 1 show the same title text.
		m_labelUpdatableByConstants[1].text = Localization.Get("SELECT_FRIENDS_TITLE");
		m_labelUpdatableByConstants[2].text = Localization.Get("SELECT_FRIENDS_BUTTON");
	}
}
