using UnityEngine;

public class ChallengeManager : MatchManager
{   

    #region Variables

    //Challenge Properties
    private MatchPlayer[] m_currentOpponent;
    Question curQuestion;    

    private float m_totalMatchTime;
    private int m_successive;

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
        m_curCategory = CategoryManager.CategoryType.Ciencia;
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
    
    public override void GetQuestion(bool usePowerUp = false)
    {        
        if(m_curCategory >= CategoryManager.CategoryType.Historia + 1)
        {
            VerifyFinishGame();
            return;
        }

        curQuestion = QuestionManagerReference.DrawQuestion((int)m_curCategory);

        m_guiReference.UpdateQuestionTexts(
            "",
            curQuestion.QuestionText.Replace('«', '\"'),
            curQuestion.Options.ToArray(),
            m_questionTotalCounter.ToString());
            
        m_correctOption = curQuestion.CorrectOption;
        m_guiReference.UpdateHeader(m_typeManager.GetName(m_curCategory), m_typeManager.GetColor(m_curCategory),
            string.Format("{0}" + Localization.Get("INGAME_COUNTER") + "{1} ",
            m_questionTotalCounter.ToString(),
            (GameConstants.numberOfQuestionPerCategoryOnChallenge * 6).ToString()));
        
        base.GetQuestion(usePowerUp);

        if (GameConstants.showNoCoinPopup)
        {
            m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false, GUIManager.GUIType.None);
            ((PopupNoCoinScript)m_guiReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.COIN;
            m_guiReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
            GameConstants.showNoCoinPopup = false;
        }
    }

    #endregion
    #region Unity Functions

    void Start()
    {
        GameConstants.totalCorrectAnswerSuccessiveChallenge = m_successive = 0;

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

        m_curTimeSpan = System.TimeSpan.FromSeconds(Mathf.Clamp(m_timer, 0f, float.PositiveInfinity));
        float v_clockValue;
        string v_clockText = "";
        v_clockValue = Mathf.Clamp(1f - m_timer / 40f, 0f, 1f);
        v_clockText = string.Format("{0:00}", m_curTimeSpan.Minutes) + ":" + string.Format("{0:00}", m_curTimeSpan.Seconds);

        if (m_curTimeSpan.Seconds < 0)
            v_clockText = "00:00";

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

        if(!m_guiReference.CorrectAnswer)
        {
            m_guiReference.m_optionButtons[m_correctOption - 1].CorrectMode();
            m_successive = 0;
        }
        else
        {
            SaveCorrectQuestion((int)m_curCategory);
            m_successive++;
            if (m_successive > GameConstants.totalCorrectAnswerSuccessiveChallenge)
                GameConstants.totalCorrectAnswerSuccessiveChallenge = m_successive;
        }

        if (curQuestion != null)
        {
            ParseAnalyticsManager.instance.TrackQuestion(GameConstants.P_ANALYTICS_CHALLENGE_KEY, curQuestion.CategoryId, curQuestion.QuestionId, m_guiReference.CorrectAnswer);
        }

        m_guiReference.ShowResultGUI();        
    }

    /// The following method will get the next question.
    public void NextQuestion()
    {
        if(m_questionTotalCounter % GameConstants.numberOfQuestionPerCategoryOnChallenge == 0)
        {
            m_curCategory++;
        }
        m_questionTotalCounter++;
        GetQuestion();
        m_guiReference.ShowNextGUI(false);
        PauseClock(false);
        ResetClock();

        for (int i = 0; i < m_answerList.Length; i++)
        {
            m_answerList[i].GetComponent<UIButton>().isEnabled = true;
        }
    }

    public override void VerifyFinishGame()
    {
        if (!waitPopup)
        {
            if (m_questionTotalCounter > (GameConstants.numberOfQuestionPerCategoryOnChallenge * 6))
            {
                FinishGame();
            }

            if (VerifyClock())
            {
                TimeOut();
            }
        }
    }

    private void TimeOut()
    {       
        m_guiReference.QuestionTimeOut();
        m_guiReference.m_optionButtons[m_correctOption - 1].CorrectMode();
    }

