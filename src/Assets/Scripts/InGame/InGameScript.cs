using UnityEngine;

public class InGameScript : GUIScript
{
	public enum ActionInGame { Go_To_MainMenu, Go_To_About, Go_To_Result2, Go_To_Roulette }

	public ActionInGame m_curAction;

	//Question
	public UILabel m_titleLabel;
	public UILabel m_questionLabel;
	public UILabel m_counterLabel;
	public AnswerButton[] m_optionButtons;
	public UITable m_optionsTable;
	public UIScrollBar m_verticalScrollbar;

	//Header
	public UITable m_headerTable;
	public UILabel m_categoryLabel;
	public UISprite m_categorySprite;
	public UILabel m_headerCounterLabel;

	//Clock: [0] is the clock object (its TweenScale plays on the overtime power-up)
	public GameObject[] m_timerComponents;
	public UILabel m_clockLabel;
	public UISprite m_clockSprite;

	//Result of the answer, and the tap that goes on
	public GameObject m_resultObject;
	public UILabel m_resultLabel;
	public GameObject m_nextObject;

	private bool m_correctAnswer;
	private bool m_isTimeOut;

	public bool CorrectAnswer
	{
		get { return m_correctAnswer; }
		set { m_correctAnswer = value; }
	}

	//The match manager left on the GUI (the others are destroyed when the match starts)
	private MatchManager CurMatchManager
	{
		get
		{
			MatchManager[] managers = gameObject.GetComponents<MatchManager>();
			for (int i = 0; i < managers.Length; i++)
			{
				if (managers[i].enabled)
					return managers[i];
			}
			return null;
		}
	}

	void Update()
	{
		UpdateGUIScript();
	}

	public void UpdateQuestionTexts(string title, string question, string[] options, string counter)
	{
		m_titleLabel.text = title;
		m_questionLabel.text = question;
		m_counterLabel.text = counter;
		//a new question: no result shown, no tap to go on until it is answered
		m_resultObject.SetActive(false);
		m_nextObject.SetActive(false);

		for (int i = 0; i < m_optionButtons.Length; i++)
		{
			bool used = i < options.Length;
			m_optionButtons[i].gameObject.SetActive(used);
			if (used)
			{
				m_optionButtons[i].m_numberLabel.text = (i + 1).ToString();
				m_optionButtons[i].m_answerLabel.text = options[i];
				m_optionButtons[i].DefaultMode();
			}
		}
		m_optionsTable.repositionNow = true;
		m_verticalScrollbar.value = 0f;
	}

	public void UpdateHeader(string categoryName, Color categoryColor, string counter)
	{
		m_categoryLabel.text = categoryName;
		m_categorySprite.color = categoryColor;
		m_headerCounterLabel.text = counter;
	}

	public void UpdateHeaderPosition()
	{
		m_headerTable.repositionNow = true;
	}

	public void UpdateClock(string clockText, float clockValue)
	{
		m_clockLabel.text = clockText;
		m_clockSprite.fillAmount = clockValue;
	}

	//Scrolls the options so that the right one is in sight
	public void UpdateByVerticalScrollbar(int correctOption)
	{
		m_verticalScrollbar.value = m_optionButtons.Length > 1 ? (correctOption - 1) / (float)(m_optionButtons.Length - 1) : 0f;
	}

	public void ShowResultGUI()
	{
		m_resultLabel.text = Localization.Get(m_isTimeOut ? "INGAME_TIME_OUT" : (m_correctAnswer ? "INGAME_CORRECT" : "INGAME_WRONG"));
		m_resultObject.SetActive(true);
	}

	public void ShowNextGUI(bool show)
	{
		m_nextObject.SetActive(show);
		if (show)
		{
			for (int i = 0; i < m_optionButtons.Length; i++)
				m_optionButtons[i].GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			m_isTimeOut = false;
			m_resultObject.SetActive(false);
		}
	}

	public void CloseResultGUI(bool close)
	{
		m_resultObject.SetActive(false);
		if (close)
			m_nextObject.SetActive(false);
	}

	public void QuestionTimeOut()
	{
		if (m_isTimeOut)
			return;

		m_isTimeOut = true;
		m_correctAnswer = false;
		CurMatchManager.PauseClock(true);
		ShowResultGUI();
		ShowNextGUI(true);
	}

	//The tap on the screen after an answer
	public void VerifyTaps()
	{
		if (IsFadeIn || IsFadeOut || !m_nextObject.activeSelf)
			return;

		MatchManager manager = CurMatchManager;
		if (manager is ChallengeManager)
			((ChallengeManager)manager).VerifyTaps();
		else if (manager is FastGameManager)
			((FastGameManager)manager).VerifyTaps();
		else if (manager is SimulationManager)
			((SimulationManager)manager).VerifyTaps();
	}

	public void CheatMode(bool enabled, int correctIndex)
	{
		if (enabled)
			m_optionButtons[correctIndex].CorrectMode();
		else
			m_optionButtons[correctIndex].DefaultMode();
	}

	public void ReturnMainMenu()
	{
		if (IsFadeIn || IsFadeOut)
			return;

		CurMatchManager.GoToMainMenu();
	}

	public override void FinishFade()
	{
		if (IsFadeIn)
		{
			IsShow = true;
			IsFadeIn = false;
		}
		if (IsFadeOut)
		{
			IsShow = false;
			IsFadeOut = false;

			switch (m_curAction)
			{
			case ActionInGame.Go_To_Roulette:
				//The match goes on: this GUI waits hidden for the next category
				CurGUIManager.GetGUIHelper(m_curType).ShowRouletteGUI(false, false, false, CurMatchManager.CurMatchData.NumberOfCorrect);
				CurGUIManager.CloseGUI(m_curType, false);
				return;
			case ActionInGame.Go_To_Result2:
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Result, false);
				CurGUIManager.ShowGUI((int)GUIManager.GUIType.Result, true);
				break;
			case ActionInGame.Go_To_About:
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.MainMenu, true);
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.About, false);
				CurGUIManager.ShowGUI((int)GUIManager.GUIType.About, false);
				break;
			default:
				CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.MainMenu, true);
				break;
			}
			gameObject.SetActive(false); //no more turn end from the match manager in this frame
			CurGUIManager.DestroyGUI(m_curType);
		}
	}
}
