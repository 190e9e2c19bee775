using UnityEngine;

// The main menu's entry for the paused exam: shows how far it went and, when pressed, goes on with it.
public class SimulationDataScript : MonoBehaviour
{
	public UILabel m_dateLabel;
	public UILabel m_progressLabel;
	public UILabel m_correctLabel;

	public ExamMatchData m_curExamData;
	public MainMenuScript m_mainMenuRef;

	public void Init()
	{
		int corrects = 0;
		for (int i = 0; i < m_curExamData.NumberOfCorrect.Length; i++)
			corrects += m_curExamData.NumberOfCorrect[i];

		m_dateLabel.text = m_curExamData.CurDate.ToLocalTime().ToString("dd/MM/yyyy HH:mm");
		m_progressLabel.text = string.Format("{0}" + Localization.Get("INGAME_COUNTER") + "{1}", m_curExamData.QuestionIndex, SimulationManager.TOTAL_QUESTIONS);
		m_correctLabel.text = corrects.ToString();
	}

	public void SelectGame()
	{
		if (m_mainMenuRef.IsFadeOut || m_mainMenuRef.IsFadeIn || m_mainMenuRef.ShowPopupLevelUp)
			return;

		GUIManager guiManager = m_mainMenuRef.CurGUIManager;
		guiManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame, false);
		SimulationManager manager = guiManager.GetGUI((int)GUIManager.GUIType.InGame).GetComponent<SimulationManager>();
		if (!manager.HasAccess())
		{
			guiManager.DestroyGUI((int)GUIManager.GUIType.InGame);
			SimulationManager.ShowLicensePopup();
			return;
		}

		BackButtonHandler.instance.ResetButtonFunction();
		ExamMatchManager.m_gamePaused = m_curExamData;
		manager.m_realMode = false;
		manager.Init();
		manager.InitMatch();

		guiManager.ShowGUI((int)GUIManager.GUIType.InGame, true);
		guiManager.CloseGUI((int)GUIManager.GUIType.MainMenu, true);
	}
}
