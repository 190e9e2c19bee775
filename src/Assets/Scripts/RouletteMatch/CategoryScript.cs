/*
 * Shows the category picked for the next question, with its name, colour and arm and head sprites
 * from the parent CategoryManager. From here the player can spin the roulette again or start
 * playing in that category. Spinning costs one spin from the profile; when that can't be paid, a
 * no-coin popup opens instead. Playing either creates the in-game screen with only its
 * FastGameManager kept and a new or loaded match, or reuses an open in-game screen for a rematch.
 * Init must run before SetCategory, since it fetches the manager.
 */
using System;
using Parse;
using UnityEngine;

public class CategoryScript : GUIScript
{
	CategoryManager m_manager;
	
	public UILabel m_numberLabel;
	public UILabel m_nameLabel;
	
	CategoryManager.CategoryType m_currentCategory;

	public UISprite[] m_spriteList;
	
	public GameObject[] m_otherGUIPrefabs;

	public UIPlaySoundList m_sound;

	MatchPlayer m_opponentPlayer;
	bool isInitIngame;

	public UILabel m_spinLabel;
	public Color[] m_shadowColors;

	public void SetCategory(CategoryManager.CategoryType curCategory)
	{
		m_currentCategory = curCategory;
		UpdateComponents();
	}

	private void UpdateComponents()
	{
		m_nameLabel.text
 = m_manager.GetName(m_currentCategory);
		m_spriteList[0].color = m_manager.GetColor(m_currentCategory);
		m_spriteList[1].spriteName = m_manager.GetArmSprite(m_currentCategory);
		m_spriteList[2].spriteName = m_manager.GetHeadSprite(m_currentCategory);

		// Only Historia uses the second shadow colour; every other category uses the first.
		if(m_currentCategory == CategoryManager.CategoryType.Historia)
		{
			m_spriteList[3].color = m_shadowColors[1];
		}
		else
		{
			m_spriteList[3].color = m_shadowColors[0];
		}
	}

	public void Init()
	{
		m_manager = transform.parent.GetComponent<CategoryManager>();
	}
	
	public void GoToRoulette()
	{
		// Acts only when no fade is running and no roulette screen is open.
		if(!IsFadeOut && !IsFadeIn && CurGUIManager.GetGUI((int)GUIManager.GUIType.Roulette).Equals(null))
		{
			// ChargeGiro(1,false) must succeed, spending one spin, before the roulette opens.
			if(Profile.instance.ChargeGiro(1,false))
			{
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Roulette,false,GUIManager.GUIType.None);
				
				MatchPlayer curPlayer = null;
				
				if(GameConstants.currentMatch != null)
				{
					// The roulette receives the player's progress: from the open FastGameManager's
					// match data, otherwise from the main user's MatchPlayer in the current match,
					// or null when there is no match.
					if(CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame) != null)
					{
						CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Category).ShowRouletteGUI(false,false,true,CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).GetComponent<FastGameManager>().CurMatchData.NumberOfCorrect);
					}
					else
					{
						// The loop does not stop on a match, so it keeps the last player whose
						// PlayerId equals the main user's username.
						for(int i=0;i<GameConstants.currentMatch.MatchPlayers.Length;i++)
						{
							if(GameConstants.currentMatch.MatchPlayers[i].PlayerId == GameConstants.mainUser.parseUser.Username)
							{
								curPlayer = GameConstants.currentMatch.MatchPlayers[i];
							}
						}
						CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Category).ShowRouletteGUI(false,false,true,curPlayer.CorrectQuestionsPerCategory);
					}
				}
				else
				{
					CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Category).ShowRouletteGUI(false,false,true,null);
				}
				CurGUIManager.CloseGUI((int)GUIManager.GUIType.Category,true);
			}
			else
			{
				// The popup type is set to SPIN after instantiation and before ShowGUI displays
				// it.
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin,false,GUIManager.GUIType.None);
				((PopupNoCoinScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.SPIN;
				CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin,true);
			}
		}
	}
	
	public void GoToInGame()
	{
		UIPanel existingGUI = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame);
		GameObject gameController = null;

		if(existingGUI == null)
		{
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame,false,GUIManager.GUIType.None);
			gameController = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
			
			FastGameManager curMatchManager = gameController.GetComponent<FastGameManager>();
			
			//"Destroi" os scripts de partida que não é a da partida definida
			MatchManager[] allMatchTypes = gameController.GetComponents<MatchManager>();
			for(int i=0;i<allMatchTypes.Length;i++)
			{
				// Every MatchManager on the in-game object other than its FastGameManager is
				// removed, so only that manager drives the match.
				if(!allMatchTypes[i].Equals(curMatchManager))
				{
					Destroy(allMatchTypes[i]);
				}
			}
			
			curMatchManager.enabled = true;
			// Category and opponents are set before Init and InitMatch are called.
			curMatchManager.CurCategory = m_currentCategory;
			curMatchManager = gameController.GetComponent<FastGameManager>();
			
			curMatchManager.SetOpponent(GameConstants.opponentList.ToArray());

			curMatchManager.Init();
			
			curMatchManager.InitMatch();

			CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame,true);

			// Without a current match a new one is created; otherwise the existing match is
			// assigned and its data loaded.
			if(GameConstants.currentMatch == null)
			{
				curMatchManager.CreateNewMatch();
			}
			else
			{
				curMatchManager.CurrentMatch = GameConstants.currentMatch;				
				curMatchManager.LoadMatchData();
			}

			CurGUIManager.CloseGUI((int)GUIManager.GUIType.Category,true);
		}
		else
		{
			// An open in-game screen is reused: the category changes and Rematch(false) restarts
			// it instead of building a new controller.
			gameController = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
			
			FastGameManager curMatchManager = gameController.GetComponent<FastGameManager>();
			curMatchManager.CurCategory = m_currentCategory;
			
			curMatchManager.Rematch(false);
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame,true);
			CurGUIManager.CloseGUI((int)GUIManager.GUIType.Category,true);
		}
		// PlayerPrefs are written to disk after either path.
		PlayerPrefs.Save();
	}
	
	void Start()
	{
		UpdateLabelByConstant();
		BackButtonHandler.instance.ResetButtonFunction();
	}

	public override void UpdateLabelByConstant ()
	{
		m_labelUpdatableByConstants[0].text = Localization.Get("CATEGORY_PLAY_AGAIN");
		m_labelUpdatableByConstants[1].text = Localization.Get("CATEGORY_PLAY");
	}
	
	void Update()
	{
		UpdateGUIScript();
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
			// A finished fade-out destroys this screen.
			CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Category);
		}
	}
}
