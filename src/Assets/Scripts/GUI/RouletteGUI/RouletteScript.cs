/*
 * Runs the category roulette. It builds the category tiles, spins a wheel toward a randomly
 * weighted category and detects which tile comes to rest under a target point. It then opens
 * either the learn-mode game or the category screen for that choice. Roll draws the target from
 * the shared GameConstants.m_percentPerCategory weights and lowers the chosen category's share.
 * Update animates the spin in timed phases, then raycasts until one tile stays under the pointer
 * long enough, and UpdateContentComponents passes the result to ShowResultGUI. In learn mode Start
 * also handles the welcome popup, the trial countdown and the license purchase, saving the user
 * with a retry guarded by a server timeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System;

public class RouletteScript : GUIScript
{
    /// <summary>
    /// Filled by VerifyTarget on each frame while a result is being checked.
    /// </summary>
    [SerializeField]
    private RaycastHit[] m_curResultHit;

    /// <summary>
    /// Tile hit in an earlier check, kept as the candidate the dwell timer is measured against.
    /// </summary>
    [SerializeField]
    private GameObject m_lastResultHit;

    public UIScrollView m_scroll;

	public Transform m_targetPoint;
	
	private bool m_checkTarget = false;
	
	/// <summary>
	/// Seconds the candidate tile has stayed under the target point; reset when a tile is chosen
	/// and in Roll.
	/// </summary>
	private float m_timer = 0;

    /// <summary>
    /// Dwell time in seconds a tile must stay under the target point before it is chosen.
    /// </summary>
    private float m_timeCooldown = 0.5f;

    public GameObject m_othersGUIPrefabs;

    public UIWrapContent m_curContent;

    public GameObject m_categorySessionPrefab;

    public UILabel m_matchCounterLabel;

    private Match m_match;

    private MatchPlayer m_leaderPlayer;

    private UIPlaySoundList sound;

    public GUIScript[] Perfils;

    public UILabel[] PerfilsName;

    public Texture m_groupTexture;

    private bool m_scrolling;

    public UIPlaySound buttonSound;

    /// <summary>
    /// Width in random-number units of a category whose share is 1; GetCategoryIndexPerRange scales
    /// each share by this value.
    /// </summary>
    private int m_widthPerCategory = 100;

    private int m_minVelocity = 0;

    /// <summary>
    /// Set in Start to 599 for six categories; Random.Range with ints excludes the maximum, so
    /// draws fall between 0 and 598.
    /// </summary>
    private int m_maxVelocity;

    public UISprite[] m_shadow;

    private bool m_learnMode = false;

    public bool LearnMode
    {
        get { return m_learnMode; }
        set { m_learnMode = value; }
    }

    public GameObject m_versusObj;

    public GameObject m_learnDescribe;

    /*
     * 1.1 - Verificação de tempo esgotado
     */
    private bool m_enableVerification = false;

    public bool EnableVerification
    {
        get { return m_enableVerification; }
        set { m_enableVerification = value; }
    }

    private bool m_autoRoll = false;

    public bool AutoRoll
    {
        get { return m_autoRoll; }
        set { m_autoRoll = value; }
    }

    //VerifyPayment

    private bool m_verifyBuyLicense = false;

    /// <summary>
    /// Entries of m_correctList equal to zero mark categories still to play, and a null list counts
    /// all six. Outside learn mode only those categories get tiles. Fewer open categories mean more
    /// passes to fill the wheel: three open give three passes, two give four, one gives eight, and
    /// any other count gives two. For example {0,1,0,1,0,1} has three zeros, so it makes three
    /// passes over categories 0, 2 and 4, nine tiles in all.
    /// </summary>
    public void InitCategorySession(int[] m_correctList = null)
    {
		int curTotalCorrect = 0;
		if(m_correctList != null)
		{
			// The list must hold at least six entries, one per category.
			for(int i = 0; i < 6; i++)
			{
				if(m_correctList[i] == 0)
				{
					curTotalCorrect++;
				}
			}
		}
		else
		{
			curTotalCorrect = 6;
		}
		
		int curTotalCirculation = 1;
		if(curTotalCorrect < 8)
		{
			curTotalCirculation = 2;
			
			if(curTotalCorrect == 3)
			{
				curTotalCirculation = 3;
			}
			
			if(curTotalCorrect == 2)
			{
				curTotalCirculation = 4;
			}
			
			if(curTotalCorrect == 1)
			{
				curTotalCirculation = 8;
			}
		}
		while(curTotalCirculation > 0)
		{
	        for (int i = 0; i < 6; i++)
	        {
				bool spawn = true;
				if(!m_learnMode && m_correctList != null && m_correctList[i] > 0)
			    {	
                    spawn = false;
			    }

                if (spawn)
                {
                    GameObject cur = GameObject.Instantiate(m_categorySessionPrefab) as GameObject;
                    cur.transform.parent = m_curContent.gameObject.transform;
                    cur.transform.localPosition = Vector3.zero;
                    cur.transform.localScale = Vector3.one;
					
					// Each name joins the pass number and the category index at two digits each,
					// so pass 2 of category 3 becomes "0203". SortAlphabetically then orders the
					// tiles by these names.
					cur.name = string.Format("{0:00}", curTotalCirculation) + string.Format("{0:00}", i);
                    
					RouletteCategory curCategory = cur.GetComponent<RouletteCategory>();
                    curCategory.m_panelRoot = this.gameObject.transform;
                    curCategory.m_category = (CategoryManager.CategoryType)i;
                    curCategory.m_order = (i + 1).ToString() + ". ";
                    curCategory.Init();

                    if (!m_learnMode)
                    {
                        // Outside learn mode the drag handlers are removed, so the wheel turns
                        // only by rolling and not by dragging.
                        Destroy(curCategory.m_bgSprite.GetComponent<UIDragScrollView>());
                        Destroy(curCategory.m_text.GetComponent<UIDragScrollView>());
                        Destroy(cur.GetComponent<UIDragScrollView>());
                    }
                }
	        }
            
			m_curContent.SortAlphabetically();
			curTotalCirculation--;
		}
    }
	
	/// <summary>
	/// numberOfRepeat sets how much of the chosen category's share moves to the others.
	/// RollRoulette passes 4, and the automatic roll after fade-in passes 1.
	/// </summary>
	public void Roll(int numberOfRepeat)
	{		
		if(!m_scrolling)
		{
			buttonSound.Play();
		}
		
		// A new target is drawn only when no spin is running, so calls made during a spin keep the
		// current target.
		if(!m_scrolling)
		{
            int randomValue = UnityEngine.Random.Range(m_minVelocity, m_maxVelocity);
            // The draw lands in a band whose width follows each category's current share, so
            // larger shares come up more often.
            m_categoryIdx = GetCategoryIndexPerRange(randomValue);

            // m_currentVelocity holds the final wheel angle for the chosen category, not a speed.
            m_currentVelocity = ConvertAngle(m_categoryIdx);

            //Recalcular a velocidade e a inércia através da angulação
            RecalcPercent(m_categoryIdx, numberOfRepeat);

            // Restarts the timed spin phases that Update reads.
            m_rollTimer = 0;
		}
		
		m_scrolling = true;
		m_checkTarget = true;
		m_timer = 0;

        // In learn mode no spin runs. Scrolling is cleared at once, so Update goes straight to
        // checking which tile the player moves under the target point, and the button stays
        // usable.
        if (m_learnMode)
        {
            m_checkTarget = true;
            m_scrolling = false;
            m_swipeButton.isEnabled = true;
        }
        else
        {
            m_swipeButton.isEnabled = false;
        }
	}
	
	public void VerifyTarget()
	{
		Vector3 origin = m_targetPoint.position;
		// The rays go along negative Z for up to 300 units, and RaycastAll collects every collider
		// on that line, not only the nearest.
		Vector3 direction = new Vector3(0,0,-1);
		this.m_curResultHit = Physics.RaycastAll(origin, direction, 300f);
	}
	
	void Start()
    {
        m_maxVelocity = m_widthPerCategory * 6 - 1;

        m_match = GameConstants.currentMatch;
        if (!m_learnMode)
        {
            m_versusObj.SetActive(true);
            m_learnDescribe.SetActive(false);
        }
        else
        {
            m_versusObj.SetActive(false);
            m_learnDescribe.SetActive(true);
        }
		
		sound = this.GetComponent<UIPlaySoundList>();
		m_scrolling = false;
        
        if(m_match != null)
        {
            m_leaderPlayer = m_match.GetLeaderPlayer(GameConstants.mainUser.Username);
        }

        UpdateLabelByConstant();

        if (!m_learnMode)
        {
            m_rotate.isActive = false;

            // With one opponent their profile picture is loaded; with several, a shared group
            // image is shown instead.
            if (GameConstants.opponentList.Count < 2)
            {
                FacebookManager.instance.LoadPictureAPI(GameConstants.opponentList[0].FacebookId, new FacebookManager.LoadPictureCallback(this.Perfils[0].SetTex), new FacebookManager.ErrorPictureCallback(ErrorImage));
            }
            else
            {
                this.Perfils[0].SetTex(m_groupTexture);
            }
        }

        //Second Image
        if (GameConstants.mainUser != null)
        {
            // Only a Facebook-linked account has a picture to wait for, so for any other account
            // the loading indicator is hidden.
            if (ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser))
            {
                this.StartCoroutine(FacebookManager.instance.UserMe.WaitPicDownload(new FacebookUser.WaitDownload(this.Perfils[1].SetTex)));
            }
            else
            {
                m_loadingImages[1].SetActive(false);
            }
        }
        else
        {
            m_loadingImages[1].SetActive(false);
        }
        
		BackButtonHandler.instance.SetButtonFunction(new BackButtonHandler.ButtonFunction(this.BackMainMenu));

        //Adiciona a verificação no caso do modo estudo
        if (m_learnMode)
        {
            m_rotate.isActive = true;

            // The welcome popup comes first and starts the trial clock on a first visit. Trial and
            // license checks run only on later visits, and only when verification is enabled.
            if (VerifyWelcomePopup())
                ShowWelcomePopup();
            else if (m_enableVerification)
            {
                if (VerifyLearnGameTrial() || VerifyLicense())
                {
                    if (VerifyLearnGameTrial())
                    {
                        // With at least one whole day left the popup shows the days; otherwise it
                        // shows hours, minutes and seconds, such as "05:30:00".
                        if (GetLearnGameTrialTime().Days > 0)
                        {
                            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("ROULETTE_POPUP_MESSAGE_1") +
                                string.Format("{0:00}", GetLearnGameTrialTime().Days) + Localization.Get("POPUP_DAYS") + Localization.Get("ROULETTE_POPUP_MESSAGE_2"),
                                Localization.Get("POPUP_TRIAL_TITLE"));
                        }
                        else
                        {
                            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("ROULETTE_POPUP_MESSAGE_1") +
                                string.Format("{0:00}", GetLearnGameTrialTime().Hours) + ":" +
                                string.Format("{0:00}", GetLearnGameTrialTime().Minutes) + ":" +
                                string.Format("{0:00}", GetLearnGameTrialTime().Seconds) + Localization.Get("ROULETTE_POPUP_MESSAGE_2"),
                                Localization.Get("POPUP_TRIAL_TITLE"));
                        }
                    }
                }
                else
                {
                    // With no trial time and no license left, the purchase popup is shown.
                    VerifyExpiredPopup();
                }
            }
        }

        if (GameConstants.showNoCoinPopup)
        {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false);
            ((PopupNoCoinScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference).type = PopupNoCoinType.COIN;
            CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
            // The flag is cleared so the no-coin popup appears once for each request.
            GameConstants.showNoCoinPopup = false;
        }
	}
	
	public override void UpdateLabelByConstant()
    {
        string opponents = string.Empty;
        for(var i = 0; i < GameConstants.opponentList.Count; i++)
        {
            opponents += GameConstants.opponentList[i].PlayerName;

            // No separator follows the last name, so opponents A and B become "A, B".
            if (!i.Equals(GameConstants.opponentList.Count - 1))
            {
                opponents += ", ";
            }
        }

        PerfilsName[0].text = opponents;

        if (GameConstants.mainUser != null)
            PerfilsName[1].text = GameConstants.mainUser.Name;
        else
            PerfilsName[1].text = Localization.Get("UNKWON_PLAYER");

        string curRound = string.Empty;
        string maxRound = string.Empty;

        if (m_match != null)
        {
            // The round is padded to two digits: with 4 turns completed it reads "05", and with 12
            // it reads "13".
            curRound = ((m_match.TurnsCompleted + 1 < 10) ? "0" + (m_match.TurnsCompleted + 1) : (m_match.TurnsCompleted + 1) + (string.Empty));
            maxRound = ((m_match.TurnsTotal < 10) ? "0" + m_match.TurnsTotal : m_match.TurnsTotal.ToString());
        }
        else
        {
            // Without a current match the label shows round 1 of the default maximum, unpadded.
            curRound = 1.ToString();
            maxRound = GameConstants.maxRound.ToString();
        }

        m_matchCounterLabel.text = Localization.Get("MATCH_DATA_ROUND").ToUpper() + " " + curRound + "/" + maxRound;

        if (m_learnMode)
        {
            m_labelUpdatableByConstants[0].text = Localization.Get("ROULETTE_SELECTION_BUTTON");
        }
        else
        { 
            m_labelUpdatableByConstants[0].text = Localization.Get("ROULETTE_SWIPE_BUTTON");
        }

        m_labelUpdatableByConstants[1].text = Localization.Get("ROULETTE_LEARN_MODE_DESCRIBE");
    }
	
	// Update is called once per frame
	void Update () 
    {
        // While a save is pending, the elapsed time is added to the server timeout.
        if (m_isTimeOutServer)
        {
            VerifyTimeOut(Time.deltaTime);
        }

		UpdateGUIScript();

        // After a purchase starts, the license state is polled each frame until it is confirmed.
        if (m_verifyBuyLicense)
        {
            VerifyBuyLearnLicense();
        }

		if(m_scrolling)
		{
            // The spin lasts m_rollCoolDown seconds. Until the last m_lastTimerRotation seconds
            // (1.5 of 2 by default), the wheel turns toward an extra 20 degrees each frame. The
            // factor 1 - t/2 shrinks over time, so the wheel slows down.
            m_rollTimer += Time.deltaTime;
            //Executa o movimento de balanço
            if (m_rollTimer < m_rollCoolDown)
            {
                if (m_rollTimer < m_rollCoolDown - m_lastTimerRotation)
                {
                    m_rouletteRotate.rotation = Quaternion.Lerp(m_rouletteRotate.rotation, m_rouletteRotate.rotation * Quaternion.Euler(0, 0, 20), 1f - m_rollTimer / m_rollCoolDown);
                    m_baseLastRotation = m_rouletteRotate.rotation;
                }
                else if (!m_enableFinalRotation)
                {
                    // The timer is held at the start of the last phase while the target pivot's
                    // angle around the centre, from Atan2 of its x and y offsets, is negative.
                    // This keeps the wheel turning until that pivot reaches a non-negative angle,
                    // and only then does the final easing begin.
                    m_rollTimer = m_rollCoolDown - m_lastTimerRotation;
                    float baseRotation = Mathf.Atan2(m_categoryPivot[ConvertIndex(m_categoryIdx)].position.x - m_centralPivot.position.x, m_categoryPivot[ConvertIndex(m_categoryIdx)].position.y - m_centralPivot.position.y) * Mathf.Rad2Deg;
                    if (baseRotation < 0)
                    {
                        m_rouletteRotate.rotation = Quaternion.Lerp(m_rouletteRotate.rotation, m_rouletteRotate.rotation * Quaternion.Euler(0, 0, 20), 1f - m_rollTimer / m_rollCoolDown);
                        m_baseLastRotation = m_rouletteRotate.rotation;
                    }
                    else
                    {
                        m_enableFinalRotation = true;
                    }
                }
                else
                {
                    float endLerpAnimation = m_rollCoolDown - m_lastTimerRotation;
                    // The final phase eases from the rotation recorded at its start to the target
                    // angle, with the fraction going from 0 to 1 over the last 0.5 seconds.
                    m_rouletteRotate.rotation = Quaternion.Slerp(m_baseLastRotation, Quaternion.Euler(0, 0, m_currentVelocity), (m_rollTimer - endLerpAnimation) / (m_rollCoolDown - endLerpAnimation));
                    
                }

                if (!m_isSpinningSound)
                {
                    sound.Play(0, true);
                    m_isSpinningSound = true;
                }
            }
            else
            {
                // When time is up the wheel is set exactly to the target angle, since a Slerp with
                // fraction 1 returns the target.
                m_rouletteRotate.rotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(0, 0, m_currentVelocity), 1f);
                m_scrolling = false;
                sound.Stop();
            }
		}
		else if(m_checkTarget)
		{
			// After the spin, a tile is chosen only when the same one is hit for m_timeCooldown
			// seconds in total; a different tile just becomes the new candidate.
			VerifyTarget();
            if (m_curResultHit.Length > 0)
            {
                for(int i = 0; i < m_curResultHit.Length; i++)
                {
                    if (m_curResultHit[i].transform.GetComponent<RouletteCategory>() != null)
                    {
                        if (m_lastResultHit != null)
                        {
                            if (m_lastResultHit.Equals(m_curResultHit[i].transform.gameObject))
                            {
                                m_timer += Time.deltaTime;

                                if (m_timer >= m_timeCooldown)
                                {
                                    m_timer = 0;
                                    sound.Play(1, false);
                                    // Clearing the flag stops further checks so the result is
                                    // handled once.
                                    this.m_checkTarget = false;
                                    DisableScrollView();
                                    m_curResultHit[i].transform.GetComponent<RouletteCategory>().m_isChoose = true;
                                    this.StartCoroutine(UpdateContentComponents(m_curResultHit[i].transform.GetComponent<RouletteCategory>()));
                                }
                            }
                            else
                            {
                                m_lastResultHit = m_curResultHit[i].transform.gameObject;
                            }
                        }
                        else
                        {
                            m_lastResultHit = m_curResultHit[i].transform.gameObject;
                        }
                    }
                }
            }
		}
	}
	
	void DisableScrollView()
	{
	}

    private void ShowResultGUI(CategoryManager.CategoryType curType)
    {
        if (m_learnMode)
        {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame, false);

            GameObject curGUIStuff = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
            LearnGame learnGame = curGUIStuff.GetComponent<LearnGame>();

            MatchManager[] m_allSystemMatchManager = curGUIStuff.GetComponents<MatchManager>();
            for (int i = 0; i < m_allSystemMatchManager.Length; i++)
            {
                // Only LearnGame keeps its MatchManager role on the InGame GUI; the other managers
                // are destroyed before it is initialized.
                if (!m_allSystemMatchManager[i].Equals(learnGame))
                {
                    Destroy(m_allSystemMatchManager[i]);
                }
            }

            learnGame.enabled = true;
            learnGame.CurCategory = curType;
            learnGame.Init();
            learnGame.InitMatch();
            CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame, true);
        }
        else
        {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Category, false);
            GameObject curGUIStuff = CurGUIManager.GetGUI((int)GUIManager.GUIType.Category).gameObject;
            curGUIStuff.GetComponent<CategoryScript>().Init();
            curGUIStuff.GetComponent<CategoryScript>().SetCategory(curType);
            CurGUIManager.ShowGUI((int)GUIManager.GUIType.Category, true);
        }
        
        // In both modes the roulette then closes, and its FinishFade destroys it after the
        // fade-out.
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Roulette, true);
    }

	
    IEnumerator UpdateContentComponents(RouletteCategory curCategory)
	{
        // Every tile except the chosen one gets UpdateColor, and the shadows are hidden to
        // highlight the result.
        RouletteCategory[] allItems = m_curContent.GetComponentsInChildren<RouletteCategory>();

        for (int i = 0; i < allItems.Length; i++)
        {
            if (!allItems[i].m_isChoose)
            {
                allItems[i].UpdateColor();
            }
        }

        for (int i = 0; i < m_shadow.Length; i++)
        {
			m_shadow[i].gameObject.SetActive(false);
		}

        // The pause keeps the result visible before the next GUI opens.
        yield return new WaitForSeconds(0.75f);
		this.ShowResultGUI(curCategory.m_category);
	}

    public void BackMainMenu()
    {
        if (this.IsFadeOut || this.IsFadeIn)
            return;

        // Any InGame GUI prepared earlier is destroyed before the main menu opens.
        CurGUIManager.DestroyGUI((int)GUIManager.GUIType.InGame);
        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.MainMenu, true, GUIManager.GUIType.Roulette);
    }

    public override void FinishFade()
    {
        if (this.IsFadeIn)
        {
            this.IsShow = true;
            this.IsFadeIn = false;

            // The automatic roll starts only after the fade-in completes. Its repeat count of 1
            // takes up to a full share of 1 from the chosen category.
            if (m_autoRoll)
            {
                Roll(1);
            }
        }

        if (this.IsFadeOut)
        {
            this.IsShow = false;
            this.IsFadeOut = false;
            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Roulette);
        }
    }

    /// <summary>
    /// Returns true while trial time remains. A signed-in user whose license date differs from
    /// GameConstants.emptyDate gets false, because the license applies instead of the trial.
    /// Without a user, the trial date comes from PlayerPrefs.
    /// </summary>
    static public bool VerifyLearnGameTrial()
    {
        TimeSpan curTime;
        
        if (GameConstants.mainUser != null)
        {
            //PARSE
            if (GameConstants.mainUser.LearnLicenseDate.Equals(GameConstants.emptyDate))
            {
                curTime = GetLearnGameTrialTime();
            }
            else
            {
                return false;
            }
        }
        else
        {
            //PLAYERPREF
            curTime = GetLearnGameTrialTime();
        }
        
        if (curTime.TotalSeconds > 0)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Remaining trial time is the first access plus trialLearnDays minus the current UTC time, and
    /// it turns negative once the trial has ended. For example, a first access five days ago with a
    /// seven-day trial leaves about two days.
    /// </summary>
    static private TimeSpan GetLearnGameTrialTime()
    {
        DateTime firstAccess;
        if (GameConstants.mainUser != null)
        {
            //PARSE
            firstAccess = GameConstants.mainUser.LearnGameFirstAccess.AddDays(GameConstants.trialLearnDays);
        }
        else
        {
            //PLAYERPREF
            if (!PlayerPrefs.HasKey(GameConstants.PP_LEARNMODE_TRIAL_DATA))
                PlayerPrefs.SetString(GameConstants.PP_LEARNMODE_TRIAL_DATA, GameConstants.emptyDate.ToString());
            DateTime parseFirstAccess;
            // If parsing fails, TryParse leaves parseFirstAccess at default(DateTime).
            DateTime.TryParse(PlayerPrefs.GetString(GameConstants.PP_LEARNMODE_TRIAL_DATA), out parseFirstAccess);
            firstAccess = parseFirstAccess.AddDays(GameConstants.trialLearnDays);
        }

        TimeSpan curTime = firstAccess - DateTime.UtcNow;
        return curTime;
    }

    /// <summary>
    /// A successful server response with a positive result counts as licensed; otherwise the stored
    /// GameConstants.SUBSCRIPTION_ESTUDO flag decides.
    /// </summary>
    private bool VerifyLicense()
    {
        if (GameConstants.isSuccessConnection)
        {
            if (GameConstants.codeMessage.Resultado)
            {
                return true;
            }
        }

        return GameConstants.SUBSCRIPTION_ESTUDO;
    }

    //StoreLink
    private void GoToShop()
    {
        //Evento do botao ir a loja
    }

    /// <summary>
    /// The welcome is due when no first-access date is recorded. For a signed-in user that means
    /// the date equals emptyDate; otherwise the PlayerPrefs key is missing or holds emptyDate.
    /// </summary>
    private bool VerifyWelcomePopup()
    {
        //PARSE
        if (GameConstants.mainUser != null)
        {
            if (GameConstants.mainUser.LearnGameFirstAccess == GameConstants.emptyDate)
                return true;

            return false;
        }

        //PLAYERPREF
        if (!PlayerPrefs.HasKey(GameConstants.PP_LEARNMODE_TRIAL_DATA))
        {
            return true;
        }

        DateTime parseFirstAccess;
        DateTime.TryParse(PlayerPrefs.GetString(GameConstants.PP_LEARNMODE_TRIAL_DATA), out parseFirstAccess);

        if (parseFirstAccess.Equals(GameConstants.emptyDate))
        {
            return true;
        }

        return false;
    }

    private void ShowWelcomePopup()
    {
        Debug.Log("Show Welcome Popup");
        GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_LEARN_WELCOME_DESCRIBE"),
            Localization.Get("POPUP_WELCOME"), new GUIPopupManager.FunctionToCall(SaveParse));

        //PARSE
        if (GameConstants.mainUser != null)
        {
            // Recording the current time starts the trial clock. For a signed-in user it is saved
            // when the popup's callback runs SaveParse.
            GameConstants.mainUser.LearnGameFirstAccess = DateTime.UtcNow;
        }
        //PLAYERPREF
        else
        {
            PlayerPrefs.SetString(GameConstants.PP_LEARNMODE_TRIAL_DATA, DateTime.UtcNow.ToString());
        }
    }

    private void SaveParse()
    {
        if (GameConstants.mainUser != null)
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Aguarde);
            // SaveParse is registered as the timeout's retry action, so the same save can be
            // attempted again.
            this.EnableTimeOutServer(new System.Action(SaveParse));
            StartCoroutine(GameConstants.mainUser.Save(SaveCompleted));
        }
    }

    private void SaveCompleted(User.Result result)
    {
        // Only a successful save hides the wait popup and stops the timeout. A failure is only
        // logged, so the timeout keeps running and its popup appears later.
        if(result.sucess)
        {
            GUIPopupManager.GetInstance().Hide();
            this.DisableTimeOutServer();
        }
        else
        {
            Debug.Log("Error trying to update match: " + result.errorMessage);
        }
    }

    private void VerifyExpiredPopup()
    {
        GUIPopupManager.GetInstance().ShowBuyLicense(Localization.Get("LICENSE_LEARN_MODE_TITLE"), Localization.Get("LEARN_MODE_TITLE"),
            new GUIPopupManager.FunctionToCall(BuyLearnLicense), new GUIPopupManager.FunctionToCall(BackMainMenu));
    }

    private void BuyLearnLicense()
    {
        // Setting the flag makes Update poll VerifyBuyLearnLicense on each frame.
        IAPManager.instance.BuyNonConsumableProduct(IAPManager.product(11));
        m_verifyBuyLicense = true;
    }

    private void VerifyBuyLearnLicense()
    {
        if (GameConstants.isSuccessConnection)
        {
            if (GameConstants.codeMessage.Resultado)
            {
                GameConstants.SUBSCRIPTION_ESTUDO = true;
            }
        }

        // Once the license is confirmed, the popup is hidden, the user is saved and polling stops.
        if(GameConstants.SUBSCRIPTION_ESTUDO)
        {
            GUIPopupManager.GetInstance().Hide();
            SaveParse();
            m_verifyBuyLicense = false;
        }
    }

    protected override void VerifyTimeOut(float curDelta)
    {
        m_timeOutServerTime += curDelta;

        // Once the accumulated wait exceeds m_timeOutCoolDown, the user can retry through
        // TimeOutException or return to the main menu.
        if (m_timeOutServerTime > m_timeOutCoolDown)
        {
            //Retorna o GUI ao principal
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel, Localization.Get("POPUP_TIME_OUT_SERVER_MESSAGE"),
                Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), new GUIPopupManager.FunctionToCall(TimeOutException), new GUIPopupManager.FunctionToCall(BackMainMenu));
        }
    }


    private float m_rollCoolDown = 2f;

    /// <summary>
    /// Length in seconds of the final easing phase at the end of the spin.
    /// </summary>
    public float m_lastTimerRotation = 0.5f;

    /// <summary>
    /// Target wheel angle in degrees, taken from ConvertAngle.
    /// </summary>
    private float m_currentVelocity;
    
    private float m_rollTimer = 0;

    private bool m_isSpinningSound = false;

    public Transform m_rouletteRotate;

    public UIButton m_swipeButton;

    public Transform m_centralPivot;

    public Transform[] m_categoryPivot;

    /// <summary>
    /// Category chosen by the last Roll; -1 until the first roll.
    /// </summary>
    private int m_categoryIdx = -1;

    private bool m_finalRotation = false;

    private bool m_enableFinalRotation = false;

    /// <summary>
    /// Rotation recorded while the wheel spins freely, used as the starting point of the final
    /// easing.
    /// </summary>
    public Quaternion m_baseLastRotation = Quaternion.identity;

    /// <summary>
    /// Builds cumulative band edges from each share times m_widthPerCategory and returns the band
    /// holding curNumber. With all six shares at 1 the edges are 0, 100, ..., 600, and 250 gives
    /// index 2. A category with share 0 has an empty band and is never chosen, and a number past
    /// the last edge falls back to index 0.
    /// </summary>
    private int GetCategoryIndexPerRange(int curNumber)
    {
        int curCategoryIdx = 0;

        int range = 6;
        float[] curRange = new float[range + 1];
        curRange[0] = 0;
        for (int i = 0; i < range; i++)
        {
            curRange[i + 1] = curRange[i] + GameConstants.m_percentPerCategory[i] * m_widthPerCategory;
        }
        
        for(int i = 0; i < range; i++)
        {
            if(curNumber >= curRange[i] && curNumber < curRange[i+1])
            {
                curCategoryIdx = i;
            }
        }

        return curCategoryIdx;
    }

    /// <summary>
    /// Moves 1/numberOfRepeat of share from the chosen category to the other five in equal parts,
    /// so the total stays the same. With 4 repeats it takes 0.25 and gives 0.05 to each other
    /// category. If the chosen share was only 0.1, it drops to 0 and only that 0.1 is spread, 0.02
    /// each.
    /// </summary>
    private void RecalcPercent(int idx, int numberOfRepeat)
    {
        float eachReduction = 1f / numberOfRepeat;
        GameConstants.m_percentPerCategory[idx] -= eachReduction;
        float gotoOthers = eachReduction;
        if (GameConstants.m_percentPerCategory[idx] < 0)
        {
            gotoOthers = eachReduction + GameConstants.m_percentPerCategory[idx]; // what was left of its share
            GameConstants.m_percentPerCategory[idx] = 0;
        }

        gotoOthers /= 5f;
        for (int i = 0; i < 6; i++)
        {
            if (i != idx)
            {
                GameConstants.m_percentPerCategory[i] += gotoOthers;
            }
        }
    }

    public void RollRoulette()
    {
        this.Roll(4);
    }

    //Converte os indices das categorias no inspector para os indices da roleta
    private int ConvertIndex(int curIndex)
    {
        // Maps a category index to its entry in m_categoryPivot, so category 0 uses pivot 3.
        int[] categoryIndex = new int[] { 3, 0, 2, 1, 4, 5 };
        return categoryIndex[curIndex];
    }

    //Conveter os angulos da roda da roleta
    private float ConvertAngle(int curIndex)
    {
        // Final wheel angle in degrees for each category index, so category 1 stops at 60 degrees.
        float[] categoryAngle = new float[] { 240f, 60f, 300f, 0f, 180f, 120f };
        return categoryAngle[curIndex];
    }

    private void ErrorImage(string error)
    {
        // When the opponent's picture fails to load, its loading indicator is hidden.
        m_loadingImages[0].SetActive(false);
    }

    public GameObject[] m_loadingImages;

    public NGUIRotate m_rotate;
}
