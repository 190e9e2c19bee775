/*
 * Explains one power-up, chosen by m_curPowerUpType, during a match. Start writes the fixed texts
 * and, for the chosen type, reveals its icon, tints its button and sets its description. When the
 * fade-out ends it clears and persists that type's show flag. If the in-game screen exists, it
 * also lets its MatchManager accept answers again.
 */
using UnityEngine;

public class PopupPowerupScript : GUIScript {

    /// <summary>
    /// The values skip 1; the switches index the arrays 0 to 3 by case, not by enum value.
    /// </summary>
    public enum PowerUpSelectionType{
        overtime = 0,
        correct_answer = 2,
        eliminate_2 = 3,
        skip_question = 4,
        /// <summary>
        /// none, or any value not listed, matches no case, so no icon, tint, description or flag
        /// change happens.
        /// </summary>
        none = 5
    }

    public PowerUpSelectionType m_curPowerUpType;
    public UISprite[] m_powerUpIcon;

    public UISprite[] m_butonsSprites;
    public Color m_activeColor;

    public float m_lerpFactor = 0.5f;


	// Use this for initialization
	void Start () {
        m_labelUpdatableByConstants[0].text = Localization.Get("POPUP_POWERUP_MAIN_TITLE");
        m_labelUpdatableByConstants[1].text = Localization.Get("POPUP_POWERUP_OTHER_TITLE");

        m_labelUpdatableByConstants[3].text = 30.ToString();
        m_labelUpdatableByConstants[4].text = 250.ToString();
        m_labelUpdatableByConstants[5].text = 150.ToString();
        m_labelUpdatableByConstants[6].text = 100.ToString();

        switch(m_curPowerUpType){
            case PowerUpSelectionType.overtime:
                m_powerUpIcon[0].gameObject.SetActive(true);

                m_butonsSprites[0].color = m_activeColor;

                m_labelUpdatableByConstants[2].text = Localization.Get("POPUP_POWERUP_OVERTIME_DESCRIBE");
                break;
            case PowerUpSelectionType.correct_answer:
                m_powerUpIcon[1].gameObject.SetActive(true);

                m_butonsSprites[1].color = m_activeColor;

                m_labelUpdatableByConstants[2].text = Localization.Get("POPUP_POWERUP_CORRECT_ANSWER_DESCRIBE");
                break;
            case PowerUpSelectionType.eliminate_2:
                m_powerUpIcon[2].gameObject.SetActive(true);

                m_butonsSprites[2].color = m_activeColor;

                m_labelUpdatableByConstants[2].text = Localization.Get("POPUP_POWERUP_ELIMINATE_2_DESCRIBE");
                break;
            case PowerUpSelectionType.skip_question:
                m_powerUpIcon[3].gameObject.SetActive(true);

                m_butonsSprites[3].color = m_activeColor;

                m_labelUpdatableByConstants[2].text = Localization.Get("POPUP_POWERUP_SKIP_QUESTION_DESCRIBE");
                break;
        }
	}

	// Update is called once per frame
	void Update () {
        UpdateGUIScript();
	}
		
	public void CloseGUI () {
        CurGUIManager.CloseGUI( (int)GUIManager.GUIType.Popup_PowerUp, true );
	}
	
	public override void FinishFade (){
		if ( IsFadeIn ){
			IsShow = true;
			IsFadeIn = false;
		}
		
		if( IsFadeOut ){

            // Clearing the flag keeps this popup from showing again. PerfilPlayerScript's level-up
            // sets the correct-answer, eliminate-2 and skip-question flags back to true.
            switch(m_curPowerUpType){
                case PowerUpSelectionType.overtime:
                    GameConstants.showOvertimePopup = false;
                    PlayerPrefs.SetString(GameConstants.PP_OVERTIME_KEY, GameConstants.showOvertimePopup.ToString());
                    break;
                case PowerUpSelectionType.correct_answer:
                    GameConstants.showCorrectAnswerPopup = false;
                    PlayerPrefs.SetString(GameConstants.PP_CORRECT_ANSWER_KEY, GameConstants.showCorrectAnswerPopup.ToString());
                    break;
                case PowerUpSelectionType.eliminate_2:
                    GameConstants.showEliminate2Popup = false;
                    PlayerPrefs.SetString(GameConstants.PP_ELIMINATE_2_KEY, GameConstants.showEliminate2Popup.ToString());
                    break;
                case PowerUpSelectionType.skip_question:
                    GameConstants.showSkipQuestionPopup = false;
                    PlayerPrefs.SetString(GameConstants.PP_SKIP_QUESTION_KEY, GameConstants.showSkipQuestionPopup.ToString());
                    break;
            }
			
            PlayerPrefs.Save();

            UIPanel matchPanel = CurGUIManager.GetGUI( (int)GUIManager.GUIType.InGame ); 
            // Checked because the popup may close with no match screen present; setting WaitPopup
            // false and enabling the answer button lets the match continue.
            if ( matchPanel != null ) {
                matchPanel.GetComponentInChildren<MatchManager>().WaitPopup = false;
                matchPanel.GetComponentInChildren<MatchManager>().EnableAnswerButton(true);
            }
			
			IsShow = false;
			IsFadeOut = false;

		    CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Popup_PowerUp);
		}
	}

}
