/*
 * Base MonoBehaviour for a question round. It holds the current Match and MatchPlayer, the answer
 * buttons, the clock flag and the per-category correct counts, and it declares virtual hooks that
 * subclasses fill in for questions, answers, the clock and saving. Init must run before any
 * correct answer is recorded. Power-ups charge coins through Profile and open a no-coin popup when
 * the charge fails. A server time-out guard stores a retry action and counts elapsed time; past
 * the cooldown it offers a retry or a return to the main menu without saving.
 */
using UnityEngine;
using System;

public class MatchManager : MonoBehaviour 
{
	//
	// Structures
	//
	private QuestionsManager m_questionManagerReference;
	[SerializeField]
	protected CategoryManager.CategoryType m_curCategory;
	protected CategoryManager m_typeManager;
	
	//
	// Properties
	//
	[SerializeField]
	protected int m_correctOption;
	public InGameScript m_guiReference;
	protected ExamMatchData m_curMatchData;
	protected float m_timer;
	protected bool m_startTimer;
	
	public AnswerButton[] m_answerList;
	
	protected Match m_currentMatch;
	protected MatchPlayer m_currentPlayer;
	protected float m_cooldownTimerLimit=4;
	protected bool m_firstTap=true;
	//Match counter => counts number of questions answered. if it can answer, it end the game
	protected int m_questionTotalCounter;
	//
	// Properties
	//
	protected System.TimeSpan m_curTimeSpan;
	[SerializeField]
	protected bool m_isCheatMode;
	protected bool[] m_powerUpsCooldown;
	protected float[] m_powerUpsTimer;
	public int[] LastCorrectAnswer {
		get { return m_lastCorrectAnswer; }
		set { m_lastCorrectAnswer = value; }
	}
	//
	// Time out server
	//
	protected bool waitPopup=false;
	protected float m_timeOutServerTime;
	/// <summary>
	/// Seconds VerifyTimeOut lets pass before it shows the time-out popup.
	/// </summary>
	protected float m_timeOutCoolDown=30 ;
	protected bool m_isTimeOutServer;
	/// <summary>
	/// The retry run when the player confirms the time-out popup; EnableTimeOutServer sets it.
	/// </summary>
	protected Action m_confirmAction;
	
	//
	// Sounds
	//
	[SerializeField]
	protected UIPlaySoundList m_sound;
	// INDICE DO OPTIONS, POIS O CORRECT É 1,2,3.
	private int[] m_lastCorrectAnswer;
	
	//
	// Properties
	//
	public Match CurrentMatch {
		get { return m_currentMatch; }
		set { m_currentMatch = value; }
	}
	public void InitAnswerButton()
	{
		for(int i=0;i<m_answerList.Length;i++)
		{
			m_answerList[i].m_matchManager = this;
		}
	}
	public ExamMatchData CurMatchData {
		get	{ return m_curMatchData; }
		set	{ m_curMatchData = value; }
	}
	public QuestionsManager QuestionManagerReference
	{
		get {return m_questionManagerReference;}
		set {m_questionManagerReference = value;}
	}
		
	public CategoryManager.CategoryType CurCategory
	{
		get {return m_curCategory;}
		set {m_curCategory = value;}
	}
	public bool WaitPopup {
		get { return waitPopup; }
		set { waitPopup = value; }
	}
	protected ScoresWeekly m_userScoreWeekly;
	/// <summary>
	/// Starts a fresh ExamMatchData stamped with the current UTC time, with six-slot per-category
	/// arrays. It also reads CategoryManager from the parent transform, so this object needs a
	/// parent that has one.
	/// </summary>
	public void Init()
	{
		m_questionManagerReference = QuestionsManager.instance;
		m_curMatchData = new ExamMatchData();
		m_curMatchData.CurDate = DateTime.UtcNow;
		m_curMatchData.NumberOfCorrect = new int[6];
		m_typeManager = transform.parent.GetComponent<CategoryManager>();
		LastCorrectAnswer = new int[6];
		for (int i=0;i<6;i++) {
			LastCorrectAnswer[i] = 0;
		}
	}
	
