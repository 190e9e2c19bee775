using UnityEngine;
using System;

// The exam ("simulado"): questions of the six categories in turn, right answers counted per category.
// Real mode runs against the exam's clock; paused mode has no clock and can be left and gone on with later.
public class SimulationManager : MatchManager
{
	public const int QUESTIONS_PER_CATEGORY = 10;
	public const int TOTAL_QUESTIONS = QUESTIONS_PER_CATEGORY * 6;

	public bool m_realMode;
	public float m_examSeconds = 3600f;

	private Question m_curQuestion;
	private bool m_finished;

	#region Trial and licence

	// The exam's free trial: counted from the first exam (User.SimulationFirstAccess, or PlayerPrefs without a user)
	public bool VerifyTrial()
	{
		DateTime firstAccess = FirstAccess();
		if (firstAccess.Equals(GameConstants.emptyDate))
			return false;
		return (firstAccess.AddDays(GameConstants.trialLearnDays) - DateTime.UtcNow).TotalSeconds > 0;
	}

	static DateTime FirstAccess()
	{
		if (GameConstants.mainUser != null)
			return GameConstants.mainUser.SimulationFirstAccess;
		DateTime date;
		if (!DateTime.TryParse(PlayerPrefs.GetString(GameConstants.PP_SIMULATION_TRIAL_DATA), out date))
			date = GameConstants.emptyDate;
		return date;
	}

	// First exam (welcome), trial, or the licence (subscription or promo code)
	public bool HasAccess()
	{
		return FirstAccess().Equals(GameConstants.emptyDate) || VerifyTrial() || GameConstants.SUBSCRIPTION_SIMULADO
			|| (GameConstants.isSuccessConnection && GameConstants.codeMessage.Resultado);
	}

	public static void ShowLicensePopup()
	{
		GUIPopupManager.GetInstance().ShowBuyLicense(Localization.Get("LICENSE_SIMULATION_MODE_TITLE"), Localization.Get("SIMULATION_MODE_TITLE"),
			() => { IAPManager.instance.BuyNonConsumableProduct(IAPManager.product(12), null); }, null);
	}

