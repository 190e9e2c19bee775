/*
 * Drives the game-mode selection screen. Each mode handler stores the chosen mode in m_curAction
 * and closes this screen; StartFadeOut then copies it to GameConstants.matchMode and opens the
 * next screen for that mode. The two simulation modes first create a hidden InGame screen, then
 * start at once on a trial or first access, or pass through a subscription gate that may query the
 * store behind a waiting popup and offer a purchase. Learn mode uses the same gate with its own
 * product, and Fast and Challenge games need at least one life. Handlers do nothing while a fade
 * is running.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class GameTypeScript:GUIScript
{
	/// <summary>
	/// Mode picked on this screen. StartFadeOut copies it into GameConstants.matchMode, and None,
	/// the starting value, opens no next screen there.
	/// </summary>
	public enum ActionGameType
	{
		Simulation_Real,
		Simulation_Paused,
		Fast_Game,
		Challenge_Game,
		Learn_Game,
		None
	}

	public GameObject m_learnMode;
	public UISprite m_sessionBackground;
	/// <summary>
	/// Each mode handler sets this just before the screen closes, and StartFadeOut reads it to
	/// choose the next screen.
	/// </summary>
	ActionGameType m_curAction = ActionGameType.None;
	/// <summary>
	/// Countdown text to the next life refill, rebuilt every frame in Update.
	/// </summary>
	string timeStr;
	bool m_verifyBuyLicense = false;
	public GameObject DebugButton;

	#region Life Cycle Methods

	void Start()
	{
		SetBackButton();
		UpdateLabelByConstant();
        DebugButton.SetActive(false);
	}
	
	void Update()
	{
		UpdateGUIScript();
		// Time elapsed since the life timer started, measured by the server clock.
		TimeSpan time = ServerDateTime.instance.UtcNow - GameConstants.lifeTimer;
		
		int minutes = GameConstants.lifeRefreshMinutes-1;
		
		// Counts down from (lifeRefreshMinutes-1):59. For example, with 30 refresh minutes and 12
		// min 20 s elapsed, 29-12=17 and 59-20=39 give "17:39".
		timeStr = string.Format("{0:00}", minutes-time.Minutes)+":"+string.Format("{0:00}", 59-time.Seconds);
	}
	#endregion

	#region Game Methods

	/// <summary>
	/// Gate for both simulation modes, reached only when neither a trial nor a first access
	/// applied. A successful server check with a positive result starts the match at once.
	/// Otherwise the cached store subscription decides, refreshed first while
	/// NEED_TO_CHECK_SIMULADO is set; real is passed on to GoToSimulationInGameGUI.
	/// </summary>
	void CheckSimuladoSubscription(bool real){
		if(GameConstants.isSuccessConnection && GameConstants.codeMessage.Resultado)
		{
			GoToSimulationInGameGUI(real);
		}
		else
		{
			// Runs before the NEED_TO_CHECK_SIMULADO test so that any change ResetCheckStatus
			// makes is seen by that test.
			if(!Utils.CheckToday(true)){
			    GameConstants.ResetCheckStatus();
			}
			if(GameConstants.NEED_TO_CHECK_SIMULADO){
				// A waiting popup limited to 20 seconds covers the asynchronous store query; the
				// callback either hides it or shows the purchase popup.
				GUIPopupManager.GetInstance().ShowWaiting(20.0f, Localization.Get("LICENSE_CHECK_TITLE"));
				// verific de novo
                IAPManager.instance.CheckSubscription(IAPManager.product(12),
			    (bool result)=>
				{
                    // Caching the result and clearing the flag lets later taps use the stored
                    // answer instead of querying the store again.
                    GameConstants.SUBSCRIPTION_SIMULADO = result;
                    GameConstants.NEED_TO_CHECK_SIMULADO = false;
			        
					if(!GameConstants.SUBSCRIPTION_SIMULADO)
					{
						CurGUIManager.DestroyGUI((int)GUIManager.GUIType.InGame); // no exam: its hidden InGame screen goes
						GUIPopupManager.GetInstance().ShowBuyLicense(
							Localization.Get("LICENSE_SIMULATION_MODE_TITLE"),
							Localization.Get("SIMULATION_MODE_TITLE"),
							()=>{
                                // The purchase starts from the popup's confirm action with no
                                // completion callback, so a successful buy does not start the
                                // match from this method.
                                IAPManager.instance.BuyNonConsumableProduct(IAPManager.product(12),null);
							},
							null);
					}else{
						GUIPopupManager.GetInstance().Hide();
						GoToSimulationInGameGUI(real);
					}
				});
			}
			else{
				// Same outcome as the callback above, but from the cached subscription value with
				// no store query.
				if(!GameConstants.SUBSCRIPTION_SIMULADO)
				{
					CurGUIManager.DestroyGUI((int)GUIManager.GUIType.InGame); // no exam: its hidden InGame screen goes
					GUIPopupManager.GetInstance().ShowBuyLicense(
						Localization.Get("LICENSE_SIMULATION_MODE_TITLE"),
						Localization.Get("SIMULATION_MODE_TITLE"),
						()=>{
                            IAPManager.instance.BuyNonConsumableProduct(IAPManager.product(12),null);
						},
						null);
				}else{
					GUIPopupManager.GetInstance().Hide();
					GoToSimulationInGameGUI(real);
				}
			}
		}
	}

	/// <summary>
	/// Creates the InGame screen hidden before any check, because GoToSimulationInGameGUI needs it
	/// and the no-license path destroys it. A trial reported by SimulationManager.VerifyTrial, or a
	/// first access from VerifyWelcomePopup(0), skips the subscription gate.
	/// </summary>
	public void InitSimulationReal()
	{
		if(!IsFadeOut && !IsFadeIn)
		{
			m_curAction = ActionGameType.Simulation_Real;
			
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame,false,GUIManager.GUIType.None);
			
			GameObject curScript = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
			
			SimulationManager matchManager = curScript.GetComponent<SimulationManager>();

            if (matchManager.VerifyTrial() || VerifyWelcomePopup(0))
			{
				GoToSimulationInGameGUI(true);
			}
			else{
			    CheckSimuladoSubscription(true);
			}
		}
	}

	/// <summary>
	/// Same flow as InitSimulationReal, but the simulation starts with real mode off.
	/// </summary>
	public void InitSimulationPaused()
	{
		if(!IsFadeOut && !IsFadeIn)
		{
            m_curAction = ActionGameType.Simulation_Paused;
			
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame,false,GUIManager.GUIType.None);
			
			GameObject curScript = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;

			SimulationManager matchManager = curScript.GetComponent<SimulationManager>();

            if (matchManager.VerifyTrial() || VerifyWelcomePopup(0))
			{
				GoToSimulationInGameGUI(false);
			}
			else{
			    CheckSimuladoSubscription(false);
			}
		}
	}

	public void BackMainMenu()
	{
		if(!IsFadeOut && !IsFadeIn)
		{
			BackButtonHandler.instance.ResetButtonFunction();
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.MainMenu,true,GUIManager.GUIType.Select_Game_type);
		}
	}
	
	public void SetBackButton(){
		BackButtonHandler.instance.SetButtonFunction(BackMainMenu);
	}
	
	/// <summary>
	/// Needs at least one life; at zero or below it opens the no-life popup and stays on this
	/// screen. Otherwise it records the mode and closes this screen, and StartFadeOut opens
	/// opponent selection.
	/// </summary>
	public void FastGame()
	{
		if(!IsFadeOut && !IsFadeIn)
		{
			if(GameConstants.life>0){
				BackButtonHandler.instance.ResetButtonFunction();
                m_curAction = ActionGameType.Fast_Game;
				CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Game_type,true);
			}else{
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoLife,true,GUIManager.GUIType.None);
			}
		}
	}
	
	/// <summary>
	/// Same life rule as FastGame, recording Challenge_Game instead.
	/// </summary>
	public void ChallengeGame()
	{
		if(!IsFadeOut && !IsFadeIn)
		{
			if(GameConstants.life>0){
				BackButtonHandler.instance.ResetButtonFunction();
                m_curAction = ActionGameType.Challenge_Game;
				CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Game_type,true);
			}else{
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoLife,true,GUIManager.GUIType.None);
			}
		}
	}
	
	#endregion

	#region Override Methods

	/// <summary>
	/// The screen's GUI is destroyed only once its fade-out finishes, after StartFadeOut has
	/// already opened the next screen.
	/// </summary>
	public override void FinishFade()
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
			
			CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Select_Game_type);
		}
	}
	
	/// <summary>
	/// matchMode is set before the switch so the next screen sees the chosen mode, and
	/// base.StartFadeOut runs last. The simulation modes only reveal the InGame screen created
	/// earlier, Fast and Challenge create and show Select_Opponents, Learn has this screen's helper
	/// show the roulette, and None opens nothing.
	/// </summary>
	public override void StartFadeOut()
	{
        GameConstants.matchMode = m_curAction;
		
		switch(m_curAction)
		{
		case ActionGameType.Simulation_Real:
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame,false);
			break;
		case ActionGameType.Simulation_Paused:
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame,false);
			break;
		case ActionGameType.Fast_Game:
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Opponents,false,GUIManager.GUIType.None);
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.Select_Opponents,true);
			break;
		case ActionGameType.Challenge_Game:
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Opponents,false,GUIManager.GUIType.None);
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.Select_Opponents,true);
			break;
		case ActionGameType.Learn_Game:
			CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Select_Game_type).ShowRouletteGUI(true,
				true,
				false);
			break;
		}
		
		base.StartFadeOut();
	}
	#endregion

	public void GoToHelp()
	{
		CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Help,true,GUIManager.GUIType.None);
	}
	
	/// <summary>
	/// Learn mode gate, in this order: a learn trial or first access (VerifyWelcomePopup(1)), then
	/// a positive server check, then the cached or freshly queried product 11 subscription. No
	/// InGame screen exists for this mode, so the no-license path has nothing to destroy.
	/// </summary>
	public void CheckLearnSubscription()
	{
		if(IsFadeOut || IsFadeIn)
		    return;
		
		if(RouletteScript.VerifyLearnGameTrial() || VerifyWelcomePopup(1))
		{
			InitLearnGame();
		}
		else if(GameConstants.isSuccessConnection && GameConstants.codeMessage.Resultado)
		{
			InitLearnGame();
		}
		else
		{
			if(!Utils.CheckToday(true))
			{
			    GameConstants.ResetCheckStatus();
			}
			if(GameConstants.NEED_TO_CHECK_ESTUDO)
			{
				GUIPopupManager.GetInstance().ShowWaiting(20.0f, Localization.Get("LICENSE_CHECK_TITLE"));
				// verific de novo
                IAPManager.instance.CheckSubscription(IAPManager.product(11),
			    (bool result)=>
				{
                    GameConstants.SUBSCRIPTION_ESTUDO = result;
                    GameConstants.NEED_TO_CHECK_ESTUDO = false;
			        
					if(!GameConstants.SUBSCRIPTION_ESTUDO)
					{
						GUIPopupManager.GetInstance().ShowBuyLicense(
							Localization.Get("LICENSE_LEARN_MODE_TITLE"),
							Localization.Get("LEARN_MODE_TITLE"),
							()=>{
                                IAPManager.instance.BuyNonConsumableProduct(IAPManager.product(11),null);
							},
							null);
					}else{
						GUIPopupManager.GetInstance().Hide();
						InitLearnGame();
					}
				});
			}
			else{
				if(!GameConstants.SUBSCRIPTION_ESTUDO)
				{
					GUIPopupManager.GetInstance().ShowBuyLicense(
						Localization.Get("LICENSE_LEARN_MODE_TITLE"),
						Localization.Get("LEARN_MODE_TITLE"),
						()=>{
                            IAPManager.instance.BuyNonConsumableProduct(IAPManager.product(11),null);
						},
						null);
				}else{
					GUIPopupManager.GetInstance().Hide();
					InitLearnGame();
				}
			}
		}
	}
	
	/// <summary>
	/// Assumes a Roulette GUI already exists and that its script reference is a RouletteScript;
	/// otherwise the lookup or cast fails. Verification is switched off there once access has been
	/// granted.
	/// </summary>
	public void InitLearnGame()
	{
		BackButtonHandler.instance.ResetButtonFunction();
        m_curAction = ActionGameType.Learn_Game;
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Game_type,true);
		((RouletteScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Roulette).m_scriptReference).EnableVerification = false;
	}

    public override void UpdateLabelByConstant()
    {
    }
	
	void GoToShop()
	{
		CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Shop,true,GUIManager.GUIType.None);
	}
	
	/// <summary>
	/// Returns true when the mode has never been accessed: index 0 is simulation, 1 is learn, and
	/// any other index gives false. With a logged-in mainUser the stored first-access date is
	/// compared to emptyDate. Without one, a missing PlayerPrefs key counts as a first access.
	/// </summary>
	bool VerifyWelcomePopup(int index)
	{
		if(GameConstants.mainUser!=null)
		{
			switch(index)
			{
			case 0:
				if(GameConstants.mainUser.SimulationFirstAccess==GameConstants.emptyDate)
				{
					return true;
				}
				return false;
			case 1:
				if(GameConstants.mainUser.LearnGameFirstAccess==GameConstants.emptyDate)
				{
					return true;
				}
				return false;
			default:
				return false;
			}
		}
		else
		{
			switch(index)
			{
			case 0:
				if(!PlayerPrefs.HasKey(GameConstants.PP_SIMULATION_TRIAL_DATA))
				{
					return true;
				}
				DateTime date;
				// A value that fails to parse leaves date as DateTime.MinValue, which is then
				// compared with emptyDate like any parsed date.
				DateTime.TryParse(PlayerPrefs.GetString(GameConstants.PP_SIMULATION_TRIAL_DATA),out date);
				if(date.Equals(GameConstants.emptyDate))
				{
					return true;
				}
				return false;
			case 1:
				if(!PlayerPrefs.HasKey(GameConstants.PP_LEARNMODE_TRIAL_DATA))
				{
					return true;
				}
				DateTime date1;
				DateTime.TryParse(PlayerPrefs.GetString(GameConstants.PP_LEARNMODE_TRIAL_DATA),out date1);
				if(date1.Equals(GameConstants.emptyDate))
				{
					return true;
				}
				return false;
			default:
				return false;
			}
		}
	}

    /// <summary>
    /// Removes every MatchManager on the InGame object except the SimulationManager, so only that
    /// one runs the match. It then enables it, sets the real/paused flag before Init so both Init
    /// and InitMatch see it, and closes this screen last.
    /// </summary>
    void GoToSimulationInGameGUI(bool isReal)
	{
		BackButtonHandler.instance.ResetButtonFunction();

		GameObject curScript = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;

		SimulationManager sManager = curScript.GetComponent<SimulationManager>();

		MatchManager[] matchManagers = curScript.GetComponents<MatchManager>();
		
		for(int i = 0; i < matchManagers.Length; i++)
		{
			if(!matchManagers[i].Equals(sManager))
			{
				Destroy(matchManagers[i]);
			}
		}
		sManager.enabled = true;
        sManager.m_realMode = isReal;

		sManager.Init();

		sManager.InitMatch();

		// The InGame screen itself is revealed later in StartFadeOut, based on the m_curAction the
		// caller set.
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Game_type,true);
	}
}
