/*
 * Builds the screen where the player reviews who will join a multiplayer match before starting it.
 * Start adds a grid entry for the signed-in user, marked as the main player, followed by one entry
 * per item in GameConstants.opponentList. Update keeps the Next button and the player count in
 * step with that shared list every frame. Confirming either hands off to the roulette for fast
 * games or sets up a challenge match on the InGame GUI. The back button and both confirm routes
 * close this GUI, and it destroys itself once its fade-out ends.
 */
using UnityEngine;

using System;

public class SelectFriendScript : GUIScript
{
    public GameObject m_playerDataPrefab;

    public UIGrid m_playerGrid;

    public UILabel m_numberOfPlayerLabel;

    public GameObject m_nextButton;

    // Use this for initialization
    void Start()
    {
        UpdateLabelByConstant();

        // The count adds one for the local user, so two opponents with a limit of four reads
        // "3/4".
        m_numberOfPlayerLabel.text = (GameConstants.opponentList.Count + 1).ToString() + "/" + GameConstants.maxPlayerPerMatch.ToString();

        User mainUser = GameConstants.mainUser;
        // The local user is wrapped as a MatchPlayer so it can use the same entry prefab as the
        // opponents.
        MatchPlayer mainPlayer = MatchPlayer.Create(mainUser.parseUser.Username, mainUser.parseUser.Username, mainUser.parseUser.Get<string>(User.FIELD_NAME));
        InstantiatePlayerData(mainPlayer, true);
        for (var i = 0; i < GameConstants.opponentList.Count; i++)
        {
            InstantiatePlayerData(GameConstants.opponentList[i]);
        }

        // The device back button returns to the simpler friend-selection screen.
        BackButtonHandler.instance.SetButtonFunction(new BackButtonHandler.ButtonFunction(this.GoToFriendUI));
    }
	
	void Update()
    {
		UpdateGUIScript();

        // Next is disabled while the list is empty, so a match cannot start without at least one
        // opponent.
        if (GameConstants.opponentList.Count > 0)
        {
            m_nextButton.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            m_nextButton.GetComponent<UIButton>().isEnabled = false;
        }

        // The count is recomputed every frame so it follows changes made elsewhere to
        // opponentList.
        m_numberOfPlayerLabel.text = (GameConstants.opponentList.Count + 1).ToString() + "/" + GameConstants.maxPlayerPerMatch.ToString();
    }

    public void InstantiatePlayerData(MatchPlayer curPlayer, bool isMain = false)
    {
        GameObject cur = GameObject.Instantiate(m_playerDataPrefab) as GameObject;
        // Reparenting keeps the world transform, so local position and scale are reset to let the
        // grid place the entry.
        cur.transform.parent = m_playerGrid.gameObject.transform;
        cur.transform.localPosition = Vector3.zero;
        cur.transform.localScale = Vector3.one;

        FriendDataScript curData = cur.GetComponent<FriendDataScript>();
        // The entry script takes an array, so the single player is wrapped in a one-element array
        // before Init reads it.
        curData.m_currentFriend = new MatchPlayer[1] { curPlayer };
        curData.Init();
        if (isMain)
        {
            cur.GetComponent<FriendDataScript>().SetMainPlayer();
        }

        // Asks the grid to lay out its children again, which closes gaps and fits the new entry.
        m_playerGrid.repositionNow = true;
    }

    public void DeletePlayerData(GameObject curPlayer)
    {
        Destroy(curPlayer);
        m_playerGrid.repositionNow = true;
    }

    public override void FinishFade()
    {
        if (this.IsFadeIn)
        {
            this.IsShow = true;
            this.IsFadeIn = false;
        }

        if (this.IsFadeOut)
        {
            this.IsShow = false;
            this.IsFadeOut = false;
            // The GUI is removed only after its fade-out has finished.
            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Select_Friends_advanced);
        }
    }

    public void GoToFriendUI()
    {
        // Clicks during a fade are ignored so the screen cannot be opened or closed twice.
        if (this.IsFadeOut || this.IsFadeIn)
            return;


        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Friends, true);
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends_advanced, true);
    }

    public void GoToConfirm()
    {
        if (this.IsFadeOut || this.IsFadeIn)
            return;

        // Fast games go to the roulette, and every other mode starts a challenge directly.
        if (GameConstants.matchMode == GameTypeScript.ActionGameType.Fast_Game)
        {
            FastGameMultiplayer();
        }
        else
        {
            ChallengeMultiplayer();
        }

        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends_advanced, true);
    }

    private void ChallengeMultiplayer()
    {
        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame, false);

        GameObject curGUIStuff = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
        ChallengeManager curChallengeManager = curGUIStuff.GetComponent<ChallengeManager>();

        // The InGame GUI carries several MatchManager components, and all but the ChallengeManager
        // are destroyed so only the challenge logic drives the match.
        MatchManager[] m_allSystemMatchManager = curGUIStuff.GetComponents<MatchManager>();
        for (int i = 0; i < m_allSystemMatchManager.Length; i++)
        {
            if (!m_allSystemMatchManager[i].Equals(curChallengeManager))
            {
                Destroy(m_allSystemMatchManager[i]);
            }
        }

        curChallengeManager.enabled = true;
        curChallengeManager.SetOpponent(GameConstants.opponentList.ToArray());
        curChallengeManager.Init();
        curChallengeManager.InitMatch();
        CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame, true);

        // A new match is created only when none is current, so an existing match is continued.
        if (GameConstants.currentMatch == null)
        {
            curChallengeManager.CreateNewMatch();
        }

        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends_advanced, true);
    }

    private void FastGameMultiplayer()
    {
        CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Select_Friends_advanced).ShowRouletteGUI();
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends_advanced, true);
    }

    public override void UpdateLabelByConstant()
    {
        m_labelUpdatableByConstants[0].text = Localization.Get("SELECT_FRIENDS_TITLE");
        m_labelUpdatableByConstants[2].text = Localization.Get("SELECT_FRIENDS_TITLE");
        m_labelUpdatableByConstants[3].text = Localization.Get("SELECT_FRIENDS_BUTTON");

        // The reward amounts are inserted into the localized format strings.
        m_labelUpdatableByConstants[4].text = string.Format(Localization.Get("GENERAL_VICTORY_REWARD"), GameConstants.winAward);
        m_labelUpdatableByConstants[5].text = string.Format(Localization.Get("GENERAL_DEFEAT_REWARD"), GameConstants.loseAward);
    }
}
