/*
 * Wraps one Parse object of class "MatchPlayer" that holds a player's progress in a match. Scalar
 * properties read and write the Parse fields directly. The three per-category arrays are kept as
 * local copies, and each change writes the whole array back into the Parse object. Create builds a
 * new zeroed object and Init wraps one already fetched, so one of them must set parseObj before
 * any property is used; the constructor leaves it null. Changes stay local until the Save
 * coroutine pushes them and reports a Result through its callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;

public class MatchPlayer
{
	public enum PerformanceType { Challenge = 3 }
	public ParseObject parseObj;
	/// <summary>
	/// Holds the outcome of the latest Save and is reused on each call.
	/// </summary>
	Result result;

	/// <summary>
	/// A new player gets 17 slots in each array; Init replaces them with arrays as long as the
	/// stored lists.
	/// </summary>
	int[] questionsPerCategory = new int[17];
	int[] correctQuestionsPerCategory = new int[17];
	int[] percentCorrectQuestionsPerCategory = new int[17];

	public static string PARSE_CLASS = "MatchPlayer";
	public static string FIELD_PLAYER_ID = "playerId";
	public static string FIELD_FACEBOOK_ID = "facebookId";
	public static string FIELD_PLAYER_NAME = "playerName";
	public static string FIELD_MATCH_STATUS = "matchStatus";
	public static string FIELD_LAST_PLAY_DATE = "lastPlayDate";
	public static string FIELD_TURNS_COMPLETED = "turnsCompleted";
	public static string FIELD_CORRECT_QUESTIONS = "correctQuestions";
	public static string FIELD_TOTAL_SECONDS = "totalSeconds";
	public static string FIELD_QUESTIONS_PER_CATEGORY = "questionsPerCategory";
	public static string FIELD_CORRECT_QUESTIONS_PER_CATEGORY = "correctQuestionsPerCategory";
	public static string FIELD_PERCENT_CORRECT_QUESTIONS_PER_CATEGORY = "percentCorrectQuestionsPerCategory";
	public static string FIELD_VICTORIES_SUCCESSIVE = "victoriesSuccessive";
	public static string FIELD_VICTORIES_PER_GAME = "victoriesPerGame";

	public static event System.Action<Result> saveCompletedEvent;

	public struct Result
	{
		public bool sucess;
		public string errorMessage;
	}

	public MatchPlayer()
	{
	}

	public string PlayerId
	{
		get { return parseObj.Get<string>(FIELD_PLAYER_ID); }
		set { parseObj[FIELD_PLAYER_ID] = value; }
	}

	public string FacebookId
	{
		get { return parseObj.Get<string>(FIELD_FACEBOOK_ID); }
		set { parseObj[FIELD_FACEBOOK_ID] = value; }
	}

	public string PhotoFileName
	{
		// Builds the photo name from the Facebook id, so an id "abc" gives "abc.jpg".
		get { return parseObj.Get<string>(FIELD_FACEBOOK_ID) + ".jpg"; }
	}

	public string PlayerName
	{
		get { return parseObj.Get<string>(FIELD_PLAYER_NAME); }
		set { parseObj[FIELD_PLAYER_NAME] = value; }
	}

	public int MatchStatus
	{
		get { return parseObj.Get<int>(FIELD_MATCH_STATUS); }
		set { parseObj[FIELD_MATCH_STATUS] = value; }
	}

	public System.DateTime LastPlayDate
	{
		get { return parseObj.Get<System.DateTime>(FIELD_LAST_PLAY_DATE); }
		set { parseObj[FIELD_LAST_PLAY_DATE] = value; }
	}

	public int TurnsCompleted
	{
		get { return parseObj.Get<int>(FIELD_TURNS_COMPLETED); }
		set { parseObj[FIELD_TURNS_COMPLETED] = value; }
	}

	public void IncrementCorrectQuestions(int incremet)
	{
		// Reads the stored count and writes back the sum, so the field must already exist, as
		// Create ensures by setting it to 0.
		parseObj[FIELD_CORRECT_QUESTIONS] = CorrectQuestions + incremet;
	}

	public int CorrectQuestions
	{
		get { return parseObj.Get<int>(FIELD_CORRECT_QUESTIONS); }
		set { parseObj[FIELD_CORRECT_QUESTIONS] = value; }
	}

	public void IncrementTotalSeconds(int incremet)
	{
		parseObj[FIELD_TOTAL_SECONDS] = TotalSeconds + incremet;
	}

	public int TotalSeconds
	{
		get { return parseObj.Get<int>(FIELD_TOTAL_SECONDS); }
		set { parseObj[FIELD_TOTAL_SECONDS] = value; }
	}

	public int[] QuestionsPerCategory
	{
		get { return questionsPerCategory; }
		set
		{
			questionsPerCategory = value;
			parseObj[FIELD_QUESTIONS_PER_CATEGORY] = questionsPerCategory;
		}
	}

	public int[] CorrectQuestionsPerCategory
	{
		get { return correctQuestionsPerCategory; }
		set
		{
			correctQuestionsPerCategory = value;
			parseObj[FIELD_CORRECT_QUESTIONS_PER_CATEGORY] = correctQuestionsPerCategory;
		}
	}

	public int[] PercentCorrectQuestionsPerCategory
	{
		get { return percentCorrectQuestionsPerCategory; }
		set
		{
			percentCorrectQuestionsPerCategory = value;
			parseObj[FIELD_PERCENT_CORRECT_QUESTIONS_PER_CATEGORY] = percentCorrectQuestionsPerCategory;
		}
	}

	public void SetQuestionsPerCategory(int categoryIndex, int totalAnswers, int totalCorrect)
	{
		questionsPerCategory[categoryIndex] = totalAnswers;
		correctQuestionsPerCategory[categoryIndex] = totalCorrect;

		// The result is truncated to an int, so 2 correct of 3 gives 66. When both counts are 0
		// the division is NaN, and that case is stored as 0.
		float percent = (float)correctQuestionsPerCategory[categoryIndex] / (float)questionsPerCategory[categoryIndex] * 100f;
		if (!float.IsNaN(percent))
			percentCorrectQuestionsPerCategory[categoryIndex] = (int)percent;
		else
			percentCorrectQuestionsPerCategory[categoryIndex] = 0;

		// All three whole arrays are written back, so the Parse object always matches the local
		// copies after a change.
		parseObj[FIELD_QUESTIONS_PER_CATEGORY] = questionsPerCategory;
		parseObj[FIELD_CORRECT_QUESTIONS_PER_CATEGORY] = correctQuestionsPerCategory;
		parseObj[FIELD_PERCENT_CORRECT_QUESTIONS_PER_CATEGORY] = percentCorrectQuestionsPerCategory;
	}

	public void UpdateQuestionsPerformance(int categoryIndex, int totalAnswersIncrement, int totalCorrectIncrement)
	{
		// Adds to the running totals rather than replacing them, so 3 of 4 plus increments (1, 0)
		// becomes 3 of 5, or 60 percent. An index outside the arrays throws
		// IndexOutOfRangeException.
		questionsPerCategory[categoryIndex] += totalAnswersIncrement;
		correctQuestionsPerCategory[categoryIndex] += totalCorrectIncrement;

		float percent = (float)correctQuestionsPerCategory[categoryIndex] / (float)questionsPerCategory[categoryIndex] * 100f;
		if (!float.IsNaN(percent))
			percentCorrectQuestionsPerCategory[categoryIndex] = (int)percent;
		else
			percentCorrectQuestionsPerCategory[categoryIndex] = 0;

		parseObj[FIELD_QUESTIONS_PER_CATEGORY] = questionsPerCategory;
		parseObj[FIELD_CORRECT_QUESTIONS_PER_CATEGORY] = correctQuestionsPerCategory;
		parseObj[FIELD_PERCENT_CORRECT_QUESTIONS_PER_CATEGORY] = percentCorrectQuestionsPerCategory;
	}

	/// <summary>
	/// Pushes the current local arrays into the Parse fields, which is what gives a new object its
	/// stored per-category lists.
	/// </summary>
	public void InitParseQuestionsPerCategory()
	{
		parseObj[FIELD_QUESTIONS_PER_CATEGORY] = questionsPerCategory;
		parseObj[FIELD_CORRECT_QUESTIONS_PER_CATEGORY] = correctQuestionsPerCategory;
		parseObj[FIELD_PERCENT_CORRECT_QUESTIONS_PER_CATEGORY] = percentCorrectQuestionsPerCategory;
	}

	public ParseObject GetParseObject()
	{
		return parseObj;
	}

	public static MatchPlayer Create(string _playerId, string _facebookId, string _playerName)
	{
		MatchPlayer matchPlayer = new MatchPlayer();
		matchPlayer.parseObj = new ParseObject(PARSE_CLASS);
		matchPlayer.parseObj[FIELD_PLAYER_ID] = _playerId;
		matchPlayer.parseObj[FIELD_FACEBOOK_ID] = _facebookId;
		matchPlayer.parseObj[FIELD_PLAYER_NAME] = _playerName;
		// Setting the counters to 0 lets the Increment methods and the int getters read these
		// fields right away.
		matchPlayer.TotalSeconds = 0;
		matchPlayer.TurnsCompleted = 0;
		matchPlayer.CorrectQuestions = 0;
		matchPlayer.MatchStatus = 0;
		matchPlayer.InitParseQuestionsPerCategory();
		return matchPlayer;
	}

	public static MatchPlayer Init(ParseObject _parseObj)
	{
		MatchPlayer matchPlayer = new MatchPlayer();
		matchPlayer.parseObj = _parseObj;

		// The stored lists are copied into fresh arrays, so local edits reach the Parse object
		// only when a setter or update method writes them back.
		IList<int> questions = matchPlayer.parseObj.Get<IList<int>>(FIELD_QUESTIONS_PER_CATEGORY);
		matchPlayer.questionsPerCategory = new int[questions.Count];
		questions.CopyTo(matchPlayer.questionsPerCategory, 0);

		IList<int> correct = matchPlayer.parseObj.Get<IList<int>>(FIELD_CORRECT_QUESTIONS_PER_CATEGORY);
		matchPlayer.correctQuestionsPerCategory = new int[correct.Count];
		correct.CopyTo(matchPlayer.correctQuestionsPerCategory, 0);

		IList<int> percent = matchPlayer.parseObj.Get<IList<int>>(FIELD_PERCENT_CORRECT_QUESTIONS_PER_CATEGORY);
		matchPlayer.percentCorrectQuestionsPerCategory = new int[percent.Count];
		percent.CopyTo(matchPlayer.percentCorrectQuestionsPerCategory, 0);

		return matchPlayer;
	}

	/// <summary>
	/// Wraps each object in the same order as the input.
	/// </summary>
	public static MatchPlayer[] InitArray(ParseObject[] _parseObjs)
	{
		MatchPlayer[] players = new MatchPlayer[_parseObjs.Length];
		for (int i = 0; i < _parseObjs.Length; i++)
		{
			players[i] = Init(_parseObjs[i]);
		}
		return players;
	}

	public static MatchPlayer[] InitArray(IList<ParseObject> _parseObjs)
	{
		MatchPlayer[] players = new MatchPlayer[_parseObjs.Count];
		int index = 0;
		foreach (ParseObject obj in _parseObjs)
		{
			players[index++] = Init(obj);
		}
		return players;
	}

	/// <summary>
	/// Must be run as a coroutine. It yields one frame at a time until SaveAsync finishes, then
	/// fills the shared result and passes it to the callback, if one is given.
	/// </summary>
	public IEnumerator Save(System.Action<Result> callback)
	{
		result.errorMessage = string.Empty;

		Task saveTask = parseObj.SaveAsync();
		while (!saveTask.IsCompleted)
		{
			yield return null;
		}

		if (saveTask.Exception != null)
		{
			result.sucess = false;
			// Takes the message of the task's exception, which is used as the error text.
			result.errorMessage = saveTask.Exception.Message;
		}
		else
		{
			result.sucess = true;
			result.errorMessage = string.Empty;
		}

		if (callback != null)
		{
			callback(result);
		}
	}

	/// <summary>
	/// Only logs the outcome, and its signature fits the callback argument of Save.
	/// </summary>
	public void SaveCompleted(Result result)
	{
		if (result.sucess)
			Debug.Log("MatchPlayer Saved!");
		else
			Debug.Log("Error trying to update match: " + result.errorMessage);
	}

	/// <summary>
	/// Zeroes the counters and the category arrays but keeps their lengths and the player id,
	/// Facebook id and name. Nothing is stored until Save runs.
	/// </summary>
	public void ResetData()
	{
		TotalSeconds = 0;
		TurnsCompleted = 0;
		CorrectQuestions = 0;
		MatchStatus = 0;
		questionsPerCategory = new int[questionsPerCategory.Length];
		correctQuestionsPerCategory = new int[correctQuestionsPerCategory.Length];
		percentCorrectQuestionsPerCategory = new int[percentCorrectQuestionsPerCategory.Length];
		InitParseQuestionsPerCategory();
	}
}
