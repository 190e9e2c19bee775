using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

// A player's score of the week (right answers of the games played this week), kept on Parse.
public class ScoresWeekly
{
	public static string PARSE_CLASS = "ScoresWeekly";
	public static string FIELD_USERNAME = "username";
	public static string FIELD_NAME = "name";
	public static string FIELD_SCORE = "score";
	public static string FIELD_WEEK = "week";

	public ParseObject parseObj;

	public struct Result { }

	public string Username { get { return parseObj.Get<string>(FIELD_USERNAME); } }
	public string Name { get { return parseObj.Get<string>(FIELD_NAME); } }
	public int Score { get { return parseObj.Get<int>(FIELD_SCORE); } }

	// The week a score belongs to: the date of its Monday (UTC)
	public static string CurrentWeek()
	{
		DateTime today = DateTime.UtcNow.Date;
		return today.AddDays(-(((int)today.DayOfWeek + 6) % 7)).ToString("yyyy-MM-dd");
	}

	public void Create(string username, string name)
	{
		parseObj = new ParseObject(PARSE_CLASS);
		parseObj[FIELD_USERNAME] = username;
		parseObj[FIELD_NAME] = name;
		parseObj[FIELD_SCORE] = 0;
		parseObj[FIELD_WEEK] = CurrentWeek();
	}

	public void UpdateScore(int score)
	{
		parseObj[FIELD_SCORE] = Score + score;
	}

	public IEnumerator Save(Action<Result> callback)
	{
		var saveTask = parseObj.SaveAsync();
		while (!saveTask.IsCompleted) yield return null;
		if (callback != null) callback(new Result());
	}

	// This week's row of a user (kept in this object), or null
	public IEnumerator Find(string username, Action<ScoresWeekly> callback)
	{
		var findTask = ParseObject.GetQuery(PARSE_CLASS).WhereEqualTo(FIELD_WEEK, CurrentWeek()).WhereEqualTo(FIELD_USERNAME, username).Limit(1).FindAsync();
		while (!findTask.IsCompleted) yield return null;
		ScoresWeekly found = null;
		if (findTask.Exception == null)
		{
			foreach (ParseObject obj in findTask.Result)
			{
				parseObj = obj;
				found = this;
			}
		}
		if (callback != null) callback(found);
	}

	// This week's best scores, highest first
	public static IEnumerator FindBest(int limit, Action<List<ScoresWeekly>> callback)
	{
		var findTask = ParseObject.GetQuery(PARSE_CLASS).WhereEqualTo(FIELD_WEEK, CurrentWeek()).OrderByDescending(FIELD_SCORE).Limit(limit).FindAsync();
		while (!findTask.IsCompleted) yield return null;
		List<ScoresWeekly> rows = new List<ScoresWeekly>();
		if (findTask.Exception == null)
		{
			foreach (ParseObject obj in findTask.Result)
				rows.Add(new ScoresWeekly() { parseObj = obj });
		}
		if (callback != null) callback(rows);
	}
}
