// Issue 4: the rules of the game's core state (Profile, GameConstants' life refill, Utils' day checks, User's statistics).
using System;
using System.Collections;
using System.Collections.Generic;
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

	// tasks of the Parse stand-in complete at once: a coroutine runs through without frames
	static void Run(IEnumerator routine)
	{
		while (routine.MoveNext())
			if (routine.Current is IEnumerator)
				Run((IEnumerator)routine.Current);
	}

	static User SignedUp(string name)
	{
		User user = new User();
		user.Create(name, "secret1", name + "@mail.test", name, false);
		bool ok = false;
		Run(user.SignUp(r => ok = r.sucess));
		Assert.True(ok);
		GameConstants.mainUser = user;
		Profile.instance.ResetInventory();
		Run(user.Save());
		return user;
	}

	static User Stored(string name)
	{
		User user = new User();
		Run(user.Login(name, "secret1", r => Assert.True(r.sucess)));
		return user;
	}

	[Fact]
	public void ChargingMoreCoinsOrSpinsThanHeldChargesNothing()
	{
		FreshWorld();
		SignedUp("ana");
		Assert.False(Profile.instance.ChargeCoin(Profile.START_COINS + 1));
		Assert.False(Profile.instance.ChargeGiro(Profile.START_GIROS + 1, false));
		Assert.Equal(Profile.START_COINS, GameConstants.coins);
		Assert.Equal(Profile.START_GIROS, GameConstants.giros);

		Assert.True(Profile.instance.ChargeCoin(Profile.START_COINS));
		GameConstants.mainUser = Stored("ana");
		Profile.instance.LoadInventory();
		Assert.Equal(0, GameConstants.coins);
		Assert.Equal(Profile.START_GIROS, GameConstants.giros);
	}

	[Fact]
	public void LivesComeBackOneForEachRefillPeriodPassedUpToTheLimit()
	{
		FreshWorld();
		SignedUp("bia");
		DateTime now = DateTime.UtcNow, start = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)).AddMinutes(-(2 * GameConstants.lifeRefreshMinutes + 5));
		GameConstants.life = 1;
		GameConstants.lifeTimer = start;
		GameConstants.SaveLife();
		Profile.instance.SaveInventory(true);

		Profile.instance.LoadInventory();
		Assert.Equal(3, GameConstants.life);
		Assert.Equal(start.AddMinutes(2 * GameConstants.lifeRefreshMinutes), GameConstants.lifeTimer);
		Profile.instance.LoadInventory();
		Assert.Equal(3, GameConstants.life);

		GameConstants.lifeTimer = DateTime.UtcNow.AddDays(-1);
		GameConstants.SaveLife();
		Profile.instance.LoadInventory();
		Assert.Equal(GameConstants.maxLife, GameConstants.life);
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

	[Fact]
	public void AFinishedMatchCountsAVictoryForTheWinnerAndADefeatForTheLoser()
	{
		FreshWorld();
		SignedUp("loser");
		User winner = SignedUp("winner");
		bool ok = false;
		Run(new User().UpdateUsersStatistics(r => ok = r, "winner", new List<string> { "loser" }));
		Assert.True(ok);
		Assert.Equal(1, winner.TotalMatchesVictory);
		Run(winner.Save());

		User storedWinner = Stored("winner"), storedLoser = Stored("loser");
		Assert.Equal(1, storedWinner.TotalMatchesVictory);
		Assert.Equal(0, storedWinner.TotalMatchesDefeat);
		Assert.Equal(1, storedLoser.TotalMatchesDefeat);
		Assert.Equal(0, storedLoser.TotalMatchesVictory);
	}

	[Fact]
	public void ARandomOpponentIsNeverTheExcludedUser()
	{
		FreshWorld();
		User me = SignedUp("me");
		MatchPlayer found = null;
		Run(me.GetRandomMatchPlayer(p => found = p, "me"));
		Assert.Null(found);

		SignedUp("other");
		for (int i = 0; i < 10; i++)
		{
			Run(me.GetRandomMatchPlayer(p => found = p, "me"));
			Assert.Equal("other", found.PlayerId);
			Assert.Equal("other", found.PlayerName);
		}
	}
}
