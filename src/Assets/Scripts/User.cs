using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;

// A player as the Parse user (username, e-mail and the fields below); coroutines report through Result.
public class User
{
	public struct Result
	{
		public bool sucess;
		public string errorMessage;
	}

	public static string FIELD_NAME = "name";
	public static string FIELD_LANGUAGE = "language";
	public static string FIELD_LEVEL = "level";
	public static string FIELD_TOTAL_MATCHES_VICTORY = "totalMatchesVictory";
	public static string FIELD_TOTAL_MATCHES_DEFEAT = "totalMatchesDefeat";
	public static string FIELD_TOTAL_MATCHES_SURRENDER = "totalMatchesSurrender";
	public static string FIELD_LEARN_LICENSE_DATE = "learnLicenseDate";
	public static string FIELD_LEARN_FIRST_ACCESS = "learnGameFirstAccess";
	public static string FIELD_SIMULATION_FIRST_ACCESS = "simulationFirstAccess";
	public static string FIELD_SIMULATION_SUCCESS = "simulationSuccess";
	public static string FIELD_COINS = "coins";
	public static string FIELD_GIROS = "giros";
	public static string FIELD_LIFE = "life";
	public static string FIELD_LIFE_TIMER = "lifeTimer";
	public const int CATEGORIES = 6;

	public ParseUser parseUser;
	Result result;

	public string Username { get { return parseUser.Username; } }
	public string Name { get { return NameOf(parseUser); } }
	public string Email { get { return parseUser.Email ?? string.Empty; } }
	public string Language { set { parseUser[FIELD_LANGUAGE] = value; } }
	public int Level { get { return GetValue(FIELD_LEVEL, 1); } }
	public int TotalMatchesVictory { get { return GetValue(FIELD_TOTAL_MATCHES_VICTORY, 0); } }
	public int TotalMatchesDefeat { get { return GetValue(FIELD_TOTAL_MATCHES_DEFEAT, 0); } }
	public int TotalMatcheSurrender { get { return GetValue(FIELD_TOTAL_MATCHES_SURRENDER, 0); } }
	// set by nothing in the game: the learn licence comes only from the store (refused) or a promo code (refused)
	public DateTime LearnLicenseDate { get { return GetValue(FIELD_LEARN_LICENSE_DATE, GameConstants.emptyDate); } }

	public DateTime LearnGameFirstAccess
	{
		get { return GetValue(FIELD_LEARN_FIRST_ACCESS, GameConstants.emptyDate); }
		set { parseUser[FIELD_LEARN_FIRST_ACCESS] = value; }
	}

	public DateTime SimulationFirstAccess
	{
		get { return GetValue(FIELD_SIMULATION_FIRST_ACCESS, GameConstants.emptyDate); }
		set { parseUser[FIELD_SIMULATION_FIRST_ACCESS] = value; }
	}

	// exam passed: [0] real mode, [1] paused mode
	public bool[] SimulationSuccess
	{
		get { return GetArray<bool>(FIELD_SIMULATION_SUCCESS, 2); }
		set { parseUser[FIELD_SIMULATION_SUCCESS] = value; }
	}

	// [0] quick games, [1] challenges
	public int[] VictoriesPerGame
	{
		get { return GetArray<int>(MatchPlayer.FIELD_VICTORIES_PER_GAME, 2); }
		set { parseUser[MatchPlayer.FIELD_VICTORIES_PER_GAME] = value; }
	}

	public int[] VictoriesSuccessive
	{
		get { return GetArray<int>(MatchPlayer.FIELD_VICTORIES_SUCCESSIVE, 2); }
		set { parseUser[MatchPlayer.FIELD_VICTORIES_SUCCESSIVE] = value; }
	}

	public T GetValue<T>(string key, T defaultValue)
	{
		return parseUser != null && parseUser.ContainsKey(key) ? parseUser.Get<T>(key) : defaultValue;
	}

	T[] GetArray<T>(string key, int length)
	{
		IList<T> stored = GetValue<IList<T>>(key, new T[0]);
		T[] array = new T[Math.Max(length, stored.Count)];
		stored.CopyTo(array, 0);
		return array;
	}

	static string NameOf(ParseUser user)
	{
		return user.ContainsKey(FIELD_NAME) ? user.Get<string>(FIELD_NAME) : user.Username;
	}

	// facebook: a Facebook user, who signs in without a password
	public void Create(string username, string password, string email, string name, bool facebook)
	{
		parseUser = new ParseUser();
		parseUser.Username = username;
		if (!facebook)
			parseUser.Password = password;
		parseUser.Email = email;
		parseUser[FIELD_NAME] = name;
		parseUser[FIELD_LEVEL] = 1;
	}

	// The user of this device's Parse session.
	public void Load()
	{
		parseUser = ParseUser.CurrentUser;
	}

	public IEnumerator SignUp(Action<Result> callback)
	{
		Task task = parseUser.SignUpAsync();
		while (!task.IsCompleted)
			yield return null;
		Finish(task, callback);
	}

	public IEnumerator Login(string username, string password, Action<Result> callback)
	{
		return AwaitLogIn(ParseUser.LogInAsync(username, password), callback);
	}

	// Logs in again with the token of a session (kept on the device instead of the password).
	public IEnumerator Become(string sessionToken, Action<Result> callback)
	{
		return AwaitLogIn(ParseUser.BecomeAsync(sessionToken), callback);
	}

