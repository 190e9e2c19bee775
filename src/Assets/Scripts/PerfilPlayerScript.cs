/*
 * Fills the player statistics screen. On Start it works out the level from total correct answers
 * and labels each category from the parent CategoryManager. It then shows a waiting popup and
 * starts a coroutine on the main user that calls UpdateLabelByConstant back to fill the counts.
 * GetPlayerLevel runs first and sets m_showPopup when the computed level is above the saved one.
 * In that case the callback shows the level-up popup and pays the reward instead of only hiding
 * the waiting popup. When the screen closes, the main menu and profile screens are reinitialised
 * if they are open, and after the fade-out the lastButton delegate runs before the screen destroys
 * itself.
 */
using UnityEngine;

public class PerfilPlayerScript : GUIScript {

	public delegate void LastBackButton ();

    /// <summary>
    /// Taken from the parent transform in Start; supplies category names and colours by index.
    /// </summary>
    private CategoryManager m_categoryRef;
    public UILabel[] m_categoryName;
    public UISprite[] m_categorySprite;
    public UILabel[] m_WinLoseAbandon;


	public bool m_loadProfile;
	
	public UILabel m_nameLabel;
	public UILabel m_emailLabel;

	public LastBackButton lastButton;

    /// <summary>
    /// Copied from m_categoryName.Length in Start and used as the loop bound for the category
    /// labels. In UpdateLabelByConstant the first m_categoryLen entries of
    /// m_labelUpdatableByConstants receive per-category correct counts, while entries 6 to 10 hold
    /// fixed texts.
    /// </summary>
    private int m_categoryLen;

    public UILabel[] m_percent;

    /// <summary>
    /// Set by GetPlayerLevel on a level-up and consumed once by UpdateLabelByConstant.
    /// </summary>
    private bool m_showPopup;
    /// <summary>
    /// Coins owed for the level-up; paid and reset to zero in ShowPopupAndReward.
    /// </summary>
    private int m_reward;

    [SerializeField]
    private int m_curPlayerLevel;
    [SerializeField]
    private float m_curPercentLevel;

    public UILabel m_levelLabel;
    public UISprite m_levelPercentGraphic;
    public UILabel m_levelPercentLabel;
    public GameObject m_xpObjectArea;
    public UITable m_scrollComponents;

	public UISprite loadingImage;

	public UISprite[] m_percentCategory;
	public UILabel[] m_correctCategory;

	void Start () {
        m_xpObjectArea.SetActive(true);

		// Must run before the statistics coroutine starts, because it decides through m_showPopup
		// what the coroutine's callback will do.
		GetPlayerLevel();

        m_scrollComponents.repositionNow = true;

        // Textos de posicao fixa
        m_labelUpdatableByConstants[6].text = Localization.Get("PERFIL_PROFILE").ToUpper();
        // Textos que sao atualizados
        StartCoroutine(GameConstants.mainUser.UpdateUserStatisticsData(UpdateLabelByConstant));


        // Requires this screen to be a child of an object carrying CategoryManager.
        m_categoryRef = gameObject.transform.parent.GetComponent<CategoryManager>();

        m_categoryLen = m_categoryName.Length;

        for ( int i = 0; i < m_categoryLen; i++ ){
            // Index 0 gives "01." followed by the category name; index 9 gives "10.".
            m_categoryName[i].text = string.Format( "{0:00}", i+1 ) + "." + m_categoryRef.GetNameByIndex(i);
            m_categorySprite[i].color = m_categoryRef.GetColorByIndex(i);

        }

        // The waiting popup stays up until UpdateLabelByConstant either hides it or replaces it
        // with the level-up popup.
        GUIPopupManager.GetInstance().ShowWaiting(0, string.Empty);
        
		if(m_loadProfile ) {

            if ( m_profilePic != null ){

                if ( GameConstants.mainUser != null ){
                    // Only Facebook-linked accounts download a picture, which SetTex receives; in
                    // every other case the loading image is hidden at once.
                    if ( Parse.ParseFacebookUtils.IsLinked( GameConstants.mainUser.parseUser ) ){
                        StartCoroutine(FacebookManager.instance.UserMe.WaitPicDownload(SetTex));
                    }else{
                        loadingImage.gameObject.SetActive(false);
                    }
                }else{
                    loadingImage.gameObject.SetActive(false);
                }

                if(m_nameLabel != null)
                    m_nameLabel.text = GameConstants.mainUser.Name;

                if(m_emailLabel != null)
                    m_emailLabel.text = GameConstants.mainUser.Email;

            }

        }

		// Gives the back button to ClosePerfilPlayer.
		SetBackButton();

	}
	