    public override void FinishGame()
    {
        GUIPopupManager.GetInstance().ShowWaiting();
        waitPopup = true;
        EnableTimeOutServer(() => SaveTurnAgain(SavePlayerCompleted, SaveCompletedFinishGame));

        if (CurrentMatch.TurnPlayerIndex == (CurrentMatch.MatchPlayers.Length - 1))
        {
            m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Result, false, GUIManager.GUIType.None);
            ParseAnalyticsManager.instance.TrackPartidas(GameConstants.P_ANALYTICS_CHALLENGE_KEY, CurrentMatch.MatchPlayers.Length, CurrentMatch.TurnsCompleted, GameConstants.P_ANALYTICS_M_STATUS_MCOMPLETE);
            m_guiReference.m_curAction = InGameScript.ActionInGame.Go_To_Result2;
            SaveMatchDataOnParse(true);
        }
        else
        {
            FinishPlayerTurn(true);            
        }

        GameConstants.SHOW_AD_MENU = true;
    }  

    public void FinishPlayerTurn(bool goToAbout)
    {
        ParseAnalyticsManager.instance.TrackPartidas(GameConstants.P_ANALYTICS_CHALLENGE_KEY, CurrentMatch.MatchPlayers.Length, CurrentMatch.TurnsCompleted, GameConstants.P_ANALYTICS_M_STATUS_TCOMPLETE);
        if (goToAbout)
            m_guiReference.m_curAction = InGameScript.ActionInGame.Go_To_About;
        else
            m_guiReference.m_curAction = InGameScript.ActionInGame.Go_To_MainMenu;
        SaveMatchDataOnParse(false);
    }
    
    public override bool VerifyClock()
    {
        if (m_timer < 0)
        {
            return true;
        }
        return false;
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
        m_currentMatch.Create(matchPlayers, 1);
        m_currentMatch.Type = Match.MatchType.Challenge;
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
    
    /// Parse
    public override void SaveMatchDataOnParse(bool isFinishGame)
    {
        int corrects = 0;
        for (int i = 0; i < m_curMatchData.NumberOfCorrect.Length; i++)
            corrects += m_curMatchData.NumberOfCorrect[i];

        int categorysCount = 6;

        m_currentPlayer.IncrementCorrectQuestions(corrects);
        m_currentPlayer.IncrementTotalSeconds(Mathf.FloorToInt(m_totalMatchTime));
        GameConstants.totalCorrectAnswerChallenge = corrects;

        //Atualiza desempenho nas categorias
        for (int i = 0; i < categorysCount; ++i)
        {
            m_currentPlayer.UpdateQuestionsPerformance(i, (int)MatchPlayer.PerformanceType.Challenge, m_curMatchData.NumberOfCorrect[i]);
            GameConstants.mainUser.UpdateCategoryPerformance(i, (int)MatchPlayer.PerformanceType.Challenge, m_currentPlayer.CorrectQuestionsPerCategory[i]);
        }
        
        m_currentMatch.FinishPlayerTurn(m_currentPlayer);

        Profile.instance.SaveInventory();
        StartCoroutine(m_currentPlayer.Save(SavePlayerCompleted));
        StartCoroutine(m_currentMatch.Save(SaveCompletedFinishGame));

        m_userScoreWeekly.UpdateScore(corrects);
        StartCoroutine(m_userScoreWeekly.Save(SaveScoreWeeklyCallBack));
    }

    public override void GoToMainMenu()
    {
        DisableTimeOutServer();
        CancelledTurn();
    }
    
    public void CancelledTurn()
    {
        GUIPopupManager.GetInstance().ShowWaiting();
        FinishPlayerTurn(false);
        EnableTimeOutServer(() => SaveTurnAgain(SavePlayerCompleted, SaveCompletedFinishGame));
    }    

    private void SavePlayerCompleted(MatchPlayer.Result result)
    {
        if (result.sucess)
        {
        }
        else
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
            NextQuestion();
        }
    }
}