	IEnumerator AwaitLogIn(Task<ParseUser> task, Action<Result> callback)
	{
		while (!task.IsCompleted)
			yield return null;
		if (task.Exception == null && !task.IsCanceled)
			parseUser = task.Result;
		Finish(task, callback);
	}

	public IEnumerator Save(Action<Result> callback = null)
	{
		Task task = parseUser.SaveAsync();
		while (!task.IsCompleted)
			yield return null;
		Finish(task, callback);
	}

	void Finish(Task task, Action<Result> callback)
	{
		result.sucess = task.Exception == null && !task.IsCanceled;
		result.errorMessage = task.Exception != null ? task.Exception.GetBaseException().Message : string.Empty;
		if (callback != null)
			callback(result);
	}

	static IEnumerator FindUser(string username, Action<ParseUser> found)
	{
		Task<IEnumerable<ParseUser>> task = ParseUser.Query.WhereEqualTo("username", username).FindAsync();
		while (!task.IsCompleted)
			yield return null;
		found(task.Exception == null && !task.IsCanceled ? task.Result.FirstOrDefault() : null);
	}

	// Another player, picked at random, as a MatchPlayer (no answer when there is none).
	public IEnumerator GetRandomMatchPlayer(Action<MatchPlayer> callback, string excludeUserId)
	{
		Task<IEnumerable<ParseUser>> task = ParseUser.Query.WhereNotEqualTo("username", excludeUserId).FindAsync();
		while (!task.IsCompleted)
			yield return null;
		List<ParseUser> users = task.Exception == null && !task.IsCanceled
			? task.Result.ToList() : new List<ParseUser>();
		MatchPlayer player = null;
		if (users.Count > 0)
		{
			ParseUser u = users[UnityEngine.Random.Range(0, users.Count)];
			player = MatchPlayer.Create(u.Username, u.Username, NameOf(u));
		}
		// nobody else to play with: no answer, the caller's server time-out offers to try again
		if (callback != null && player != null)
			callback(player);
	}

	// A finished match: a victory more for the winner, a defeat more for each loser (the main user's copy follows).
	public IEnumerator UpdateUsersStatistics(Action<bool> callback, string winnerId, List<string> loserIds)
	{
		bool ok = true;
		List<string> ids = new List<string>(loserIds);
		if (!string.IsNullOrEmpty(winnerId))
			ids.Insert(0, winnerId);
		foreach (string id in ids)
		{
			ParseUser user = null;
			yield return FindUser(id, u => user = u);
			if (user == null)
			{
				ok = false;
				continue;
			}
			string field = id == winnerId ? FIELD_TOTAL_MATCHES_VICTORY : FIELD_TOTAL_MATCHES_DEFEAT;
			int total = (user.ContainsKey(field) ? user.Get<int>(field) : 0) + 1;
			user[field] = total;
			User main = GameConstants.mainUser;
			if (main != null && main.parseUser != null && main.Username == id)
				main.parseUser[field] = total;
			Task save = user.SaveAsync();
			while (!save.IsCompleted)
				yield return null;
			ok &= save.Exception == null;
		}
		if (callback != null)
			callback(ok);
	}

	// This user's totals as other players' results left them on the server.
	public IEnumerator UpdateUserStatisticsData(Action callback)
	{
		yield return null; // the server answers in a later frame (the caller shows its waiting popup meanwhile)
		ParseUser stored = null;
		yield return FindUser(Username, u => stored = u);
		if (stored != null)
			foreach (string field in new[] { FIELD_TOTAL_MATCHES_VICTORY, FIELD_TOTAL_MATCHES_DEFEAT, FIELD_TOTAL_MATCHES_SURRENDER })
				if (stored.ContainsKey(field))
					parseUser[field] = stored.Get<int>(field);
		if (callback != null)
			callback();
	}

	// Questions answered and right answers of a category.
	public void UpdateCategoryPerformance(int category, int totalAnswersIncrement, int totalCorrectIncrement)
	{
		int[] questions = GetArray<int>(MatchPlayer.FIELD_QUESTIONS_PER_CATEGORY, CATEGORIES);
		int[] correct = GetArray<int>(MatchPlayer.FIELD_CORRECT_QUESTIONS_PER_CATEGORY, CATEGORIES);
		questions[category] += totalAnswersIncrement;
		correct[category] += totalCorrectIncrement;
		parseUser[MatchPlayer.FIELD_QUESTIONS_PER_CATEGORY] = questions;
		parseUser[MatchPlayer.FIELD_CORRECT_QUESTIONS_PER_CATEGORY] = correct;
	}

	public int GetTotalCorrect()
	{
		return GetArray<int>(MatchPlayer.FIELD_CORRECT_QUESTIONS_PER_CATEGORY, CATEGORIES).Sum();
	}

	public int GetCategoryTotalCorrect(int category)
	{
		return At(MatchPlayer.FIELD_CORRECT_QUESTIONS_PER_CATEGORY, category);
	}

	public float GetCategoryPercentCorrect(int category)
	{
		int questions = At(MatchPlayer.FIELD_QUESTIONS_PER_CATEGORY, category);
		return questions > 0 ? 100 * At(MatchPlayer.FIELD_CORRECT_QUESTIONS_PER_CATEGORY, category) / questions : 0;
	}

	int At(string key, int index)
	{
		int[] values = GetArray<int>(key, CATEGORIES);
		return index >= 0 && index < values.Length ? values[index] : 0;
	}
}
