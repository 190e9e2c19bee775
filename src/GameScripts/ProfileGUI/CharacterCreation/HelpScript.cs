/*
 * Help screen that fills its labels with localized text and lays out its table one frame later
 * through a flag read in Update. When it closes, it gives the back key to the first open screen
 * among Shop, Perfil and Select_Game_type, checked in that order, then destroys its own GUI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HelpScript : GUIScript
{
	public UITable m_curTable;
	/// <summary>
	/// Set whenever text or visibility changes. Update turns it into one table reposition on the
	/// next frame.
	/// </summary>
	bool m_needReposition = false;

	public GameObject[] m_powerUpHelp;
	
	#region Life Cycle Methods

	void Awake()
	{
		UpdateLabelByConstant();
		
		SetBackButton();
	}

	/// <summary>
	/// The label array must hold at least 27 entries (0 to 26) in this order; fewer raises
	/// IndexOutOfRangeException. A reposition is requested because the new text changes row sizes.
	/// </summary>
	public override void UpdateLabelByConstant()
	{
		m_labelUpdatableByConstants[0].text = Localization.Get("HELP_SHOP_TITLE");
		m_labelUpdatableByConstants[1].text = Localization.Get("HELP_TURN_TITLE");
		m_labelUpdatableByConstants[2].text = Localization.Get("HELP_TURN_TEXT");
		m_labelUpdatableByConstants[3].text = Localization.Get("HELP_COIN_TITLE");
		m_labelUpdatableByConstants[4].text = Localization.Get("HELP_COIN_TEXT");
		
		
		m_labelUpdatableByConstants[5].text = Localization.Get("HELP_POWER_UP_TITLE");
		
		m_labelUpdatableByConstants[6].text = Localization.Get("HELP_TIME_TITLE");
		m_labelUpdatableByConstants[7].text = Localization.Get("HELP_TIME_TEXT");
		
		m_labelUpdatableByConstants[8].text = Localization.Get("HELP_CHANGE_QUESTION_TITLE");
		m_labelUpdatableByConstants[9].text = Localization.Get("HELP_CHANGE_QUESTION_TEXT");
		
		
		m_labelUpdatableByConstants[10].text = Localization.Get("HELP_2_POSSIBILITY_TITLE");
		m_labelUpdatableByConstants[11].text = Localization.Get("HELP_2_POSSIBILITY_TEXT");
		
		
		m_labelUpdatableByConstants[12].text = Localization.Get("HELP_OTHER_QUESTION_TITLE");
		m_labelUpdatableByConstants[13].text = Localization.Get("HELP_OTHER_QUESTION_TEXT");
		
		
		
		m_labelUpdatableByConstants[14].text = Localization.Get("HELP_GAME_MODES_TITLE");
		m_labelUpdatableByConstants[15].text = Localization.Get("HELP_FASTGAME_TITLE");
		m_labelUpdatableByConstants[16].text = Localization.Get("HELP_FASTGAME_TEXT");
		m_labelUpdatableByConstants[17].text = Localization.Get("HELP_CHALLENGE_TITLE");
		m_labelUpdatableByConstants[18].text = Localization.Get("HELP_CHALLENGE_TEXT");
		m_labelUpdatableByConstants[19].text = Localization.Get("HELP_SIMULADOREAL_TITLE");
		m_labelUpdatableByConstants[20].text = Localization.Get("HELP_SIMULADOREAL_TEXT");
		m_labelUpdatableByConstants[21].text = Localization.Get("HELP_SIMULADOPAUSADO_TITLE");
		m_labelUpdatableByConstants[22].text = Localization.Get("HELP_SIMULADOPAUSADO_TEXT");
		
		
		m_labelUpdatableByConstants[23].text = Localization.Get("HELP_CORRECT_ANSWER_TITLE");
		m_labelUpdatableByConstants[24].text = Localization.Get("HELP_CORRECT_ANSWER_TEXT");
		
		
		
		m_labelUpdatableByConstants[25].text = Localization.Get("HELP_ESTUDO_TITLE");
		m_labelUpdatableByConstants[26].text = Localization.Get("HELP_ESTUDO_TEXT");

		m_needReposition = true;
	}
	
	/// <summary>
	/// The flag is cleared right after use, so repositionNow is set once per request rather than
	/// every frame.
	/// </summary>
	void Update()
	{
		UpdateGUIScript();	
		if(m_needReposition)
		{
			m_curTable.repositionNow = true;
			m_needReposition = false;
		}
	}
	#endregion
	
	#region Game Methods
	
	public void SetBackButton(){
		BackButtonHandler.instance.SetButtonFunction(CloseHelp);
	}
	
	/// <summary>
	/// Ignored during a fade so a close cannot start mid-transition. The back-key handler is
	/// cleared before the close begins.
	/// </summary>
	public void CloseHelp()
	{
		if(IsFadeIn || IsFadeOut)
			return;
		
		BackButtonHandler.instance.ResetButtonFunction();
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Help,true);
	}
	
	#endregion
	
	#region Override Methods
	
	public override void FinishFade()
	{
		if(IsFadeIn)
		{
			IsShow = true;
			IsFadeIn = false;
			// The layout is requested again once the screen is visible, since sizes measured
			// before the fade-in may differ.
			m_needReposition = true;			
		}
		if(IsFadeOut)
		{
			IsShow = false;
			IsFadeOut = false;
			// A Unity object used as a bool is false when it is null or destroyed, so only screens
			// still open take the back key.
			if(CurGUIManager.GetGUI((int)GUIManager.GUIType.Shop))
			{
				CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Shop).m_scriptReference.GetComponent<ShopScript>().SetBackButton();
			}
			else if(CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil))
			{
				CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference.GetComponent<PerfilScript>().SetBackButton();
			}
			else if(CurGUIManager.GetGUI((int)GUIManager.GUIType.Select_Game_type))
			{
				CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Select_Game_type).m_scriptReference.GetComponent<GameTypeScript>().SetBackButton();
			}
			
			
			// Destroyed only after the back key has been handed on.
			CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Help);
		}
	}
	#endregion
}