	//
	// Action methods
	//
	public virtual void InitMatch(){}
	/// <summary>
	/// By default this resets the power-up controls for each new question, but not when usePowerUp
	/// is true.
	/// </summary>
	public virtual void GetQuestion(bool usePowerUp = false)
	{
		if (!usePowerUp) {
			GameConstants.ResetPowerUpsControllers();
		}
	}
	public virtual void VerifyOptionSelected(int curOption){}
	public virtual void StartClock()
	{
		// The clock is reset before it is enabled so a new question never starts from the old
		// time.
		ResetClock();
		m_startTimer=true;
	}
	public virtual void IncreaseClock(float seconds){}
	public virtual void ResetClock(){}
	public virtual bool VerifyClock()
	{
		return false;
	}
	public virtual void PauseClock(bool isPaused)
	{
		m_startTimer=!isPaused;
	}
	public virtual void GoToMainMenu()
	{
		m_guiReference.m_curAction= InGameScript.ActionInGame.Go_To_MainMenu;
		m_guiReference.CurGUIManager.CloseGUI((int)GUIManager.GUIType.InGame);
	}
	public virtual void VerifyFinishGame() {}
	public virtual void FinishGame() {}
	public void SaveCorrectQuestion(int categoryIndex)
	{
		// categoryIndex must be 0 to 5 to fit the array that Init creates.
		m_curMatchData.NumberOfCorrect[categoryIndex]++;	
	}
	public virtual void CreateNewMatch(){}
	public virtual void SaveMatchDataOnParse(bool isFinishGame){}
	
