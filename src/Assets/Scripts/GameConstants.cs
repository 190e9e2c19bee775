using System;
using System.Collections.Generic;
using UnityEngine;

public enum ADS { NONE, HEYZAP }

// The game's settings and the state shared by the screens (inventory, main user, current match, tips shown).
public static class GameConstants
{
	public enum IAP_VERSIONS { REGULAR }
	public enum GAME_VERSIONS { FREE }

	public static ADS ADS_VERSION = ADS.HEYZAP;
	public static GAME_VERSIONS GAME_VERSION = GAME_VERSIONS.FREE;
	public static IAP_VERSIONS IAP_VERSION = IAP_VERSIONS.REGULAR;
	public static string GOOGLEPLAY_PUBLIC_KEY = "YOUR_GOOGLEPLAY_PUBLIC_KEY";
	public static Dictionary<string, IAPProduct> IAP_Products = new Dictionary<string, IAPProduct>();

	// Facebook open-graph objects sent and asked for between friends
	public static string OBJECTID_GIRO = "FB_OBJECT_ID_GIRO";
	public static string OBJECTID_LIFE = "FB_OBJECT_ID_LIFE";

	// PlayerPrefs keys
	public static string PP_CORRECT_ANSWER_KEY = "PP_ShowCorrectAnswerPopup";
	public static string PP_ELIMINATE_2_KEY = "PP_ShowEliminate2Popup";
	public static string PP_SKIP_QUESTION_KEY = "PP_ShowSkipQuestionPopup";
	public static string PP_OVERTIME_KEY = "PP_ShowOvertimePopup";
	public static string PP_FRIEND_GIROASK_KEY = "PP_FriendGiroAsk_";
	public static string PP_FRIEND_GIROSENT_KEY = "PP_FriendGiroSent_";
	public static string PP_FRIEND_LIFEASK_KEY = "PP_FriendLifeAsk_";
	public static string PP_FRIEND_LIFESENT_KEY = "PP_FriendLifeSent_";
	public static string PP_LEARNMODE_TRIAL_DATA = "PP_LearnModeTrialData";
	public static string PP_SIMULATION_TRIAL_DATA = "PP_SimulationTrialData";
	public static string resetSendKey = "PP_ResetSend";

	// Parse analytics names
	public static string P_ANALYTICS_ANSWER_CORRET = "Correta";
	public static string P_ANALYTICS_ANSWER_WRONG = "Errada";
	public static string P_ANALYTICS_CHALLENGE_KEY = "Desafio";
	public static string P_ANALYTICS_FASTGAME_KEY = "Partida_Rapida";
	public static string P_ANALYTICS_EVENT_MATCH = "Partida";
	public static string P_ANALYTICS_EVENT_QUESTION = "Questao";
	public static string P_ANALYTICS_M_STATUS_MCOMPLETE = "Partida_Completa";
	public static string P_ANALYTICS_M_STATUS_TCOMPLETE = "Turno_Completo";

	// Rewards and limits
	public static int REWARD_MULTIPLIER = 50;
	public static int VIDEO_REWARD = 50;
	public static int achievementAward = 10;
	public static int winAward = 100;
	public static int loseAward = 25;
	public static int maxLife = 5;
	public static int lifeRefreshMinutes = 30;
	public static int maxPlayerPerMatch = 4;
	public static int maxPlayerSendGiro = 5;
	public static int maxRound = Match.MATCH_TURNS;
	public static int numberOfQuestionPerCategoryOnChallenge = (int)MatchPlayer.PerformanceType.Challenge;
	public static int trialLearnDays = 7;
	public static DateTime emptyDate = DateTime.MinValue;
	public const int MAX_LEVEL = 50;
	public static AnimationCurve levelCurve = LevelCurve(false);             // level -> right answers needed
	public static AnimationCurve levelProgressionCurve = LevelCurve(true);   // right answers -> level

	// Inventory of the main user (Profile loads and saves it)
	public static int coins, giros, life;
	public static DateTime lifeTimer;   // start of the life being refilled

	// Licences and the promo code
	public static bool NEED_TO_CHECK_ESTUDO, NEED_TO_CHECK_SIMULADO, SUBSCRIPTION_ESTUDO, SUBSCRIPTION_SIMULADO;
	public static PromotionalCodeResult codeMessage;
	public static bool isSuccessConnection;

	// Power-ups usable on the current question
	public static bool correctQuestionEnabled, eliminate2QuestionEnabled, overtimeEnabled, skipQuestionEnabled;
	public static float powerUpsCooldown = 1f;
	static float s_powerUpsTimer;

	// Session state
	static User s_mainUser;
	public static Match currentMatch;
	public static List<MatchPlayer> friendList, opponentList;
	public static FacebookUser[] inviteList;
	public static Dictionary<string, FacebookRequest> giftRequests;
	public static GameTypeScript.ActionGameType matchMode;
	public static float[] m_percentPerCategory;
	public static bool isRevengeMatch, SHOW_AD_MENU, showGifts, showNewFinishedGames, showNoCoinPopup, showSend;
	public static bool showCorrectAnswerPopup, showEliminate2Popup, showSkipQuestionPopup, showOvertimePopup;

