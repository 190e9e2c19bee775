/*
 * Runs the profile menu. It shows the player's name and, for Facebook-linked accounts, the profile
 * picture, and offers buttons that open other screens. Each navigation method first resets the
 * back-button handler and then asks the GUI manager to create the target screen; the achievement
 * and ranking buttons also close this screen. The back button comes back here through FinishFade
 * on fade-in, or through the lastButton delegate handed to the player statistics screen. ReinitGUI
 * reruns the setup only after ForceReinitGUI has armed m_reinitGUI.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class PerfilScript : GUIScript {
    
	public bool			m_loadProfile;
	
	public GameObject 	m_shopReference;
	public GameObject 	m_sendGiroReference;
	public GameObject 	m_restore;
	public UITable 		m_otherButtonsTable;

    public GameObject m_promotionalCode;
    public GameObject m_leaderboard;
    public GameObject m_achievement;
	
	/// <summary>
	/// Set by ForceReinitGUI and cleared by ReinitGUI, so the next ReinitGUI call after a forced
	/// one repeats the setup exactly once.
	/// </summary>
	private bool		m_reinitGUI;

	public UISprite loadingImage;
	
	void Start () {
        InitStart();
        SetBackButton();
	}

    private void InitStart(){
        float extraSpace = 0;

		m_restore.SetActive(false);

		extraSpace += 13f;
		
        // Vertical padding works out to 18 + 13 = 31; Reposition applies it immediately.
        m_otherButtonsTable.padding = new Vector2(0, 18 + extraSpace);
        m_otherButtonsTable.Reposition();
		
		if(m_loadProfile) {
            
            if ( m_profilePic != null ){

                if ( GameConstants.mainUser != null ){
                    if ( Parse.ParseFacebookUtils.IsLinked( GameConstants.mainUser.parseUser ) ){
                        StartCoroutine(FacebookManager.instance.UserMe.WaitPicDownload(SetTex));
                    }else{
                        loadingImage.gameObject.SetActive(false);
                    }
                }else{
                    loadingImage.gameObject.SetActive(false);
                }
                
                // The name label is filled here only when a profile picture widget exists;
                // SetBackButton fills it as well.
                UpdateLabelByConstant();
                
            }
            
        }
       
       	// Refreshes the name label's anchors after its text may have changed.
       	m_labelUpdatableByConstants[0].GetComponent<UIWidget>().UpdateAnchors();
    }
	
	public override void UpdateLabelByConstant () {
        // With no main user, the localized unknown-player text is shown instead of a name.
        if(GameConstants.mainUser != null) {
            m_labelUpdatableByConstants[0].text = GameConstants.mainUser.Name;
        }
        else {
            m_labelUpdatableByConstants[0].text = Localization.Get("UNKWON_PLAYER");
        }
	}
	
	// Update is called once per frame
	void Update () {
        UpdateGUIScript();
	}
		
	// <ADD BACK BUTTON>
    public void SetBackButton () {
        BackButtonHandler.instance.SetButtonFunction( ClosePerfil );
        // Because this also refreshes the name, every return of the back button to this screen
        // updates the label.
        UpdateLabelByConstant();
    }

	public void ClosePerfil () {
        // Ignored during any fade, so a second back press cannot close the screen twice.
        if( IsFadeOut || IsFadeIn){
            return;
        }

        if ( CurGUIManager.GetGUI((int)GUIManager.GUIType.MainMenu) != null ){
            ((MainMenuScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).m_scriptReference).ReinitGUI();
        }

        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Perfil, true);
	}
	
	// Perfil scene options
	public void GoToOptions () {
        BackButtonHandler.instance.ResetButtonFunction();

        CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Options, true );
	}
	
	public void GoToHelp () {
        BackButtonHandler.instance.ResetButtonFunction();

        CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Help, true );
	}
	
	public void GoToSendGiros () {
        BackButtonHandler.instance.ResetButtonFunction();

        CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.SendGiro, true );
	}
	
	public void GoToShop(){
        
        BackButtonHandler.instance.ResetButtonFunction();

        CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Shop, true );
	}
	
	public void ShowAbout() {
		GUIPopupManager.GetInstance().ShowAbout();
	}
	
	public void RestorePurchases () {
	}
	
	// <ADD FADE>
	public override void FinishFade() {
		if ( IsFadeIn ){
			IsShow = true;
			IsFadeIn = false;

            SetBackButton();
		}
		
		if( IsFadeOut ){
			IsShow = false;
			IsFadeOut = false;

            // On fade-out the back button goes to the main menu before this screen is destroyed.
            CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).m_scriptReference.GetComponent<MainMenuScript>().SetBackButton();

            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Perfil);
		}
	}

    public void GoToPromotionalCode() {

        BackButtonHandler.instance.ResetButtonFunction();

        // Check if player already have a promotional code on shared preferences
        if(GameConstants.SUBSCRIPTION_ESTUDO || GameConstants.SUBSCRIPTION_SIMULADO){
            // Players with either subscription flag set get a message popup instead of the code
            // entry screen.
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_VERIFY_MESSAGE"), Localization.Get("POPUP_VERIFY_TITLE"));
        }else{
            CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Popup_Promotial_Code, true );
        }
    }

    public void GoToAchievementGUI() {

        BackButtonHandler.instance.ResetButtonFunction();

        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Achievement, true);
        // Unlike the other navigation methods, this one also fades this screen out after opening
        // the target.
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Perfil, true);
    }

    public void GoToRankingGUI() {

        BackButtonHandler.instance.ResetButtonFunction();

        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Ranking, true);
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Perfil, true);
    }

    public void GoToPerfilPlayer () {

        BackButtonHandler.instance.ResetButtonFunction();

        CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Perfil_Player, true );

        // Hands SetBackButton to the new screen as lastButton, so its fade-out restores this
        // screen's back button and name. GetGUIHelper must find the screen that was just created.
        CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil_Player).m_scriptReference.GetComponent<PerfilPlayerScript>().lastButton = SetBackButton;
    }

    public void ReinitGUI () {
		if( m_reinitGUI ) {
	        InitStart();	
			m_reinitGUI = false;
		}
    }

	/// <summary>
	/// Shows the loading image and its parent, hides the picture and reruns the setup at once. It
	/// also arms m_reinitGUI so the next ReinitGUI repeats the setup.
	/// </summary>
	public void ForceReinitGUI () {
		m_reinitGUI = true;

		loadingImage.transform.parent.gameObject.SetActive(true);
		loadingImage.gameObject.SetActive(true);
		
		m_profilePic.gameObject.SetActive(false);

		InitStart();
    }
}