	public virtual void SkipQuestionPowerUp(){}
	/// <summary>
	/// Costs 150 coins. Example: with four buttons and m_correctOption 3, the wrong indices 0, 1
	/// and 3 are the candidates, and two of them are drawn without repeats and disabled. At least
	/// two wrong answers are needed.
	/// </summary>
	public virtual void EliminateTwoAnswersPowerUp()
	{
		if (GameConstants.eliminate2QuestionEnabled)
		{
			if (Profile.instance.ChargeCoin(150))
			{
				m_sound.Play(3, false);
				System.Collections.Generic.List<int> lstOptions = new System.Collections.Generic.List<int>();
				for (int i=0; i<m_answerList.Length; i++)
				{
					if (!(i+1).Equals(m_correctOption))
					{
						lstOptions.Add(i);
					}
				}
				int limit = 2;
				int [] answersToMove = new int[limit];
				for(int i=0;i<limit;i++)
				{
					int rand= UnityEngine.Random.Range(0,lstOptions.Count);
					answersToMove[i]=lstOptions[rand];
					lstOptions.RemoveAt(rand);
				}
				m_answerList[answersToMove[0]].GetComponent<UIButton>().isEnabled = false;
				m_answerList[answersToMove[1]].GetComponent<UIButton>().isEnabled = false;
				GameConstants.DisablePowerUpsControllers();
			}
			else
			{
				m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false);
				((PopupNoCoinScript)m_guiReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.BUTTON_COIN;
				m_guiReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
				GameConstants.showNoCoinPopup = true;
			}
		}
	}
	/// <summary>
	/// Costs 250 coins and presses the correct button, at index m_correctOption minus 1, for the
	/// player.
	/// </summary>
	public virtual void CorrectAnswerPowerUp()
	{		
		if (GameConstants.correctQuestionEnabled)
		{
			if(Profile.instance.ChargeCoin(250))
			{
				m_answerList[m_correctOption-1].GetComponent<AnswerButton>().VerifyAnswerButton();
				m_guiReference.UpdateByVerticalScrollbar(m_correctOption);
				m_sound.Play(5, false);
				GameConstants.DisablePowerUpsControllers();
			}
			else
			{
				m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false);
				((PopupNoCoinScript)m_guiReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.BUTTON_COIN;
				m_guiReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
				GameConstants.showNoCoinPopup = true;
			}					
		}
	}
	/// <summary>
	/// Costs 30 coins and adds 40 seconds to m_timer, then pulses the first timer component from
	/// scale 1.4 back to 1 over 2 seconds.
	/// </summary>
	public virtual void OvertimePowerUp()
	{
		if (GameConstants.overtimeEnabled)
		{
			if(Profile.instance.ChargeCoin(30))
			{
				m_sound.Play(4, false);
				
				m_timer += 40;
				TweenScale clockTween = m_guiReference.m_timerComponents[0].GetComponent<TweenScale>();
				clockTween.from = new Vector3(1.4f,1.4f,1f);
				clockTween.to = Vector3.one;
				clockTween.duration = 2f;
				clockTween.enabled = true;
				clockTween.ResetToBeginning();
				clockTween.PlayForward();
				
				GameConstants.DisablePowerUpsControllers();
			}
			else
			{
				m_guiReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false);
				((PopupNoCoinScript)m_guiReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.BUTTON_COIN;
				m_guiReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
				GameConstants.showNoCoinPopup = true;
			}					
		}
	}	
	/// <summary>
	/// Passes the 0-based index of the right answer along with the toggled flag.
	/// </summary>
	public void CheatMode()
	{
		m_isCheatMode = !m_isCheatMode;
		m_guiReference.CheatMode(m_isCheatMode, m_correctOption-1);
	}
	public void EnableAnswerButton(bool curStatus)
	{
		for(int i=0;i<m_answerList.Length;i++)
		{
			m_answerList[i].GetComponent<UIButton>().isEnabled=curStatus;
		}
	}
	/// <summary>
	/// Takes one life, and when the count drops from the maximum, stores the server UTC time in
	/// lifeTimer. The life is saved, then the user is saved behind a waiting popup that
	/// AfterSavingUser either hides or turns into an error.
	/// </summary>
	public virtual void UpdateLife()
	{
		int lifePrev = GameConstants.life;
		GameConstants.life--;
		if (lifePrev == GameConstants.maxLife) {
			GameConstants.lifeTimer = ServerDateTime.instance.UtcNow;
		}
		
		GameConstants.SaveLife();
		GUIPopupManager.GetInstance().ShowWaiting(0f,string.Empty);
		StartCoroutine(GameConstants.mainUser.Save(AfterSavingUser));
	}		
	//
	// Time out server
	//
	protected void EnableTimeOutServer(Action currentAction)
	{
		m_timeOutServerTime = 0;
		m_isTimeOutServer = true;
		m_confirmAction = currentAction;
	}
	/// <summary>
	/// Adds curDelta to the elapsed time. Once the total passes m_timeOutCoolDown (30 by default),
	/// it shows an OK/Cancel popup where OK runs the stored retry and Cancel leaves without saving.
	/// </summary>
	protected virtual void VerifyTimeOut(float curDelta)
	{	
		m_timeOutServerTime += curDelta;
		if(m_timeOutServerTime > m_timeOutCoolDown)
		{			
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel, Localization.Get("POPUP_TIME_OUT_SERVER_MESSAGE"),Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), TimeOutException, GoToMainMenuNoSaved);
		}
	}
	protected void TimeOutException()
	{
		m_confirmAction();
	}
	protected void DisableTimeOutServer()
	{
		m_isTimeOutServer = false;
	}
	// The time-out's retry at the end of a turn: the turn is counted already, only its saves run again.
	protected void SaveTurnAgain(Action<MatchPlayer.Result> playerSaved, Action<Match.Result> matchSaved)
	{
		GUIPopupManager.GetInstance().ShowWaiting();
		// Re-arms the guard with this same call, so a second time-out retries the same saves.
		EnableTimeOutServer(() => SaveTurnAgain(playerSaved, matchSaved));
		// The three saves run as separate coroutines with no order between them.
		StartCoroutine(m_currentPlayer.Save(playerSaved));
		StartCoroutine(m_currentMatch.Save(matchSaved));
		StartCoroutine(m_userScoreWeekly.Save(SaveScoreWeeklyCallBack));
	}
	protected virtual void GoToMainMenuNoSaved()
	{
		// Clears m_isTimeOutServer, then hides the popup and closes the in-game GUI with the
		// main-menu action, as GoToMainMenu does.
		DisableTimeOutServer();
		GUIPopupManager.GetInstance().Hide();
		m_guiReference.m_curAction = InGameScript.ActionInGame.Go_To_MainMenu;
		m_guiReference.CurGUIManager.CloseGUI((int)GUIManager.GUIType.InGame);
	}
    protected void SaveScoreWeeklyCallBack(ScoresWeekly.Result result){
    }
    /// <summary>
    /// A null result means the user has no weekly score row yet, so one is created for the main
    /// user and saved; otherwise the found row is kept.
    /// </summary>
    protected void FindScoreWeeklyCallBack(ScoresWeekly result){
        if (result != null)
        {
            m_userScoreWeekly = result;
        }
        else
        {
            m_userScoreWeekly = new ScoresWeekly();
            m_userScoreWeekly.Create(GameConstants.mainUser.Username, GameConstants.mainUser.Name);
            StartCoroutine(m_userScoreWeekly.Save(SaveScoreWeeklyCallBack));
        }
    }
	/// <summary>
	/// On success it hides the waiting popup that UpdateLife showed; on failure it logs the message
	/// and shows an error popup.
	/// </summary>
	private void AfterSavingUser(User.Result result)
	{
		if(result.sucess)
		{
			GUIPopupManager.GetInstance().Hide();
		}
		else
		{
			Debug.Log("Saving User Error: "+result.errorMessage);
			GUIPopupManager.GetInstance().ShowError();
		}
	}
}