	// Achievement data of this session
	public static bool isRevengeMatchSuccess;
	public static int maxLosesSuccessiveSameOpponent, maxVictorySuccessiveSameOpponent;
	public static int totalCorrectAnswerChallenge, totalCorrectAnswerSuccessiveChallenge;
	public static int totalCorrectAnswerQuickGame, totalCorrectAnswerSuccessiveQuickGame;

	static GameConstants()
	{
		ResetLocalValues();
		ResetLocalAchievementData();
	}

	// The signed-in user; a Parse session left by a Facebook login (init scene) is taken up here with its inventory.
	public static User mainUser
	{
		get
		{
			if (s_mainUser == null && Parse.ParseUser.CurrentUser != null)
			{
				s_mainUser = new User();
				s_mainUser.Load();
				Profile.instance.LoadInventory();
			}
			return s_mainUser;
		}
		set { s_mainUser = value; }
	}

	static AnimationCurve LevelCurve(bool progression)
	{
		Keyframe[] keys = new Keyframe[MAX_LEVEL];
		for (int level = 1; level <= MAX_LEVEL; level++)
		{
			float points = 5f * level * (level - 1);
			keys[level - 1] = progression ? new Keyframe(points, level) : new Keyframe(level, points);
		}
		return new AnimationCurve(keys);
	}

	static bool Pref(string key, bool defaultValue)
	{
		bool value;
		return bool.TryParse(PlayerPrefs.GetString(key, defaultValue.ToString()), out value) ? value : defaultValue;
	}

	// One power-up at a time: after a use they are off for a moment; a new question turns them on.
	public static void DisablePowerUpsControllers()
	{
		SetPowerUps(false);
		s_powerUpsTimer = powerUpsCooldown;
	}

	public static void ResetPowerUpsControllers()
	{
		SetPowerUps(true);
		s_powerUpsTimer = 0;
	}

	public static void UpdatePowerUpsControllers(float deltaTime)
	{
		if (s_powerUpsTimer > 0 && (s_powerUpsTimer -= deltaTime) <= 0)
			SetPowerUps(true);
	}

	static void SetPowerUps(bool enabled)
	{
		correctQuestionEnabled = eliminate2QuestionEnabled = overtimeEnabled = skipQuestionEnabled = enabled;
	}

	// A new day: the licences are checked again with the store.
	public static void ResetCheckStatus()
	{
		NEED_TO_CHECK_ESTUDO = NEED_TO_CHECK_SIMULADO = true;
	}

	// Everything kept for the signed-in player (sign-out); the tips shown stay as PlayerPrefs keep them.
	public static void ResetLocalValues()
	{
		coins = giros = life = 0;
		lifeTimer = emptyDate;
		ResetCheckStatus();
		SUBSCRIPTION_ESTUDO = SUBSCRIPTION_SIMULADO = isSuccessConnection = false;
		codeMessage = new PromotionalCodeResult();
		ResetPowerUpsControllers();
		currentMatch = null;
		friendList = new List<MatchPlayer>();
		opponentList = new List<MatchPlayer>();
		inviteList = new FacebookUser[0];
		giftRequests = new Dictionary<string, FacebookRequest>();
		m_percentPerCategory = new float[] { 1f, 1f, 1f, 1f, 1f, 1f };
		isRevengeMatch = SHOW_AD_MENU = showNoCoinPopup = showSend = false;
		showGifts = showNewFinishedGames = true;
		showCorrectAnswerPopup = Pref(PP_CORRECT_ANSWER_KEY, false);
		showEliminate2Popup = Pref(PP_ELIMINATE_2_KEY, false);
		showSkipQuestionPopup = Pref(PP_SKIP_QUESTION_KEY, false);
		showOvertimePopup = Pref(PP_OVERTIME_KEY, true);
	}

	public static void ResetLocalAchievementData()
	{
		isRevengeMatchSuccess = false;
		maxLosesSuccessiveSameOpponent = maxVictorySuccessiveSameOpponent = 0;
		totalCorrectAnswerChallenge = totalCorrectAnswerSuccessiveChallenge = 0;
		totalCorrectAnswerQuickGame = totalCorrectAnswerSuccessiveQuickGame = 0;
	}

	// Lives given (gifts, purchase) up to the limit; life and its timer stored on the main user (the caller saves).
	public static void SaveLife(int lives = 0)
	{
		life = Mathf.Clamp(life + lives, 0, maxLife);
		if (mainUser != null && mainUser.parseUser != null)
		{
			mainUser.parseUser[User.FIELD_LIFE] = GameConstants.life;
			mainUser.parseUser[User.FIELD_LIFE_TIMER] = lifeTimer;
		}
	}

	public static void SaveLevel(int level)
	{
		if (mainUser != null && mainUser.parseUser != null)
			mainUser.parseUser[User.FIELD_LEVEL] = level;
	}
}
