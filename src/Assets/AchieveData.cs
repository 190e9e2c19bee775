using UnityEngine;
using System;

// One achievement: the player's figure for its data type compared with its target.
// Reached achievements are remembered for the user (PlayerPrefs), so each is posted once.
public class AchieveData
{
	public enum TargetType { FLOAT, BOOL }
	public enum VerificationType { EQUAL }
	public enum ParseDataType
	{
		CORRECT_ANSWER_SCIENCE, CORRECT_ANSWER_GEOGRAPHY, CORRECT_ANSWER_SPORTS, CORRECT_ANSWER_ENTERTAINMENT,
		CORRECT_ANSWER_ARTS, CORRECT_ANSWER_HISTORY, CORRECT_ANSWER_QUICK_GAME, CORRECT_ANSWER_SUCCESSIVE_QUICK_GAME,
		CORRECT_ANSWER_SUCCESSIVE_CHALLENGE, VICTORY_QUICK_GAME, VICTORY_CHALLENGE_GAME, VICTORY_SUCCESSIVE_QUICK_GAME,
		VICTORY_SUCCESSIVE_CHALLENGE_GAME, VICTORY_SUCCESSIVE_SAME_OPPONENT, LOSES_SUCCESSIVE_SAME_OPPONENT, REVENGE_MATCH
	}

	private const string PP_ACHIEVEMENTS_POSTED = "_PP_AchievementsPosted";

	private TargetType m_targetType;
	private float m_targetFloat;
	private bool m_targetBool;
	private ParseDataType m_dataType;
	private string m_url;
	private string m_googleKey;
	private string m_faceId;

	public AchieveData(float target, VerificationType verType, ParseDataType dataType, string url, string googleKey, string faceId)
		: this(TargetType.FLOAT, target, false, dataType, url, googleKey, faceId) { }

	public AchieveData(bool target, VerificationType verType, ParseDataType dataType, string url, string googleKey, string faceId)
		: this(TargetType.BOOL, 0f, target, dataType, url, googleKey, faceId) { }

	private AchieveData(TargetType targetType, float targetFloat, bool targetBool, ParseDataType dataType, string url, string googleKey, string faceId)
	{
		m_targetType = targetType;
		m_targetFloat = targetFloat;
		m_targetBool = targetBool;
		m_dataType = dataType;
		m_url = url;
		m_googleKey = googleKey;
		m_faceId = faceId;
	}

	// Facebook achievement URL (posted to me/achievements)
	public string AchievementURL { get { return m_url; } }
	// Facebook achievement id (read back for the popup)
	public string AchievementID { get { return m_faceId; } }

	// True once, when the target is newly reached. Reached achievements go to Play Games when signed in
	// (force: again for those already posted, as after signing in).
	public bool VerifyAchieve(bool force)
	{
		if (!IsReached())
			return false;

		string key = PostedKey();
		string posted = PlayerPrefs.GetString(key, string.Empty);
		bool isNew = !("|" + posted + "|").Contains("|" + m_url + "|");
		if (isNew)
		{
			PlayerPrefs.SetString(key, posted.Length == 0 ? m_url : posted + "|" + m_url);
			PlayerPrefs.Save();
		}
		if ((isNew || force) && PlayGameServices.isSignedIn())
			PlayGameServices.unlockAchievement(m_googleKey, true);
		return isNew;
	}

	// Progress toward the target, 0..1
	public double VerifyPercentAchieve()
	{
		if (m_targetType == TargetType.BOOL)
			return (GetFigure() > 0) == m_targetBool ? 1d : 0d;
		if (m_targetFloat <= 0f)
			return 1d;
		return Math.Min(1d, Math.Max(0d, GetFigure() / m_targetFloat));
	}

	// EQUAL: the figure has come to the target
	private bool IsReached()
	{
		return VerifyPercentAchieve() >= 1d;
	}

	private static string PostedKey()
	{
		return (GameConstants.mainUser != null ? GameConstants.mainUser.Username : "UnkownUser") + PP_ACHIEVEMENTS_POSTED;
	}

	// The player's figure, as MainMenuScript and the match managers keep it
	private double GetFigure()
	{
		User user = GameConstants.mainUser;
		switch (m_dataType)
		{
		case ParseDataType.CORRECT_ANSWER_SCIENCE:
		case ParseDataType.CORRECT_ANSWER_GEOGRAPHY:
		case ParseDataType.CORRECT_ANSWER_SPORTS:
		case ParseDataType.CORRECT_ANSWER_ENTERTAINMENT:
		case ParseDataType.CORRECT_ANSWER_ARTS:
		case ParseDataType.CORRECT_ANSWER_HISTORY:
			return user == null ? 0 : user.GetCategoryTotalCorrect((int)m_dataType - (int)ParseDataType.CORRECT_ANSWER_SCIENCE);
		case ParseDataType.CORRECT_ANSWER_QUICK_GAME:
			return GameConstants.totalCorrectAnswerQuickGame;
		case ParseDataType.CORRECT_ANSWER_SUCCESSIVE_QUICK_GAME:
			return GameConstants.totalCorrectAnswerSuccessiveQuickGame;
		case ParseDataType.CORRECT_ANSWER_SUCCESSIVE_CHALLENGE:
			return GameConstants.totalCorrectAnswerSuccessiveChallenge;
		case ParseDataType.VICTORY_QUICK_GAME:
			return Item(user == null ? null : user.VictoriesPerGame, 0);
		case ParseDataType.VICTORY_CHALLENGE_GAME:
			return Item(user == null ? null : user.VictoriesPerGame, 1);
		case ParseDataType.VICTORY_SUCCESSIVE_QUICK_GAME:
			return Item(user == null ? null : user.VictoriesSuccessive, 0);
		case ParseDataType.VICTORY_SUCCESSIVE_CHALLENGE_GAME:
			return Item(user == null ? null : user.VictoriesSuccessive, 1);
		case ParseDataType.VICTORY_SUCCESSIVE_SAME_OPPONENT:
			return GameConstants.maxVictorySuccessiveSameOpponent;
		case ParseDataType.LOSES_SUCCESSIVE_SAME_OPPONENT:
			return GameConstants.maxLosesSuccessiveSameOpponent;
		case ParseDataType.REVENGE_MATCH:
			return GameConstants.isRevengeMatchSuccess ? 1 : 0;
		}
		return 0;
	}

	private static int Item(int[] values, int index)
	{
		return values != null && values.Length > index ? values[index] : 0;
	}
}