	// The first exam starts the trial
	void StartTrial()
	{
		if (GameConstants.mainUser != null)
		{
			GameConstants.mainUser.SimulationFirstAccess = DateTime.UtcNow;
			StartCoroutine(GameConstants.mainUser.Save());
		}
		else
		{
			PlayerPrefs.SetString(GameConstants.PP_SIMULATION_TRIAL_DATA, DateTime.UtcNow.ToString());
			PlayerPrefs.Save();
		}
		GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message,
			Localization.Get(m_realMode ? "HELP_SIMULADOREAL_TEXT" : "HELP_SIMULADOPAUSADO_TEXT"), Localization.Get("POPUP_WELCOME"));
	}

	#endregion

	void Start()
	{
		if (!HasAccess())
		{
			ShowLicensePopup();
			base.GoToMainMenu();
			return;
		}
		if (FirstAccess().Equals(GameConstants.emptyDate))
			StartTrial();

		m_sound.Play(0);
		m_guiReference.m_optionsTable.repositionNow = true;
		BackButtonHandler.instance.SetButtonFunction(m_guiReference.ReturnMainMenu);
	}

	public override void InitMatch()
	{
		// Only this manager plays on the GUI
		MatchManager[] managers = GetComponents<MatchManager>();
		for (int i = 0; i < managers.Length; i++)
			managers[i].enabled = managers[i] == this;

		InitAnswerButton();

		// Paused mode goes on with the kept exam
		if (!m_realMode && ExamMatchManager.m_gamePaused != null)
			m_curMatchData = ExamMatchManager.m_gamePaused;

		m_finished = false;
		m_firstTap = true;
		m_questionTotalCounter = m_curMatchData.QuestionIndex + 1;
		m_timer = m_examSeconds;
		m_startTimer = m_realMode;
		m_guiReference.m_timerComponents[0].SetActive(m_realMode);
		GetQuestion();
		m_guiReference.UpdateHeaderPosition();
	}

	public override void GetQuestion(bool usePowerUp = false)
	{
		if (m_questionTotalCounter > TOTAL_QUESTIONS)
		{
			FinishGame();
			return;
		}
		m_curCategory = (CategoryManager.CategoryType)((m_questionTotalCounter - 1) / QUESTIONS_PER_CATEGORY);
		m_curQuestion = QuestionManagerReference.DrawQuestion((int)m_curCategory);

		m_guiReference.UpdateQuestionTexts("", m_curQuestion.QuestionText.Replace('«', '"'), m_curQuestion.Options.ToArray(),
			m_questionTotalCounter.ToString());
		m_correctOption = m_curQuestion.CorrectOption;
		m_guiReference.UpdateHeader(m_typeManager.GetName(m_curCategory), m_typeManager.GetColor(m_curCategory),
			string.Format("{0}" + Localization.Get("INGAME_COUNTER") + "{1} ", m_questionTotalCounter, TOTAL_QUESTIONS));

		base.GetQuestion(usePowerUp);
	}

	public override void VerifyOptionSelected(int curOption)
	{
		m_guiReference.CorrectAnswer = m_correctOption == curOption;
		m_guiReference.UpdateByVerticalScrollbar(m_correctOption);

		if (m_guiReference.CorrectAnswer)
			SaveCorrectQuestion((int)m_curCategory);
		else
			m_guiReference.m_optionButtons[m_correctOption - 1].CorrectMode();

		m_curMatchData.QuestionIndex = m_questionTotalCounter;
		m_guiReference.ShowResultGUI();
	}

	// The taps on the screen after an answer: the first closes the result, the second goes to the next question
	public void VerifyTaps()
	{
		if (m_firstTap)
		{
			m_guiReference.CloseResultGUI(false);
			m_firstTap = false;
		}
		else
		{
			m_firstTap = true;
			m_guiReference.CloseResultGUI(true);
			NextQuestion();
		}
	}

	public void NextQuestion()
	{
		m_questionTotalCounter++;
		GetQuestion();
		if (m_finished)
			return;
		m_guiReference.ShowNextGUI(false);
		PauseClock(false);
		EnableAnswerButton(true);
	}

	void Update()
	{
		if (m_realMode && !m_finished)
		{
			TimeSpan left = TimeSpan.FromSeconds(Mathf.Clamp(m_timer, 0f, float.PositiveInfinity));
			m_guiReference.UpdateClock(string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds), Mathf.Clamp01(m_timer / m_examSeconds));
			if (VerifyClock())
				FinishGame();
		}
		GameConstants.UpdatePowerUpsControllers(Time.deltaTime);
	}

	void FixedUpdate()
	{
		if (m_realMode && m_startTimer)
			IncreaseClock(Time.fixedDeltaTime);
	}

	public override void IncreaseClock(float seconds)
	{
		m_timer -= seconds;
	}

	public override bool VerifyClock()
	{
		return m_timer < 0;
	}

	// Leaving: a paused-mode exam is kept to be gone on with; a real one is given up
	public override void GoToMainMenu()
	{
		if (m_curMatchData.QuestionIndex >= TOTAL_QUESTIONS)
		{
			FinishGame();
			return;
		}
		if (!m_realMode && m_curMatchData.QuestionIndex > 0 && ExamMatchManager.loadedMatchData)
		{
			m_curMatchData.IsPaused = true;
			if (ExamMatchManager.m_gamePaused == m_curMatchData)
			{
				ExamMatchManager.SaveMatchData();
			}
			else
			{
				ExamMatchManager.AddMatchData(m_curMatchData);
				ExamMatchManager.m_gamePaused = m_curMatchData;
			}
		}
		base.GoToMainMenu();
	}

	public override void FinishGame()
	{
		if (m_finished)
			return;
		m_finished = true;
		m_startTimer = false;

		int corrects = 0;
		for (int i = 0; i < m_curMatchData.NumberOfCorrect.Length; i++)
			corrects += m_curMatchData.NumberOfCorrect[i];

		m_curMatchData.IsFinish = true;
		m_curMatchData.IsPaused = false;
		if (ExamMatchManager.m_gamePaused == m_curMatchData)
		{
			ExamMatchManager.DeleteSave(m_curMatchData);
			ExamMatchManager.m_gamePaused = null;
		}

		GUIManager guiManager = m_guiReference.CurGUIManager;
		int result = (int)GUIManager.GUIType.Result_Simulation;
		guiManager.InstantiateNewGUI(result, false);
		guiManager.ShowGUI(result, true);
		ResultSimulationScript resultScript = (ResultSimulationScript)guiManager.GetGUIHelper(result).m_scriptReference;
		resultScript.m_numberOfCorrect = corrects;
		resultScript.m_mode = m_realMode;
		resultScript.UpdateGUI();
		BackButtonHandler.instance.SetButtonFunction(resultScript.GoToMainMenu);

		guiManager.DestroyGUI(m_guiReference.m_curType);
	}
}
