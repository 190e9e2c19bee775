using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;
using Newtonsoft.Json;

using Facebook;
using VoxelBusters.NativePlugins.DemoUtility.UI;

public class MainMenuScript: GUIScript
{
    //perfil
    public int m_numberOfSession = 0;
    GameObject[] m_sessionList;
	public GameObject m_matchDataPrefab;
    public GameObject m_finishedMatchDataPrefab;
    public GameObject m_simulationDataPrefab;
	public GameObject m_sessionPrefab;
    GUIScript perfilImage;
    UITable table;
    
    public int[] m_numberOfDataPerSession;
    private bool m_reposition = false;
    private bool m_resetScroll = false;

    public UIScrollView m_scroll;
    public UIScrollBar m_bar;

    //matchs
    Match[] m_allMatchesStarted;
    Match[] m_allMatchesFinished;
    Match[] m_allMatchesExpired;
    bool m_loadMatchStarted = false;
    bool m_loadMatchFinished = false;
    bool m_loadMatchExpired = false;
    List<Match> m_finishedAndExpiredMatches;
    
    //power ups
    public UILabel[] m_powerUpsLabels;
    public GameObject m_powerUpsRef;
    
    //LevelUp
	private bool m_showPopupLevelUp = false;
	private int m_curReward;
	private int m_curLevel;
    
    //GUI
    private bool m_isShowGUI;

    public GameObject m_debugMenu;

    //achievements
    public List<AchieveData> AllAchievements
    {
        get
        {
            return m_allAchievements;
        }
        set
        {
            m_allAchievements = value;
        }
    }

    private static List<AchieveData> m_allAchievements;

    private List<AchievementPopupData> m_achievementPopupList;
    private List<string> m_achievementID;
    [SerializeField]
    private int achievementPopupListIndex;
    private bool m_showPopupAchievement;
    private bool m_reinitGUI;
    
    public GameObject m_tempUserImage;

    public bool ShowPopupLevelUp
    {
        get
        {
            return m_showPopupLevelUp;
        }
        set
        {
            m_showPopupLevelUp = value;
        }
    }

    bool m_updateSimulationPausedDataWithoutFacebook = true;
    bool[] checkedGifts = new bool[2]; 
    
    private List<bool> m_updateMatchState = null;
    private List<bool> m_updateMatchPlayerState = null;

    private const string PROMOTIONAL_CODE_TOKEN = "YOUR_PROMOTIONAL_CODE_TOKEN";
    
    /******** GUI SCRIPT INTERFACE FUNCTIONS ********/
    private void Awake()
    {
        InitAwake();
    }

    private void Start()
    {
        if (GameConstants.SHOW_AD_MENU)
        {
            AdsManager.DisplayAd();
            GameConstants.SHOW_AD_MENU = false;
        }
        InitStart();
    }

    private void InitAwake() 
    {
        //Find objects
        perfilImage = GameObject.Find("Perfil Image").GetComponent<GUIScript>();
        table = GetComponent<UITable>();

        StartCoroutine(VerifyPromotionalCode());

        m_achievementPopupList = new List<AchievementPopupData>();
        m_achievementID = new List<string>();
        
        m_achievementPopupList.Clear();
        m_achievementID.Clear();
        
        //Init achievements
        if(m_allAchievements == null)
        {
            m_allAchievements = new List<AchieveData>();

            //********* USER ACHIEVEMENTS *********

            //Novato Ciencias
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                                    AchieveData.ParseDataType.CORRECT_ANSWER_SCIENCE,
                                                    "http://achievements.example/Achievements/NovatoCiencias.html",
                                                    "PLAY_GAMES_ACHIEVEMENT_ID_01",
                                                    "FB_ACHIEVEMENT_ID_01"));

