using System;
using UnityEngine;

public static class Utils
{
	// the day of the last check of each kind (yyyy-MM-dd, the player's day)
	public static string PP_LAST_CHECK_DAY_KEY = "PP_LastCheckDay";
	public static string PP_LAST_NEW_DAY_KEY = "PP_LastNewDay";

	static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }

	// true when the last check was today; a check on another day is saved as today's when asked
	public static bool CheckToday(bool save)
	{
		bool today = PlayerPrefs.GetString(PP_LAST_CHECK_DAY_KEY, string.Empty) == Today;
		if (save && !today)
			PlayerPrefs.SetString(PP_LAST_CHECK_DAY_KEY, Today);
		return today;
	}

	// true once a day: when a day after the last one has come (the daily resets)
	public static bool CheckForTomorrow(bool save)
	{
		bool newDay = string.CompareOrdinal(PlayerPrefs.GetString(PP_LAST_NEW_DAY_KEY, string.Empty), Today) < 0;
		if (save && newDay)
			PlayerPrefs.SetString(PP_LAST_NEW_DAY_KEY, Today);
		return newDay;
	}

	// coins (before GameConstants.REWARD_MULTIPLIER) for going up from oldLevel to newLevel: each new level's number
	public static int CalculateReward(int oldLevel, int newLevel)
	{
		int reward = 0;
		for (int level = oldLevel + 1; level <= newLevel; level++)
			reward += level;
		return reward;
	}
}
