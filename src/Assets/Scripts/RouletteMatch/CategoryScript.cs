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
		int categoryNumber = (int)m_currentCategory;
		categoryNumber++;
		m_nameLabel.text = m_manager.GetName(m_currentCategory);
		m_spriteList[0].color = m_manager.GetColor(m_currentCategory);
		m_spriteList[1].spriteName = m_manager.GetArmSprite(m_currentCategory);
		m_spriteList[2].spriteName = m_manager.GetHeadSprite(m_currentCategory);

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
		if(!IsFadeOut && !IsFadeIn && CurGUIManager.GetGUI(3).Equals(null))
		{
			if(Profile.instance.ChargeGiro(1,false))
			{
				CurGUIManager.InstantiateNewGUI(3,false,GUIManager.GUIType.None);
				
				MatchPlayer curPlayer = null;
				
				if(GameConstants.currentMatch != null)
				{
					if(CurGUIManager.GetGUI(1) != null)
					{
						CurGUIManager.GetGUIHelper(2).ShowRouletteGUI(false,false,true,CurGUIManager.GetGUI(1).GetComponent<FastGameManager>().CurMatchData.NumberOfCorrect);
					}
					else
					{
						for(int i=0;i<GameConstants.currentMatch.MatchPlayers.Length;i++)
						{
							if(GameConstants.currentMatch.MatchPlayers[i].PlayerId == GameConstants.mainUser.parseUser.Username)
							{
								curPlayer = GameConstants.currentMatch.MatchPlayers[i];
							}
						}
						CurGUIManager.GetGUIHelper(2).ShowRouletteGUI(false,false,true,curPlayer.CorrectQuestionsPerCategory);
					}
				}
				else
				{
					CurGUIManager.GetGUIHelper(2).ShowRouletteGUI(false,false,true,null);
				}
				CurGUIManager.CloseGUI(2,true);
			}
			else
			{
				CurGUIManager.InstantiateNewGUI(22,false,GUIManager.GUIType.None);
				((PopupNoCoinScript)CurGUIManager.GetGUIHelper(22).m_scriptReference).type = PopupNoCoinType.SPIN;
				CurGUIManager.ShowGUI(22,true);
			}
		}
	}
	
	public void GoToInGame()
	{
		UIPanel existingGUI = CurGUIManager.GetGUI(1);
		GameObject gameController = null;

		if(existingGUI == null)
		{
			CurGUIManager.InstantiateNewGUI(1,false,GUIManager.GUIType.None);
			gameController = CurGUIManager.GetGUI(1).gameObject;
			
			FastGameManager curMatchManager = gameController.GetComponent<FastGameManager>();
			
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
			curMatchManager.CurCategory = m_currentCategory;
			curMatchManager = gameController.GetComponent<FastGameManager>();
			
			curMatchManager.SetOpponent(GameConstants.opponentList.ToArray());

			curMatchManager.Init();
			
			curMatchManager.InitMatch();

			CurGUIManager.ShowGUI(1,true);

			if(GameConstants.currentMatch == null)
			{
				curMatchManager.CreateNewMatch();
			}
			else
			{
				curMatchManager.CurrentMatch = GameConstants.currentMatch;				
				curMatchManager.LoadMatchData();
			}

			CurGUIManager.CloseGUI(2,true);
		}
		else
		{
			gameController = CurGUIManager.GetGUI(1).gameObject;
			
			FastGameManager curMatchManager = gameController.GetComponent<FastGameManager>();
			curMatchManager.CurCategory = m_currentCategory;
			
			curMatchManager.Rematch(false);
			CurGUIManager.ShowGUI(1,true);
			CurGUIManager.CloseGUI(2,true);
		}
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
			CurGUIManager.DestroyGUI(2);
		}
	}
}