	public override void UpdateLabelByConstant () {
        // The flag is cleared before the popup is shown, so a later refresh only hides the waiting
        // popup.
        if( m_showPopup ) {
            m_showPopup = false;
            ShowPopupAndReward();
        }else{
            GUIPopupManager.GetInstance().Hide();
        }

        m_WinLoseAbandon[0].text = GameConstants.mainUser.TotalMatchesVictory + "";
        m_WinLoseAbandon[1].text = GameConstants.mainUser.TotalMatchesDefeat + "";
        m_WinLoseAbandon[2].text = GameConstants.mainUser.TotalMatcheSurrender + "";

	    for ( int i = 0; i < m_categoryLen; i++ ){
            m_labelUpdatableByConstants[i].text = GameConstants.mainUser.GetCategoryTotalCorrect(i) + "";
	    }

        // m_percentCategory and m_correctCategory are read with the same index, so each must be at
        // least as long as m_percent.
        for ( int i = 0; i < m_percent.Length; i++ ){

            float curPercent = GameConstants.mainUser.GetCategoryPercentCorrect(i);
            // A negative percentage is shown as "0%". The fill below uses the raw value scaled by
            // 0.01, so 75 becomes 0.75.
            m_percent[i].text = (curPercent<0? 0: curPercent) + "%";

			float percent = (GameConstants.mainUser.GetCategoryPercentCorrect (i) * 0.01f);
			
			m_percentCategory [i].fillAmount = percent;
			m_correctCategory [i].text = GameConstants.mainUser.GetCategoryTotalCorrect (i).ToString ();
		}

        // Textos que sao atualizados
        m_labelUpdatableByConstants[7].text = Localization.Get("PLAYER_PERFIL_TITLE_MATCH");
        m_labelUpdatableByConstants[8].text = Localization.Get("PLAYER_PERFIL_WINS");
	    m_labelUpdatableByConstants[9].text = Localization.Get("PLAYER_PERFIL_LOSES");
	    m_labelUpdatableByConstants[10].text = Localization.Get("PLAYER_PERFIL_TITLE_CATEGORY");
	}

	// Update is called once per frame
	void Update () {
	    UpdateGUIScript();
	}
		
	// <ADD BACK BUTTON>
    public void SetBackButton () {
        BackButtonHandler.instance.SetButtonFunction( ClosePerfilPlayer );
    }
	
	public void SetLastBackButton ( LastBackButton lastButonFunction ) {
        // Stored delegate that FinishFade calls after the fade-out.
        lastButton = lastButonFunction;
    }

	public void ClosePerfilPlayer () {
        // Ignored while any fade is running, so repeated back presses cannot start a second close.
        if( IsFadeOut || IsFadeIn){
            return;
        }

        if ( CurGUIManager.GetGUI((int)GUIManager.GUIType.MainMenu) != null ){
            ((MainMenuScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).m_scriptReference).ReinitGUI();
        }

        if ( CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil) != null ){
            ((PerfilScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ReinitGUI();
        }

        // The rest of the close happens in FinishFade once the fade-out ends.
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Perfil_Player, true);
	}