            //Novato Geografia
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_GEOGRAPHY,
                                          "http://achievements.example/Achievements/NovatoGeografia.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_02",
                                          "FB_ACHIEVEMENT_ID_02"));

            //Novato Esportes
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_SPORTS,
                                          "http://achievements.example/Achievements/NovatoEsportes.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_03",
                                          "FB_ACHIEVEMENT_ID_03"));

            //Novato Entretenimento
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_ENTERTAINMENT,
                                          "http://achievements.example/Achievements/NovatoEntretenimento.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_04",
                                          "FB_ACHIEVEMENT_ID_04"));

            //Novato Artes
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_ARTS,
                                          "http://achievements.example/Achievements/NovatoArtes.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_05",
                                          "FB_ACHIEVEMENT_ID_05"));

            //Novato Historia
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_HISTORY,
                                          "http://achievements.example/Achievements/NovatoHistoria.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_06",
                                          "FB_ACHIEVEMENT_ID_06"));


            //Profissional Ciencias
            m_allAchievements.Add(new AchieveData(25, AchieveData.VerificationType.EQUAL,
                                                    AchieveData.ParseDataType.CORRECT_ANSWER_SCIENCE,
                                                    "http://achievements.example/Achievements/ProfissionalCiencias.html",
                                                    "PLAY_GAMES_ACHIEVEMENT_ID_07",
                                                    "FB_ACHIEVEMENT_ID_07"));

            //Profissional Geografia
            m_allAchievements.Add(new AchieveData(25, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_GEOGRAPHY,
                                          "http://achievements.example/Achievements/ProfissionalGeografia.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_08",
                                          "FB_ACHIEVEMENT_ID_08"));

            //Profissional Esportes
            m_allAchievements.Add(new AchieveData(25, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_SPORTS,
                                          "http://achievements.example/Achievements/ProfissionalEsportes.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_09",
                                          "FB_ACHIEVEMENT_ID_09"));

            //Profissional Entretenimento
            m_allAchievements.Add(new AchieveData(25, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_ENTERTAINMENT,
                                          "http://achievements.example/Achievements/ProfissionalEntretenimento.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_10",
                                          "FB_ACHIEVEMENT_ID_10"));

            //Profissional Artes
            m_allAchievements.Add(new AchieveData(25, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_ARTS,
                                          "http://achievements.example/Achievements/ProfissionalArtes.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_11",
                                          "FB_ACHIEVEMENT_ID_11"));

            //Profissional Historia
            m_allAchievements.Add(new AchieveData(25, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_HISTORY,
                                          "http://achievements.example/Achievements/ProfissionalHistoria.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_12",
                                          "FB_ACHIEVEMENT_ID_12"));


            //Mestre Ciencias
            m_allAchievements.Add(new AchieveData(75, AchieveData.VerificationType.EQUAL,
                                                    AchieveData.ParseDataType.CORRECT_ANSWER_SCIENCE,
                                                    "http://achievements.example/Achievements/MestreCiencias.html",
                                                    "PLAY_GAMES_ACHIEVEMENT_ID_13",
                                                    "FB_ACHIEVEMENT_ID_13"));

            //Mestre Geografia
            m_allAchievements.Add(new AchieveData(75, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_GEOGRAPHY,
                                          "http://achievements.example/Achievements/MestreGeografia.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_14",
                                          "FB_ACHIEVEMENT_ID_14"));

            //Mestre Esportes
            m_allAchievements.Add(new AchieveData(75, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_SPORTS,
                                          "http://achievements.example/Achievements/MestreEsportes.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_15",
                                          "FB_ACHIEVEMENT_ID_15"));

            //Mestre Entretenimento
            m_allAchievements.Add(new AchieveData(75, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_ENTERTAINMENT,
                                          "http://achievements.example/Achievements/MestreEntretenimento.html",
                                           "PLAY_GAMES_ACHIEVEMENT_ID_16",
                                          "FB_ACHIEVEMENT_ID_16"));

            //Mestre Artes
            m_allAchievements.Add(new AchieveData(75, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_ARTS,
                                          "http://achievements.example/Achievements/MestreArtes.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_17",
                                          "FB_ACHIEVEMENT_ID_17"));

            //Mestre Historia
            m_allAchievements.Add(new AchieveData(75, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_HISTORY,
                                          "http://achievements.example/Achievements/MestreHistoria.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_18",
                                          "FB_ACHIEVEMENT_ID_18"));

            // Owned (GAMESDONE)
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.VICTORY_SUCCESSIVE_SAME_OPPONENT,
                                          "http://achievements.example/Achievements/owned.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_19",
                                          "FB_ACHIEVEMENT_ID_19"));

            // Payback
            m_allAchievements.Add(new AchieveData(true, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.REVENGE_MATCH,
                                          "http://achievements.example/Achievements/payback.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_20",
                                          "FB_ACHIEVEMENT_ID_20"));


            // PerfectWarrior (PARCIAL)
            m_allAchievements.Add(new AchieveData(17, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.CORRECT_ANSWER_SUCCESSIVE_QUICK_GAME,
                                          "http://achievements.example/Achievements/perfectWarrior.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_21",
                                          "FB_ACHIEVEMENT_ID_21"));

            //persistent
            m_allAchievements.Add(new AchieveData(3, AchieveData.VerificationType.EQUAL,
                                          AchieveData.ParseDataType.LOSES_SUCCESSIVE_SAME_OPPONENT,
                                          "http://achievements.example/Achievements/persistent.html",
                                          "PLAY_GAMES_ACHIEVEMENT_ID_22",
                                          "FB_ACHIEVEMENT_ID_22"));
            
            //promising
            m_allAchievements.Add(new AchieveData(3, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_SUCCESSIVE_QUICK_GAME,
                                        "http://achievements.example/Achievements/promising.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_23",
                                        "FB_ACHIEVEMENT_ID_23"));

            //skilledNinjaQuickGame (PARCIAL)
            m_allAchievements.Add(new AchieveData(10, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.CORRECT_ANSWER_QUICK_GAME,
                                        "http://achievements.example/Achievements/skilledNinjaQuickGame.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_24",
                                        "FB_ACHIEVEMENT_ID_24"));

            //the way of the warrior (PARCIAL)
            m_allAchievements.Add(new AchieveData(17, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.CORRECT_ANSWER_QUICK_GAME,
                                        "http://achievements.example/Achievements/thewayofthewarrior.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_25",
                                        "FB_ACHIEVEMENT_ID_25"));


            //unbeatable (PARCIAL)
            m_allAchievements.Add(new AchieveData(10, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_SUCCESSIVE_CHALLENGE_GAME,
                                        "http://achievements.example/Achievements/unbeatable.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_26",
                                        "FB_ACHIEVEMENT_ID_26"));

            //unbeatableWarrior (PARCIAL)
            m_allAchievements.Add(new AchieveData(10, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_CHALLENGE_GAME,
                                        "http://achievements.example/Achievements/unbeatableWarrior.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_27",
                                        "FB_ACHIEVEMENT_ID_27"));
            //unbeatableWarriorQuickGame (GAMESDONE)
            m_allAchievements.Add(new AchieveData(10, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_QUICK_GAME,
                                        "http://achievements.example/Achievements/unbeatableWarriorQuickGame.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_28",
                                        "FB_ACHIEVEMENT_ID_28"));

            //undefeated (PARCIAL)
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_SUCCESSIVE_CHALLENGE_GAME,
                                        "http://achievements.example/Achievements/undefeated.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_29",
                                        "FB_ACHIEVEMENT_ID_29"));

            //usedToWin (PARCIAL)
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_SUCCESSIVE_QUICK_GAME,
                                        "http://achievements.example/Achievements/usedToWin.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_30",
                                        "FB_ACHIEVEMENT_ID_30"));

            //accurate (GAMESDONE)
            m_allAchievements.Add(new AchieveData(10, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.CORRECT_ANSWER_SUCCESSIVE_CHALLENGE,
                                        "http://achievements.example/Achievements/accurate.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_31",
                                        "FB_ACHIEVEMENT_ID_31"));

            //comeagain (GAMESDONE)
            m_allAchievements.Add(new AchieveData(3, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_SUCCESSIVE_SAME_OPPONENT,
                                        "http://achievements.example/Achievements/comeagain.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_32",
                                        "FB_ACHIEVEMENT_ID_32"));

            //confident (PARCIAL)
            m_allAchievements.Add(new AchieveData(10, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.CORRECT_ANSWER_SUCCESSIVE_QUICK_GAME,
                                        "http://achievements.example/Achievements/confident.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_33",
                                        "FB_ACHIEVEMENT_ID_33"));

            //consistent (GAMESDONE)
            m_allAchievements.Add(new AchieveData(3, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_SUCCESSIVE_CHALLENGE_GAME,
                                        "http://achievements.example/Achievements/consistent.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_34",
                                        "FB_ACHIEVEMENT_ID_34"));

            //dontgiveup (GAMESDONE)
            m_allAchievements.Add(new AchieveData(3, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.LOSES_SUCCESSIVE_SAME_OPPONENT,
                                        "http://achievements.example/Achievements/dontgiveup.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_35",
                                        "FB_ACHIEVEMENT_ID_35"));

            //goodfight
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.CORRECT_ANSWER_QUICK_GAME,
                                        "http://achievements.example/Achievements/goodFight.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_36",
                                        "FB_ACHIEVEMENT_ID_36"));
            //greatWinner
            m_allAchievements.Add(new AchieveData(20, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_CHALLENGE_GAME,
                                        "http://achievements.example/Achievements/greatWinner.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_37",
                                        "FB_ACHIEVEMENT_ID_37"));
            //hangofit
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.CORRECT_ANSWER_SUCCESSIVE_QUICK_GAME,
                                        "http://achievements.example/Achievements/hangofit.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_38",
                                        "FB_ACHIEVEMENT_ID_38"));

            //inaroll
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.CORRECT_ANSWER_SUCCESSIVE_CHALLENGE,
                                        "http://achievements.example/Achievements/inaroll.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_39",
                                        "FB_ACHIEVEMENT_ID_39"));

            //invincible
            m_allAchievements.Add(new AchieveData(10, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_SUCCESSIVE_QUICK_GAME,
                                        "http://achievements.example/Achievements/invincible.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_40",
                                        "FB_ACHIEVEMENT_ID_40"));
            
            //ninjamaster
            m_allAchievements.Add(new AchieveData(20, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_QUICK_GAME,
                                        "http://achievements.example/Achievements/ninjamaster.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_41",
                                        "FB_ACHIEVEMENT_ID_41"));

            //firstwinsChallenge
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_CHALLENGE_GAME,
                                        "http://achievements.example/Achievements/firstwinsChallenge.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_42",
                                        "FB_ACHIEVEMENT_ID_42"));

            //firstwinsQuickgame
            m_allAchievements.Add(new AchieveData(5, AchieveData.VerificationType.EQUAL,
                                        AchieveData.ParseDataType.VICTORY_QUICK_GAME,
                                        "http://achievements.example/Achievements/firstwinsQuickgame.html",
                                        "PLAY_GAMES_ACHIEVEMENT_ID_43",
                                        "FB_ACHIEVEMENT_ID_43"));
        }

    }
    private void InitStart()
    {
        SetBackButton();

        if (GameConstants.mainUser != null)
        {
            if (ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser))
            {
                this.SetProfileImage();
            }
            else
            {
                m_tempProfilePic.gameObject.SetActive(false);
            }
            GameConstants.mainUser.Language = Application.systemLanguage.ToString();
        }
        else
        {
            m_tempProfilePic.gameObject.SetActive(false);
        }

        UpdateLabelByConstant();
        if (GameConstants.mainUser != null)
        {
            FindMatch();
        }

        m_powerUpsRef.SetActive(true);
        
        m_powerUpsLabels[0].text = GameConstants.giros.ToString();
        m_powerUpsLabels[1].text = GameConstants.coins.ToString();

        if (GameConstants.life.Equals(GameConstants.maxLife))
        {
            m_powerUpsLabels[2].text = Localization.Get("MAINMENU_FULL_LIFE");
        }
        else
        {
            m_powerUpsLabels[2].text = GameConstants.life.ToString();
        }

        if (GameConstants.showNoCoinPopup)
        {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoCoin, false, GUIManager.GUIType.None);
            (CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_NoCoin).m_scriptReference as PopupNoCoinScript).type = PopupNoCoinType.COIN;

            CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_NoCoin, true);
            GameConstants.showNoCoinPopup = false;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            GoToPerfil();
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            CheckNewFinishedMatchs();
        }
        if (m_showPopupAchievement && !GUIPopupManager.GetInstance().IsShow)
        {
            AchievementPopupData curData = m_achievementPopupList[achievementPopupListIndex];
            int score = curData.Points * GameConstants.achievementAward;
            GUIPopupManager.GetInstance().ShowAchievementPopup(curData.Title, "+" + score, ShareAchievementPopup, ClosePopupAchievement);
            BackButtonHandler.instance.SetButtonFunction(ClosePopupAchievement);
            Profile.instance.AddCoin(score, false);
        }
        if (!m_reposition)
        {
            table.Reposition();
            m_reposition = true;
        }
        if (m_resetScroll)
        {
            m_scroll.ResetPosition();
            m_resetScroll = false;
            if (m_bar != null)
            {
                m_bar.value = 0;
            }
        }
        //Managers
        UpdateGUIScript();
        //Time OUT
        if (m_isTimeOutServer)
            VerifyTimeOut(Time.deltaTime);

        //Perfil
        if (m_loadMatchStarted && m_loadMatchFinished && m_loadMatchExpired)
        {
            DisableTimeOutServer();
            m_finishedAndExpiredMatches = new List<Match>();
            m_finishedAndExpiredMatches.Clear();
            for (int i = 0; i < m_allMatchesFinished.Length; i++)
            {
                m_finishedAndExpiredMatches.Add(m_allMatchesFinished[i]);
            }
            for (int i = 0; i < m_allMatchesExpired.Length; i++)
            {
                m_finishedAndExpiredMatches.Add(m_allMatchesExpired[i]);
            }
            m_finishedAndExpiredMatches.Sort((x, y) => { return -(x.FinishedDate.CompareTo(y.FinishedDate)); });

            //Verificar atraves do facebook se existem giros enviados
            LayoutConfig();
            GUIPopupManager.GetInstance().Hide();
            CheckForGiros();
            m_loadMatchStarted = false;
            m_loadMatchFinished = false;
            m_loadMatchExpired = false;

            //update score
            UpdateScore();

            //Fazer verificacoes para o usuario
            UpdateSuccessiveVictoryPerPlayer();
            UpdateSuccessiveLosesPerPlayer();
            UpdateRevengeSuccess();
            UpdateTotalVictories();
            
            //Verificar Achievements Atrasadas
            VerifyAchievements();

            m_resetScroll = true;
            
            //Verificar novas partidas finalizadas
            CheckNewFinishedMatchs();
        }

        if ((GameConstants.mainUser == null)) 
        {
            if (m_updateSimulationPausedDataWithoutFacebook)
            {
                ShowSimulationPausedSession();
            }
        }

        if(checkedGifts[0] && checkedGifts[1] && !GUIPopupManager.GetInstance().IsShow)
        {
            checkedGifts[0] = checkedGifts[1] = false;
            CheckForPendingGifts();
        }

        m_powerUpsRef.SetActive(true);
        
        m_powerUpsLabels[0].text = GameConstants.giros.ToString();
        m_powerUpsLabels[1].text = GameConstants.coins.ToString();

        if (GameConstants.life == GameConstants.maxLife)
        {
            m_powerUpsLabels[2].text = Localization.Get("MAINMENU_FULL_LIFE");

            if (m_powerUpsLabels[3].gameObject.activeSelf)
            {
                m_powerUpsLabels[3].gameObject.SetActive(false);
            }
        }
        else
        {
            m_powerUpsLabels[2].text = GameConstants.life.ToString();
            if (!m_powerUpsLabels[3].gameObject.activeSelf)
            {
                m_powerUpsLabels[3].gameObject.SetActive(true);
            }
            TimeSpan difTime = (ServerDateTime.instance.UtcNow - GameConstants.lifeTimer);
            if (difTime.TotalMinutes >= GameConstants.lifeRefreshMinutes)
            {
                GameConstants.lifeTimer = GameConstants.lifeTimer.AddMinutes(GameConstants.lifeRefreshMinutes);
                GameConstants.life++;
                GameConstants.SaveLife();

                if (GameConstants.mainUser != null)
                    StartCoroutine(GameConstants.mainUser.Save(AfterSavingUser));
            }
            m_powerUpsLabels[3].text = string.Format("{0:00}", GameConstants.lifeRefreshMinutes - 1 - difTime.Minutes) + ":" + string.Format("{0:00}", 59 - difTime.Seconds);
        }

        //FORCE UPDATE
        if (m_updateMatchPlayerState != null)
        {
            
            GUIPopupManager.GetInstance().ShowWaiting();
            
            int countAll = m_allMatchesStarted.Length + m_allMatchesFinished.Length + m_allMatchesExpired.Length;
            if (m_updateMatchPlayerState.Count >= countAll)
            {
                for (int i = 0; i < m_updateMatchPlayerState.Count; i++)
                {
                    Debug.Log("Update Match Player: " + m_updateMatchPlayerState[i]);
                }

                m_updateMatchPlayerState = null;
                GUIPopupManager.GetInstance().Hide();
                UpdateMatches(m_oldPlayerID);
            }
        }

        //FORCE UPDATE
        if (m_updateMatchState != null)
        {
            GUIPopupManager.GetInstance().ShowWaiting();
            int countAll = m_allMatchesStarted.Length + m_allMatchesFinished.Length + m_allMatchesExpired.Length;
            if (m_updateMatchState.Count >= countAll)
            {
                for (int i = 0; i < m_updateMatchState.Count; i++)
                {
                    Debug.Log("Update Match: " + m_updateMatchState[i]);
                }
                    
                m_updateMatchState = null;
                GUIPopupManager.GetInstance().Hide();
                ForceReinitGUI();
            }
        }
    }

    /******** INIT FUNCTIONS ********/

    SessionScript.Session_Type GetCurrentSession(int idx)
    {
        SessionScript.Session_Type result = SessionScript.Session_Type.NONE;
        //FACEBOOK
        //1 - Na mão do facebook ou do player (Amigo) - Secao 1
        //2 - Aguardando outro player - Secao 2
        //3 - Aguardando amigo Facebook antigo - Secao 2
        //4 - Simulados Pausados - Secao 3
        //5 - Finalizados - Secao 4
        switch (idx)
        {
            //É sua vez
            case 0: result = SessionScript.Session_Type.SUA_VEZ;
                break;

            //Esperando que outro jogador jogue
            case 1: result = SessionScript.Session_Type.AGUARDANDO;
                break;
            
            //É a vez dele
            case 2: result = SessionScript.Session_Type.VEZ_DELES;
                break;

            //Simulados Pausados
            case 3: result = SessionScript.Session_Type.SIMULADOS_PAUSADOS;
                break;

            //Finalizados
            case 4: result = SessionScript.Session_Type.FINALIZADOS;
                break;
        }
        return result;
    }

    void LayoutConfig()
    {
        m_numberOfDataPerSession = new int[5];
        m_sessionList = new GameObject[m_numberOfSession];
        List<string> newMatchs = LinkedPlayerPrefs.GetString("PP_NewMatchsFinished");
        for (int i = 0; i < m_numberOfSession; i++)
        {
            m_sessionList[i] = InstantiateSession(GetCurrentSession(i));
            for (int j = 0; j < m_allMatchesStarted.Length; j++)
            {
                if (m_allMatchesStarted[j].TurnPlayerId.Equals(GameConstants.mainUser.Username) && i == 0)
                {
                    InstantiateMatchData(GetCurrentSession(i), m_sessionList[i].GetComponentInChildren<SessionScript>().gameObject, m_allMatchesStarted[j], false);
                    m_numberOfDataPerSession[i]++;
                }
                if (!m_allMatchesStarted[j].TurnPlayerId.Equals(GameConstants.mainUser.Username) && i == 2)
                {
                    InstantiateMatchData(GetCurrentSession(i), m_sessionList[i].GetComponentInChildren<SessionScript>().gameObject, m_allMatchesStarted[j], false);
                    m_numberOfDataPerSession[i]++;
                }
            }
            for (int j = 0; j < m_finishedAndExpiredMatches.Count; j++)
            {
                if (i == 4 && m_numberOfDataPerSession[3] < 10 && m_numberOfDataPerSession[i] < 10)
                {
                    Match m = m_finishedAndExpiredMatches[j];
                    bool newFinished = !newMatchs.Contains(m.MatchId);
                    InstantiateMatchData(GetCurrentSession(i), m_sessionList[i].GetComponentInChildren<SessionScript>().gameObject, m, newFinished);
                    m_numberOfDataPerSession[i]++;
                }
            }
            
            if (ExamMatchManager.m_gamePaused != null && i == 3)
            {
                InstantiateMatchData(GetCurrentSession(i), m_sessionList[i].GetComponentInChildren<SessionScript>().gameObject, ExamMatchManager.m_gamePaused);
                m_numberOfDataPerSession[i]++;
            }

            if (m_numberOfDataPerSession[i] <= 0)
            {
                m_sessionList[i].SetActive(false);
            }
        }
    }

    void ShowSimulationPausedSession()
    {
        if (ExamMatchManager.m_gamePaused != null)
        {
            m_numberOfDataPerSession = new int[5];
            m_sessionList = new GameObject[m_numberOfSession];
            m_sessionList[3] = InstantiateSession(GetCurrentSession(3));
            InstantiateMatchData(GetCurrentSession(3), m_sessionList[3].GetComponentInChildren<SessionScript>().gameObject, ExamMatchManager.m_gamePaused);
            m_numberOfDataPerSession[3]++;
        }
        m_updateSimulationPausedDataWithoutFacebook = false;
    }

    void SetProfileImage()
    {
        if (perfilImage != null)
        {
            StartCoroutine(FacebookManager.instance.UserMe.WaitPicDownload(perfilImage.SetTex));
        }
    }

    void AfterSavingUser(User.Result result)
    {
        if (result.sucess)
        {
        }
        else
        {
            Debug.Log("Saving User Error: " + result.errorMessage);
        }
    }
    
    public GameObject InstantiateSession(SessionScript.Session_Type sessionType)
    {
        GameObject tempObj = (GameObject)Instantiate(m_sessionPrefab, Vector3.zero, Quaternion.identity);
        tempObj.transform.parent = this.gameObject.transform;
        tempObj.transform.localScale = new Vector3(1f, 1f, 1f);
        tempObj.GetComponentInChildren<SessionScript>().InitSessionData(sessionType);
        m_reposition = false;
        return tempObj;
    }
    public GameObject InstantiateMatchData(SessionScript.Session_Type sessionType, GameObject parentSession, Match curMatch, bool newFinished = false)
    {
        List<MatchPlayer> matchPlayers = new List<MatchPlayer>();  
        GameObject obj;
        obj = (GameObject)Instantiate(m_matchDataPrefab, Vector3.zero, Quaternion.identity);
        MatchDataScript script = obj.GetComponentInChildren<MatchDataScript>();
        obj.transform.parent = parentSession.transform;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);

        script.m_match = curMatch;
        script.m_mainMenuRef = this;

        for (int i = 0; i < curMatch.MatchPlayers.Length; i++)
        {
            if (!curMatch.MatchPlayers[i].PlayerId.Equals(GameConstants.mainUser.Username))
            {
                matchPlayers.Add(curMatch.MatchPlayers[i]);
            }
        }

        script.InitMatchData(sessionType, matchPlayers.ToArray(), newFinished);
        m_reposition = false;
        return obj;
    }

    public GameObject InstantiateMatchData(SessionScript.Session_Type sessionType, GameObject parentSession, ExamMatchData curMatch)
    {

        GameObject obj; 
        obj = (GameObject)Instantiate(m_simulationDataPrefab, Vector3.zero, Quaternion.identity);
        obj.transform.parent = parentSession.transform;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);

        SimulationDataScript script = obj.GetComponent<SimulationDataScript>();

        script.m_curExamData = curMatch;
        script.m_mainMenuRef = this;
        script.Init();

        return obj;
    }

    /******** GENERIC FUNCTIONS ********/

    public void InitNewGame()
    {
        if (IsFadeOut || m_showPopupLevelUp) return;
        GameConstants.currentMatch = null;
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.MainMenu, true);
        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Game_type, true, GUIManager.GUIType.None);
    }

    public void GoToShop()
    {
       if(GameConstants.mainUser != null)
       {
            if (!m_showPopupLevelUp)
            {
                CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Shop, true, GUIManager.GUIType.None);
            }
       }
       else 
       {
           CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).SetAction(new GUIHelper.FunctionToCall(GoToShop));
           GUIPopupManager.GetInstance().ShowFacebookLoginPopup(Localization.Get("POPUP_FACEBOOK_LOGIN_MESSAGE"), 
                                                                CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).FacebookLogin, null);
           return;
       }
    }

    public void RechargeLife()
    {
        if (GameConstants.life <= 0)
        {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoLife, true, GUIManager.GUIType.None);
        }
        else
        {
            GoToShop();
        }
    }

    //Localization
    public override void UpdateLabelByConstant()
    {
    }

    public void SetBackButton()
    {
        BackButtonHandler.instance.SetButtonFunction(Quit);
    }

    void Quit()
    {
        GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel,
                                        Localization.Get("INIT_POPUP_TEXT"),
                                        Localization.Get("INIT_POPUP_TITLE"),
                                        QuitApplication,
                                        null);
    }

    void QuitApplication()
    {
        Application.Quit();
    }

    public void GoToPerfil()
    {
        if (!m_showPopupLevelUp)
        {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Perfil, true, GUIManager.GUIType.None);
        }
    }

    public void GoToPlayerPerfil()
    {
        if (!m_showPopupLevelUp)
        {
            BackButtonHandler.instance.ResetButtonFunction();
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Perfil_Player, true, GUIManager.GUIType.None);
            CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil_Player).m_scriptReference.GetComponent<PerfilPlayerScript>().lastButton = new PerfilPlayerScript.LastBackButton(SetBackButton);
        }
    }
    
    private void CheckForGiros()
    {
        if(!GameConstants.showGifts)
        {
            return;
        }
        GUIPopupManager.GetInstance().Hide();
        GameConstants.giftRequests.Clear();
        FacebookManager.instance.CheckRequests(GameConstants.OBJECTID_GIRO, Facebook.OGActionType.Send, ReciveGiros);
        FacebookManager.instance.CheckRequests(GameConstants.OBJECTID_LIFE, Facebook.OGActionType.Send, ReciveLifes);
    }

    private void CheckForPendingGifts()
    {
        int requestsCount = GameConstants.giftRequests.Count;
        if (requestsCount > 0)
        {
            int giros = 0;
            int lives = 0;
            Dictionary<string, GiftUser> userList = new Dictionary<string, GiftUser>();
            for (int i = 0; i < requestsCount; i++)
            {
                FacebookRequest request = GameConstants.giftRequests.Values.ElementAt(i);
                if (request.objectID == GameConstants.OBJECTID_GIRO)
                {
                    if (!userList.ContainsKey(request.senderName))
                    {
                        GiftUser giftUser = new GiftUser(request.senderName, request.senderID);
                        userList.Add(request.senderName, giftUser);
                    }
                    userList[request.senderName].giros++;
                    giros++;
                    request.DeleteRequest();
                }
                if (request.objectID == GameConstants.OBJECTID_LIFE && GameConstants.life + lives < GameConstants.maxLife)
                {
                    if (!userList.ContainsKey(request.senderName))
                    {
                        GiftUser giftUser = new GiftUser(request.senderName, request.senderID);
                        userList.Add(request.senderName, giftUser);
                    }
                    userList[request.senderName].lives++;
                    lives++;
                    request.DeleteRequest();
                }
            }
            requestsCount = userList.Count;
            if (requestsCount > 0 && (giros > 0 || lives > 0))
            {
                GUIPopupManager.GetInstance().ShowGift(userList.Values.ToList());
                GameConstants.showGifts = false;
                GameConstants.SaveLife(lives);
                Profile.instance.AddGiro(giros, true);
                GameConstants.giftRequests.Clear();
            }
            else
            {
                if(GameConstants.showSend)
                {
                    CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.SendGiro, true, GUIManager.GUIType.None);
                }
                GameConstants.showSend = false;
            }
        }
        else
        {
            if (GameConstants.showSend)
            {
                CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.SendGiro, true, GUIManager.GUIType.None);
            }
            GameConstants.showSend = false;
            Profile.instance.SaveInventory(true);
        }
    }

    private void ReciveGiros(List<FacebookRequest> requests)
    {
        int requestsCount = requests.Count;
        if (requestsCount <= 0)
        {
            checkedGifts[0] = true;
        }
        else
        {
            for (int i = 0; i < requestsCount; i++)
            {
                if (!GameConstants.giftRequests.ContainsKey(requests[i].requestID))
                {
                    GameConstants.giftRequests.Add(requests[i].requestID, requests[i]);
                }
            }
            checkedGifts[0] = true;
        }
    }

    private void ReciveLifes(List<FacebookRequest> requests)
    {
        int requestsCount = requests.Count;
        if (requestsCount <= 0)
        {
            checkedGifts[1] = true;
        }
        else
        {
            for (int i = 0; i < requestsCount; i++)
            {
                if (!GameConstants.giftRequests.ContainsKey(requests[i].requestID))
                {
                    GameConstants.giftRequests.Add(requests[i].requestID, requests[i]);
                }
            }
            checkedGifts[1] = true;
        }
    }

    /******** PARSE FUNCTIONS ********/

    public void FindMatch()
    {
        EnableTimeOutServer(FindMatch);
        GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Aguarde, string.Empty, Localization.Get("POPUP_WAITING"));
        Match tempMatch = new Match();
        StartCoroutine(tempMatch.Find(
                                GameConstants.mainUser.parseUser.Username,
                                null,
                                Match.TurnType.Any,
                                Match.StatusType.Started,
                                FindMatchStarted,
                                false,
                                Match.MatchType.Any,
                                true,
                                20));

        StartCoroutine(tempMatch.Find(
                                GameConstants.mainUser.parseUser.Username,
                                null,
                                Match.TurnType.Any,
                                Match.StatusType.Finished,
                                FindMatchCompleted,
                                false,
                                Match.MatchType.Any,
                                true,
                                10));
    }

    private void FindMatchExpired(Match[] matches)
    {
        if (matches != null)
        {
            m_allMatchesExpired = new Match[matches.Length];
            for (int i = 0; i < matches.Length; i++)
            {
                m_allMatchesExpired[i] = matches[i];
            }
        }
        m_loadMatchExpired = true;
    }

    private void FindMatchCompleted(Match[] matches)
    {
        if (matches != null)
        {
            m_allMatchesFinished = new Match[matches.Length];
            for (int i = 0; i < matches.Length; i++)
            {
                m_allMatchesFinished[i] = matches[i];
            }
        }
        else
        {
            Debug.Log("Error trying to get matches: no matches");
            return; // the time-out offers to try again
        }
        m_allMatchesExpired = new Match[0];
        m_loadMatchFinished = true;
        m_loadMatchExpired = true;
    }

    private void FindMatchStarted(Match[] matches)
    {

        if (matches != null)
        {
            m_allMatchesStarted = new Match[matches.Length];
            for (int i = 0; i < matches.Length; i++)
            {
                m_allMatchesStarted[i] = matches[i];
            }
        }
        else
        {
            Debug.Log("Error trying to get matches: no matches");
            return; // the time-out offers to try again
        }

        m_loadMatchStarted = true;
    }

    private void CheckNewFinishedMatchs()
    {
        if (GUIPopupManager.GetInstance().IsShow || !GameConstants.showNewFinishedGames) return;

        List<string> newMatchs = LinkedPlayerPrefs.GetString("PP_NewMatchsFinished");
        List<Match> matchList = new List<Match>();
        for (int i = 0, n = m_allMatchesFinished.Length; i < n; i++)
        {
            if(!newMatchs.Contains(m_allMatchesFinished[i].MatchId))
            {
                matchList.Add(m_allMatchesFinished[i]);
            }
        }
        if (matchList.Count > 0)
        {
            GUIPopupManager.GetInstance().ShowNewFinishedMatchs(matchList.ToArray());
            GameConstants.showNewFinishedGames = false;
        }
    }

    /********* GUI INTERFACE FUNCTIONS */
    public override void FinishFade()
    {
        if (IsFadeIn)
        {
            IsShow = true; IsFadeIn = !IsFadeIn;
        }

        if (IsFadeOut)
        {
            IsShow = false; IsFadeOut = !IsFadeOut; CurGUIManager.DestroyGUI((int)GUIManager.GUIType.MainMenu);
        }
    }

    public override void UpdateGUIScript()
    {
        VerifyFadeIn(Time.deltaTime);
        if (!m_showPopupLevelUp)
        {
            VerifyFadeOut(Time.deltaTime);
        }
        if (!IsFadeOut)
        {
            VerifyLevelUp();
            if (m_showPopupLevelUp && !GUIPopupManager.GetInstance().IsShow)
            {
                m_showPopupLevelUp = false;
                ShowPopupAndReward();
            }
        }
        m_isShowGUI = true;
    }

    //Level Up and reward
    private void VerifyLevelUp()
    {
        if (m_loadMatchStarted && m_loadMatchFinished && m_loadMatchExpired)
        {
            int correctAnswers = GameConstants.mainUser.GetTotalCorrect();
            m_curLevel = Mathf.FloorToInt(GameConstants.levelProgressionCurve.Evaluate(correctAnswers));
            int oldLevel = GameConstants.mainUser.Level;
            if (m_curLevel > oldLevel)
            {
                //Neste caso o curLevel representa o Nivel que o jogador está agora.
                m_curReward = Utils.CalculateReward(oldLevel, m_curLevel) * GameConstants.REWARD_MULTIPLIER;
                GameConstants.SaveLevel(m_curLevel);
                StartCoroutine(GameConstants.mainUser.Save());
                if (m_curLevel > 1)
                {
                    m_showPopupLevelUp = true;
                }
            }
        }
    }

    private void ShowPopupAndReward()
    {
        
        if (m_curLevel == 2)
        {
            GameConstants.showSkipQuestionPopup = true;
            //*GC PlayerPrefs
            PlayerPrefs.SetString(GameConstants.PP_SKIP_QUESTION_KEY, GameConstants.showSkipQuestionPopup.ToString());
        }
        
        if (m_curLevel == 4)
        {
            GameConstants.showEliminate2Popup = true;
            //*GC PlayerPrefs
            PlayerPrefs.SetString(GameConstants.PP_ELIMINATE_2_KEY, GameConstants.showEliminate2Popup.ToString());
        }

        if (m_curLevel == 7)
        {
            GameConstants.showCorrectAnswerPopup = true;
            //*GC PlayerPrefs
            PlayerPrefs.SetString(GameConstants.PP_CORRECT_ANSWER_KEY, GameConstants.showCorrectAnswerPopup.ToString());
        }
        
        Profile.instance.AddCoin(m_curReward, false);

        GUIPopupManager.GetInstance().ShowLevelup(string.Format(Localization.Get("PERFIL_LEVEUP_POPUP_MESSAGE"), m_curLevel),
                                                    string.Format(Localization.Get("PERFIL_LEVEUP_POPUP_REWARDMESSAGE"), m_curReward),
                                                    Localization.Get("PERFIL_LEVEUP_POPUP_TITLE"));
        PlayerPrefs.Save();
        Profile.instance.SaveInventory(true);
    }

    protected override void VerifyTimeOut(float curDelta)
    {
        m_timeOutServerTime += curDelta;
        if (m_timeOutServerTime > m_timeOutCoolDown)
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel,
                                                Localization.Get("POPUP_TIME_OUT_SERVER_MESSAGE"),
                                                Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"),
                                                TimeOutException,
                                                QuitTimeOut);

        }
    }

    private void QuitTimeOut()
    {

        DisableTimeOutServer();
        GUIPopupManager.GetInstance().Hide();
        StartCoroutine(PrepareToQuit());
    }

    private IEnumerator PrepareToQuit()
    {
        yield return new WaitForSeconds(1f);
        Quit();
    }

    private IEnumerator VerifyPromotionalCode()
    {
        string currentCode = string.Empty;
        if (GameConstants.mainUser != null)
        {
            currentCode = PlayerPrefs.GetString(GameConstants.mainUser.Username + "_PP_PromotionalCode", string.Empty);
        }
        else
        {
            currentCode = PlayerPrefs.GetString("UnkownUser_PP_PromotionalCode", string.Empty);
        }

        if (!currentCode.Equals(string.Empty))
        {
            string curPath = "http://api.promo-codes.example/Codigo/VerificaValidade?";
            curPath += "tokenBB=" + PROMOTIONAL_CODE_TOKEN;
            curPath += "&codigo=" + currentCode;

            Debug.Log("LINK => " + curPath.Replace(PROMOTIONAL_CODE_TOKEN, "***"));

            WWW www = new WWW(curPath);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                GameConstants.isSuccessConnection = false;
            }
            else
            {
                string jsonString = www.text;
                GameConstants.codeMessage = JsonConvert.DeserializeObject<PromotionalCodeResult>(jsonString);
                GameConstants.isSuccessConnection = true;
            }
        }
        else
        {
            GameConstants.isSuccessConnection = false;
        }
    }

    private void PostAchievement(string URL, string achievementID)
    {
        Dictionary<string, string> achievementParams = new Dictionary<string, string>()
	            { { "achievement", URL } };

	    FB.API("me/achievements", HttpMethod.POST, delegate(FBResult r)
        {
	        if (string.IsNullOrEmpty(r.Error)) 
            {
                //Newly Earned Achievement

                //Load
                FB.API(achievementID, HttpMethod.GET, delegate(FBResult result)
                  {
                      if (string.IsNullOrEmpty(result.Error))
                      {
                          SimpleAchievementObject obj = JsonConvert.DeserializeObject<SimpleAchievementObject>(result.Text);

                          AchievementPopupData popup = new AchievementPopupData(obj.title, string.Empty, obj.data.points);
                          m_achievementPopupList.Add(popup);
                          m_achievementID.Add(obj.id);
                          m_showPopupAchievement = true;
                      }
                 });
             }
	    }, 
        achievementParams);
    }

    public void VerifyAchievements(bool force = false)
    {
        //PLAY SERVICES BEG
        PlayServicesMenu.instance.GetAchievementMeta();
        //PLAY SERVICES END

        for (int i = 0; i < m_allAchievements.Count; i++)
        {
            if (m_allAchievements[i].VerifyAchieve(force))
            {
                PostAchievement(m_allAchievements[i].AchievementURL, m_allAchievements[i].AchievementID);
            }
        }
	}

    public void RESETACHIEVEMENTS()
    {
    }

    IEnumerator AchievementDeleteEnum()
    {
        yield return null;
    }

    private void UpdateTotalVictories()
    {
        int quickMatchTotalVictories = 0;
        int quickMatchCurrentSuccessive = 0;
        List<int> quickMatchSuccessive = new List<int>();

        int challengeMatchTotalVictories = 0;
        int challengeMatchCurrentSuccessive = 0;
        List<int> challengeMatchSuccessive = new List<int>();

        for (int i = 0; i < m_allMatchesFinished.Length; i++)
        {
            if (m_allMatchesFinished[i].WinnerId == GameConstants.mainUser.Username)
            {
                if (m_allMatchesFinished[i].Type.Equals(Match.MatchType.Quick))
                {
                    quickMatchTotalVictories++;
                    quickMatchCurrentSuccessive++;
                }

                if (m_allMatchesFinished[i].Type.Equals(Match.MatchType.Challenge))
                {
                    challengeMatchTotalVictories++;
                    challengeMatchCurrentSuccessive++;
                }
            }
            else
            {
                if (m_allMatchesFinished[i].Type.Equals(Match.MatchType.Quick))
                {
                    quickMatchSuccessive.Add(quickMatchCurrentSuccessive);
                    quickMatchCurrentSuccessive = 0;
                }

                if (m_allMatchesFinished[i].Type.Equals(Match.MatchType.Challenge))
                {
                    challengeMatchSuccessive.Add(challengeMatchCurrentSuccessive);
                    challengeMatchCurrentSuccessive = 0;
                }
            }
        }

        quickMatchSuccessive.Add(quickMatchCurrentSuccessive);
        challengeMatchSuccessive.Add(challengeMatchCurrentSuccessive);

        GameConstants.mainUser.VictoriesPerGame = new int[] { quickMatchTotalVictories, challengeMatchTotalVictories };
        GameConstants.mainUser.VictoriesSuccessive = new int[] { quickMatchSuccessive.Max(), challengeMatchSuccessive.Max() };
    }

    private void UpdateSuccessiveVictoryPerPlayer()
    {
        List<string> userIds = new List<string>();
        List<int> successiveWins = new List<int>();

        for (int i = 0; i < m_allMatchesFinished.Length; i++)
        {
            if (m_allMatchesFinished[i].WinnerId == GameConstants.mainUser.Username)
            {
                //Get names
                MatchPlayer[] matchPlayers = m_allMatchesFinished[i].MatchPlayers;
                for (int j = 0; j < matchPlayers.Length; j++)
                {
                    if (!matchPlayers[j].PlayerId.Equals(m_allMatchesFinished[i].WinnerId))
                    {
                        //Verify Id
                        if (userIds.Contains(matchPlayers[j].PlayerId))
                        {
                            int index = userIds.IndexOf(matchPlayers[j].PlayerId);
                            successiveWins[index]++;
                        }
                        else
                        {
                            userIds.Add(matchPlayers[j].PlayerId);
                            successiveWins.Add(1);
                        }
                    }
                }
            }
        }

        if (successiveWins.Count > 0)
        {
            GameConstants.maxVictorySuccessiveSameOpponent = successiveWins.Max();
        }
    }

    private void UpdateSuccessiveLosesPerPlayer()
    {
        List<string> userIds = new List<string>();
        List<int> successiveLoses = new List<int>();

        for (int i = 0; i < m_allMatchesFinished.Length; i++)
        {
            //Partida não foi Empatada e o PLAYER NÃO GANHOU
            if (!string.IsNullOrEmpty(m_allMatchesFinished[i].WinnerId) &&
                !m_allMatchesFinished[i].WinnerId.Equals(GameConstants.mainUser.Username))
            {

                MatchPlayer[] matchPlayers = m_allMatchesFinished[i].MatchPlayers;
                for (int j = 0; j < matchPlayers.Length; j++)
                {
                    //Verificar se esse userID me bateu
                    if (matchPlayers[j].PlayerId.Equals(m_allMatchesFinished[i].WinnerId))
                    {
                        //Verify Id
                        if (userIds.Contains(matchPlayers[j].PlayerId))
                        {
                            int index = userIds.IndexOf(matchPlayers[j].PlayerId);
                            successiveLoses[index]++;
                        }
                        else
                        {
                            userIds.Add(matchPlayers[j].PlayerId);
                            successiveLoses.Add(1);
                        }
                    }
                }
            }
        }

        if (successiveLoses.Count > 0)
        {
            GameConstants.maxLosesSuccessiveSameOpponent = successiveLoses.Max();
        }
    }

    private void UpdateRevengeSuccess()
    {
        GameConstants.isRevengeMatchSuccess = false;
        //Testar se vingou
        int i = 0;
        while (i < m_allMatchesFinished.Length)
        {
            if (m_allMatchesFinished[i].IsRevengeSuccess())
            {
                GameConstants.isRevengeMatchSuccess = true;
                i = m_allMatchesFinished.Length;
            }
            i++;
        }
    }

    void ClosePopupAchievement()
    {
        Debug.Log("Close Popup Achievement");
        achievementPopupListIndex++;
        GUIPopupManager.GetInstance().Hide();
        m_showPopupAchievement = false;
        if (achievementPopupListIndex < m_achievementPopupList.Count)
        {
            m_showPopupAchievement = true;
        }
        else
        {
            //Reset
            m_achievementPopupList.Clear();
            m_achievementID.Clear();
            achievementPopupListIndex = 0;
            Profile.instance.SaveInventory(true);
            SetBackButton();
        }
    }

    void ShareAchievementPopup()
    {
        GUIPopupManager.GetInstance().ShowWaiting();
	    FB.API("me/trivia_ninja:unlock", HttpMethod.POST, delegate(FBResult r) 
        {
	        if (string.IsNullOrEmpty(r.Error)) 
            {
	            print(r.Text);
                ClosePopupAchievement();
                GUIPopupManager.GetInstance().ShowSpritedMessage(Localization.Get("SHARE_WIN_RESPONSE_SUCESSES"));
	        } 
            else 
            {
	            print(r.Error);
                GUIPopupManager.GetInstance().ShowError();
	        }
	    }, new Dictionary<string, string>()
	            { { "achievement", m_achievementID[achievementPopupListIndex] },
                  {"no_feed_story", "false"},
                  {"fb:explicitly_shared", "true"}
            });

    }
    
    private void UpdateScore()
    {
       int score = GameConstants.mainUser.GetTotalCorrect();
		
		Dictionary<string,string> scoreObjectData = new Dictionary<string, string>()
	            { { "score", score.ToString() } 
			};

        FB.API("/me/scores", HttpMethod.POST, ScoreCallback,scoreObjectData);
    }
    
    void ScoreCallback(FBResult result)
    {
    }
    
    public void ReinitGUI()
    {
        if (m_reinitGUI)
        {
            if (m_sessionList != null)
            {
                for (int i = 0; i < m_sessionList.Length; i++)
                {
                    if (m_sessionList[i] != null)
                        Destroy(m_sessionList[i]);
                }
            }
            InitAwake();
            InitStart();
            m_reinitGUI = false;
        }
    }

    public void ForceReinitGUI()
    {
        m_reinitGUI = true;
        m_tempUserImage.SetActive(true);
        perfilImage.m_profilePic.mainTexture = null;
        ReinitGUI();
    }
    
    string m_oldPlayerID;
    public void UpdateMatchPlayers(string oldID)
    {
        m_oldPlayerID = oldID;
        m_updateMatchPlayerState = new List<bool>();
        for (int i = 0; i < m_allMatchesStarted.Length; i++)
        {
            MatchPlayer[] mp = m_allMatchesStarted[i].MatchPlayers;
            bool result = false;
            int j = 0;
            while (!result && j < mp.Length)
            {
                if (mp[j].PlayerId.Equals(oldID))
                {
                    Debug.Log("Found: " + oldID);
                    mp[j].PlayerId = GameConstants.mainUser.Username;
                    mp[j].PlayerName = GameConstants.mainUser.Name;
                    mp[j].FacebookId = GameConstants.mainUser.Username;
                    StartCoroutine(mp[j].Save(AfterUpdateMatchPlayer));
                    result = true;
                }
                j++;
                if (j >= mp.Length)
                {
                    Debug.Log("Erro, sem atualizacao");
                }
            }
        }

        for (int i = 0; i < m_allMatchesFinished.Length; i++)
        {
            MatchPlayer[] mp = m_allMatchesFinished[i].MatchPlayers;
            bool result = false;
            int j = 0;
            while (!result && j < mp.Length)
            {
                if (mp[j].PlayerId.Equals(oldID))
                {
                    mp[j].PlayerId = GameConstants.mainUser.Username;
                    mp[j].PlayerName = GameConstants.mainUser.Name;
                    mp[j].FacebookId = GameConstants.mainUser.Username;
                    StartCoroutine(mp[j].Save(AfterUpdateMatchPlayer));
                    result = true;
                }
                j++;
                if (j >= mp.Length)
                {
                    Debug.Log("Erro, sem atualizacao");
                }
            }
        }

        for (int i = 0; i < m_allMatchesExpired.Length; i++)
        {
            MatchPlayer[] mp = m_allMatchesExpired[i].MatchPlayers;
            bool result = false;
            int j = 0;
            while (!result && j < mp.Length)
            {
                if (mp[j].PlayerId.Equals(oldID))
                {
                    mp[j].PlayerId = GameConstants.mainUser.Username;
                    mp[j].PlayerName = GameConstants.mainUser.Name;
                    mp[j].FacebookId = GameConstants.mainUser.Username;
                    StartCoroutine(mp[j].Save(AfterUpdateMatchPlayer));
                    result = true;
                }
                j++;
                if (j >= mp.Length)
                {
                    Debug.Log("Erro, sem atualizacao");
                }
            }
        }
    }
    private void AfterUpdateMatch(Match.Result result)
    {
        m_updateMatchState.Add(result.sucess);
        if (result.sucess)
        {
            Debug.Log("Match updated Success");
        }
        else
        {
            Debug.Log("Match error: " + result.errorMessage);
        }
    }

    private void AfterUpdateMatchPlayer(MatchPlayer.Result result)
    {
        m_updateMatchPlayerState.Add(result.sucess);
        if (result.sucess)
        {
            Debug.Log("Match Player updated");
        }
        else
        {
            Debug.Log("Match Player not updated");
        }
    }

    private void UpdateMatches(string oldID)
    {

        m_updateMatchState = new List<bool>();

        for (int i = 0; i < m_allMatchesStarted.Length; i++)
        {
            m_allMatchesStarted[i].ChangeMatchPlayers(oldID, GameConstants.mainUser.Username);
            StartCoroutine(m_allMatchesStarted[i].Save(AfterUpdateMatch));
        }
        for (int i = 0; i < m_allMatchesFinished.Length; i++)
        {
            m_allMatchesFinished[i].ChangeMatchPlayers(oldID, GameConstants.mainUser.Username);
            StartCoroutine(m_allMatchesFinished[i].Save(AfterUpdateMatch));
        }
        for (int i = 0; i < m_allMatchesExpired.Length; i++)
        {
            m_allMatchesExpired[i].ChangeMatchPlayers(oldID, GameConstants.mainUser.Username);
            StartCoroutine(m_allMatchesExpired[i].Save(AfterUpdateMatch));
        }
    }

    public void ResetAchievementPopup()
    {
        m_achievementPopupList.Clear();
    }

    public void FreeCoins()
    {
#if UNITY_ANDROID
        GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel,
                                    string.Format(Localization.Get("REWARD_VIDEO_MESSAGE"), GameConstants.VIDEO_REWARD),
                                    Localization.Get("REWARD_VIDEO_TITLE"),
                                    () => AdsManager.DisplayRewardVideo(),
                                    null);
#endif
    }

    public void RateApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.trivianinja");
    }

    public void ShareApp()
    {
        
#if UNITY_ANDROID
        NPBinding.Sharing.ShareURL(Localization.Get("INVITE_DIRECTREQUEST_MESSAGE"), "https://play.google.com/store/apps/details?id=com.example.trivianinja", new eShareOptions[1], null);
#endif
    }
}
