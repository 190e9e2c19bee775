// The rules of the game's core state: Utils' day checks.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests
{
	static void FreshWorld()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "core-" + Path.GetRandomFileName());
		UnityHost.Reset();
		GameConstants.mainUser = null;
	}

	[Fact]
	public void TheDayChecksTellTodayFromANewDay()
	{
		FreshWorld();
		Assert.False(Utils.CheckToday(false));
		Assert.False(Utils.CheckToday(true));
		Assert.True(Utils.CheckToday(true));

		Assert.True(Utils.CheckForTomorrow(false));
		Assert.True(Utils.CheckForTomorrow(true));
		Assert.False(Utils.CheckForTomorrow(true));

		string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
		PlayerPrefs.SetString(Utils.PP_LAST_CHECK_DAY_KEY, yesterday);
		PlayerPrefs.SetString(Utils.PP_LAST_NEW_DAY_KEY, yesterday);
		Assert.False(Utils.CheckToday(true));
		Assert.True(Utils.CheckForTomorrow(true));
		Assert.False(Utils.CheckForTomorrow(true));
	}
}