	public override void FinishFade (){

		if ( IsFadeIn ){
			
			IsShow = true;
			IsFadeIn = false;

		}

		if( IsFadeOut ){

			IsShow = false;
			IsFadeOut = false;

            // PerfilScript.GoToPerfilPlayer sets this to its own SetBackButton; it runs before the
            // screen is destroyed.
            if ( lastButton != null ){
                lastButton();
            }
			
			CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Perfil_Player);
		}

	}

	// Level methods
	private void GetPlayerLevel(){
		int curCorrect =  GameConstants.mainUser.GetTotalCorrect();
		
        // The level is the progression curve evaluated at the total correct answers, floored.
        // levelCurve gives each level's correct-answer threshold.
        m_curPlayerLevel = Mathf.FloorToInt(GameConstants.levelProgressionCurve.Evaluate(curCorrect));

        float nextLevelPoints = GameConstants.levelCurve.Evaluate(m_curPlayerLevel + 1) - GameConstants.levelCurve.Evaluate(m_curPlayerLevel);

        // Example: if levelCurve gives 100 at the current level and 160 at the next, and the
        // player has 130 correct, progress is (130-100)/60 = 0.5, which the label shows as "50%".
        m_curPercentLevel = (curCorrect - GameConstants.levelCurve.Evaluate(m_curPlayerLevel)) / nextLevelPoints;

        m_levelLabel.text = Localization.Get("PERFIL_PLAYER_LEVEL_TITLE") + m_curPlayerLevel;
        m_levelPercentLabel.text = Mathf.FloorToInt (m_curPercentLevel * 100).ToString () + "% " + Localization.Get("PERFIL_PLAYER_LEVEL_COMPLEMENT");
        m_levelPercentGraphic.fillAmount = m_curPercentLevel;

        int prevLevel = GameConstants.mainUser.Level;
        // Only a level above the saved one pays out. The reward comes from the old and new level,
        // scaled by REWARD_MULTIPLIER. The new level is saved and the user is saved now; the popup
        // appears later from the callback.
        if(m_curPlayerLevel > prevLevel)
        {
            m_showPopup = true;

            m_reward = Utils.CalculateReward(prevLevel,m_curPlayerLevel) * GameConstants.REWARD_MULTIPLIER;

            GameConstants.SaveLevel(m_curPlayerLevel);
            StartCoroutine(GameConstants.mainUser.Save());
        }	
	}
	
	// Show powerup infomation and give a reward
	private void ShowPopupAndReward(){
        // Levels 2, 4 and 7 each turn on one power-up popup flag and persist it. Other levels only
        // get the level-up popup. Only the new level is checked, so a jump from 1 to 3 never sets
        // level 2's flag.
        if(m_curPlayerLevel == 2){
            GameConstants.showSkipQuestionPopup = true;
            
            PlayerPrefs.SetString(GameConstants.PP_SKIP_QUESTION_KEY, GameConstants.showSkipQuestionPopup.ToString());
        }else

        if(m_curPlayerLevel == 4){
            GameConstants.showEliminate2Popup = true;
            
            PlayerPrefs.SetString(GameConstants.PP_ELIMINATE_2_KEY, GameConstants.showEliminate2Popup.ToString());
        }else

        if(m_curPlayerLevel == 7){
            GameConstants.showCorrectAnswerPopup = true;
			
            PlayerPrefs.SetString(GameConstants.PP_CORRECT_ANSWER_KEY, GameConstants.showCorrectAnswerPopup.ToString());
        }

		GUIPopupManager.GetInstance ().ShowLevelup( string.Format (Localization.Get ("PERFIL_LEVEUP_POPUP_MESSAGE"), m_curPlayerLevel), string.Format (Localization.Get ("PERFIL_LEVEUP_POPUP_REWARDMESSAGE"), m_reward), Localization.Get ("PERFIL_LEVEUP_POPUP_TITLE"));

        Profile.instance.AddCoin( m_reward );
        // Zeroed after paying so the amount is added once; PlayerPrefs.Save then writes out the
        // flag set above.
        m_reward = 0;
        PlayerPrefs.Save();
	}
	
}
