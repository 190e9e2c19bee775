using UnityEngine;

public class FastGameManager : MatchManager
{

    #region Variables

    //Quick game Properties
    private MatchPlayer[] m_currentOpponent;
    Question curQuestion;

    private float m_totalMatchTime;
    //answers and right answers of this turn, per category
    private int[] m_turnAnswers = new int[6];
    private int[] m_turnCorrect = new int[6];

    #endregion

    #region Custom Functions

    public void SetOpponent( MatchPlayer[] newOpponent )
    {
        m_currentOpponent = newOpponent;
    }

    public override void InitMatch()
    {
        InitAnswerButton();

        m_questionTotalCounter = 1;
        m_timer = 0;
        m_startTimer = false;
        GetQuestion();
        StartClock();
        m_guiReference.UpdateHeaderPosition();
    }

    public void SetPlayer()
    {
        for( int i = 0; i < m_currentMatch.MatchPlayers.Length; i++)
        {
            if (m_currentMatch.MatchPlayers[i].PlayerId.Equals(GameConstants.mainUser.Username))
            {
                m_currentPlayer = m_currentMatch.MatchPlayers[i];
            }
        }
    }

    //Goes on with the match of GameConstants.currentMatch: the categories won in former turns stay won
    public void LoadMatchData()
    {
        m_currentMatch = GameConstants.currentMatch;
        SetPlayer();
        for (int i = 0; i < m_curMatchData.NumberOfCorrect.Length; i++)
        {
            m_curMatchData.NumberOfCorrect[i] = m_currentPlayer.CorrectQuestionsPerCategory[i];
        }
        UpdateHeader();
    }

    //Back from the roulette with a new category (CurCategory); a new match against the same opponents when newMatch
    public void Rematch(bool newMatch)
    {
        if (newMatch)
        {
            Init();
            CreateNewMatch();
        }
        m_questionTotalCounter++;
        GetQuestion();
        m_guiReference.ShowNextGUI(false);
        PauseClock(false);
        ResetClock();
        EnableAnswerButton(true);
    }

    public override void GetQuestion(bool usePowerUp = false)
    {
        curQuestion = QuestionManagerReference.DrawQuestion((int)m_curCategory);

        m_guiReference.UpdateQuestionTexts(
            "",
            curQuestion.QuestionText.Replace('«', '\"'),
            curQuestion.Options.ToArray(),
            m_questionTotalCounter.ToString());

        m_correctOption = curQuestion.CorrectOption;
        UpdateHeader();

        base.GetQuestion(usePowerUp);

        if (GameConstants.showNoCoinPopup)
        {
            m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false, GUIManager.GUIType.None);
            ((PopupNoCoinScript)m_guiReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.COIN;
            m_guiReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
            GameConstants.showNoCoinPopup = false;
        }
    }

    private void UpdateHeader()
    {
        m_guiReference.UpdateHeader(m_typeManager.GetName(m_curCategory), m_typeManager.GetColor(m_curCategory),
            string.Format("{0}" + Localization.Get("INGAME_COUNTER") + "{1} ",
            WonCategories().ToString(),
            m_curMatchData.NumberOfCorrect.Length.ToString()));
    }

    private int WonCategories()
    {
        int won = 0;
        for (int i = 0; i < m_curMatchData.NumberOfCorrect.Length; i++)
        {
            if (m_curMatchData.NumberOfCorrect[i] > 0)
                won++;
        }
        return won;
    }

    #endregion
    #region Unity Functions

    void Start()
    {
        m_sound.Play(0);
        m_guiReference.m_optionsTable.repositionNow = true;
        BackButtonHandler.instance.SetButtonFunction(m_guiReference.ReturnMainMenu);

        if (GameConstants.showOvertimePopup)
        {
            if (GameConstants.mainUser.Level <= 1)
            {
                ShowPopupPowerUp();
            }
            else
            {
                GameConstants.showOvertimePopup = false;
            }
        }

        m_userScoreWeekly = new ScoresWeekly();
        StartCoroutine(m_userScoreWeekly.Find(GameConstants.mainUser.Username, FindScoreWeeklyCallBack));
    }

    void Update()
    {
        if(m_isTimeOutServer)
        {
            VerifyTimeOut(Time.deltaTime);
        }

        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(Mathf.Clamp(m_timer, 0f, float.PositiveInfinity));
        string v_clockText = string.Format("{0:00}", timeSpan.Minutes) + ":" + string.Format("{0:00}", timeSpan.Seconds);
        float v_clockValue = Mathf.Clamp(1f - m_timer / 40f, 0f, 1f);

        if (!waitPopup)
        {
            if (!m_guiReference.IsFadeIn)
            {
                m_guiReference.UpdateClock(v_clockText, v_clockValue);
            }
            if (!m_guiReference.IsFadeOut)
            {
                VerifyFinishGame();
            }

            if (m_guiReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Popup_PowerUp) != null)
            {
                waitPopup = true;
            }
        }
        else
        {
            EnableAnswerButton(false);
        }

        GameConstants.UpdatePowerUpsControllers(Time.deltaTime);
    }

    public override void ResetClock()
    {
        m_timer = 40f;
    }

    public override void IncreaseClock(float seconds)
    {
        m_timer -= seconds;
        m_totalMatchTime += seconds;
    }

    void FixedUpdate()
    {
        if (m_startTimer)
        {
            IncreaseClock(Time.fixedDeltaTime);
        }
    }

    #endregion

    public override void VerifyOptionSelected(int curOption)
    {
        m_guiReference.CorrectAnswer = m_correctOption == curOption;
        m_guiReference.UpdateByVerticalScrollbar(m_correctOption);
        m_turnAnswers[(int)m_curCategory]++;

        if(!m_guiReference.CorrectAnswer)
        {
            m_guiReference.m_optionButtons[m_correctOption - 1].CorrectMode();
        }
        else
        {
            SaveCorrectQuestion((int)m_curCategory);
            m_turnCorrect[(int)m_curCategory]++;
        }

        if (curQuestion != null)
        {
            ParseAnalyticsManager.instance.TrackQuestion(GameConstants.P_ANALYTICS_FASTGAME_KEY, curQuestion.CategoryId, curQuestion.QuestionId, m_guiReference.CorrectAnswer);
        }

        m_guiReference.ShowResultGUI();
    }

    public override void VerifyFinishGame()
    {
        if (!waitPopup && m_startTimer && VerifyClock())
        {
            TimeOut();
        }
    }

    private void TimeOut()
    {
        m_turnAnswers[(int)m_curCategory]++;
        m_guiReference.QuestionTimeOut();
        m_guiReference.m_optionButtons[m_correctOption - 1].CorrectMode();
    }

    public override bool VerifyClock()
    {
        return m_timer < 0;
    }

    /// A right answer wins the category and goes back to the roulette; otherwise the turn ends.
    public void VerifyTaps()
    {
        if(m_firstTap)
        {
            m_guiReference.CloseResultGUI(false);
            m_firstTap = false;
            m_sound.Play(1);
        }
        else
        {
            m_firstTap = true;
            m_guiReference.CloseResultGUI(true);
            if (m_guiReference.CorrectAnswer && WonCategories() < m_curMatchData.NumberOfCorrect.Length)
            {
                m_guiReference.m_curAction = InGameScript.ActionInGame.Go_To_Roulette;
                m_guiReference.CurGUIManager.CloseGUI((int)GUIManager.GUIType.InGame, true);
            }
            else
            {
                FinishGame();
            }
        }
    }

    public override void FinishGame()
    {
        GUIPopupManager.GetInstance().ShowWaiting();
        waitPopup = true;
        EnableTimeOutServer(() => SaveTurnAgain(SavePlayerCompleted, SaveCompletedFinishGame));
        SaveMatchDataOnParse(true);
        GameConstants.SHOW_AD_MENU = true;
    }

    public override void GoToMainMenu()
    {
        FinishGame();
    }

    public override void CreateNewMatch()
    {
        MatchPlayer[] matchPlayers = new MatchPlayer[m_currentOpponent.Length + 1];

        User u = GameConstants.mainUser;
        m_currentPlayer = MatchPlayer.Create(u.parseUser.Username, u.parseUser.Username, u.parseUser.Get<string>(User.FIELD_NAME));
        matchPlayers[0] = m_currentPlayer;

        for (int i = 0; i < m_currentOpponent.Length; ++i)
        {
            MatchPlayer matchPlayer = m_currentOpponent[i];
            matchPlayers[i + 1] = MatchPlayer.Create(matchPlayer.PlayerId, matchPlayer.FacebookId, matchPlayer.PlayerName);
        }

        m_currentMatch = new Match();
        m_currentMatch.Create(matchPlayers, Match.MATCH_TURNS);
        m_currentMatch.Type = Match.MatchType.Quick;
        m_currentMatch.IsRevenge = GameConstants.isRevengeMatch;
        if (GameConstants.isRevengeMatch)
            GameConstants.isRevengeMatch = false;

        GUIPopupManager.GetInstance().ShowWaiting();
        waitPopup = true;
        EnableTimeOutServer(CreateNewMatch);

        StartCoroutine(m_currentMatch.Save(SaveCompleted));

        GameConstants.currentMatch = m_currentMatch;
    }

    private void SaveCompleted(Match.Result result)
    {
        if (result.sucess)
        {
            UpdateLife();
            GUIPopupManager.GetInstance().Hide();

            waitPopup = false;
            DisableTimeOutServer();

            EnableAnswerButton(true);
        }
        else
        {
            Debug.Log("Error trying to update match: " + result.errorMessage);
        }
    }

    private void SaveCompletedFinishGame(Match.Result result)
    {
        if (result.sucess)
        {
            m_guiReference.CurGUIManager.CloseGUI((int)GUIManager.GUIType.InGame, true);
            waitPopup = false;
            DisableTimeOutServer();
        }
        else
        {
            Debug.Log("Error trying to update match: " + result.errorMessage);
        }
    }

    /// Parse: the turn's results, the turn passed on, the match saved
    public override void SaveMatchDataOnParse(bool isFinishGame)
    {
        int corrects = 0;
        for (int i = 0; i < m_turnCorrect.Length; i++)
        {
            corrects += m_turnCorrect[i];
            m_currentPlayer.UpdateQuestionsPerformance(i, m_turnAnswers[i], m_turnCorrect[i]);
            GameConstants.mainUser.UpdateCategoryPerformance(i, m_turnAnswers[i], m_turnCorrect[i]);
            m_turnAnswers[i] = m_turnCorrect[i] = 0;
        }

        m_currentPlayer.IncrementCorrectQuestions(corrects);
        // a wrong answer ends a quick turn, so the turn's right answers are all in a row
        GameConstants.totalCorrectAnswerQuickGame = GameConstants.totalCorrectAnswerSuccessiveQuickGame = corrects;
        m_currentPlayer.IncrementTotalSeconds(Mathf.FloorToInt(m_totalMatchTime));
        m_totalMatchTime = 0;

        m_currentMatch.FinishPlayerTurn(m_currentPlayer);

        if (m_currentMatch.Status == Match.StatusType.Finished)
        {
            m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Result, false, GUIManager.GUIType.None);
            ParseAnalyticsManager.instance.TrackPartidas(GameConstants.P_ANALYTICS_FASTGAME_KEY, CurrentMatch.MatchPlayers.Length, CurrentMatch.TurnsCompleted, GameConstants.P_ANALYTICS_M_STATUS_MCOMPLETE);
            m_guiReference.m_curAction = InGameScript.ActionInGame.Go_To_Result2;
        }
        else
        {
            ParseAnalyticsManager.instance.TrackPartidas(GameConstants.P_ANALYTICS_FASTGAME_KEY, CurrentMatch.MatchPlayers.Length, CurrentMatch.TurnsCompleted, GameConstants.P_ANALYTICS_M_STATUS_TCOMPLETE);
            m_guiReference.m_curAction = InGameScript.ActionInGame.Go_To_MainMenu;
        }

        Profile.instance.SaveInventory();
        StartCoroutine(m_currentPlayer.Save(SavePlayerCompleted));
        StartCoroutine(m_currentMatch.Save(SaveCompletedFinishGame));

        m_userScoreWeekly.UpdateScore(corrects);
        StartCoroutine(m_userScoreWeekly.Save(SaveScoreWeeklyCallBack));
    }

    private void SavePlayerCompleted(MatchPlayer.Result result)
    {
        if (!result.sucess)
        {
            Debug.Log("Error trying to update player: " + result.errorMessage);
        }
    }

    public override void SkipQuestionPowerUp()
    {
        if (GameConstants.skipQuestionEnabled)
        {
            if (Profile.instance.ChargeCoin(100, false))
            {
                GetQuestion();
                EnableAnswerButton(true); //the options eliminated on the skipped question come back
                ResetClock();
                m_sound.Play(2);
                GameConstants.DisablePowerUpsControllers();
            }
            else
            {
                m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false, GUIManager.GUIType.None);
                ((PopupNoCoinScript)m_guiReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.BUTTON_COIN;
                m_guiReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
                GameConstants.showNoCoinPopup = true;
            }
        }
    }

    private void ShowPopupPowerUp()
    {
        m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_PowerUp, false, GUIManager.GUIType.None);
        GUIHelper h = m_guiReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_PowerUp);
        ((PopupPowerupScript)h.m_scriptReference).m_curPowerUpType = PopupPowerupScript.PowerUpSelectionType.overtime;
        m_guiReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_PowerUp, true);
        waitPopup = true;
    }
}
