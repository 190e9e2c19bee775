// Profile, player statistics and level, level-up and power-up tips; played through the scenes (Game: StartTests.cs).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	// A new player at the main menu (the day's send-spins screen answered).
	static void SignedUp()
	{
		Game.Fresh();
		Game.Do("click Init.ShowLoginEmailGUI");
		Game.SignUp("ana@example.com");
		Game.Do("click GUIPopupManager.CancelAction");
	}

	[Fact]
	public void ProfileOpensEachOfItsScreensAndGoesBack()
	{
		SignedUp();
		Assert.Contains("m_labelUpdatableByConstants[0]: " + GameConstants.mainUser.Name, Game.Do("click MainMenuScript.GoToPerfil"));
		string[,] screens = {
			{ "GoToOptions", "== 9 Options", "key Escape" },
			{ "GoToHelp", "== 14 Help", "key Escape" },
			{ "GoToShop", "== 19 Shop", "click ShopScript.CloseShop" },
			{ "ShowAbout", "== popup About", "key Escape" },
			{ "GoToPromotionalCode", "== 24 Popup_Promotial_Code", "click PopupPromotialCodeScript.CloseGUI" },
			{ "GoToSendGiros", "== 20 SendGiro", "click GUIPopupManager.CancelAction" },
			{ "GoToPerfilPlayer", "== 15 Perfil_Player", "key Escape" },
			{ "GoToAchievementGUI", "== 25 Achievement", "click GUIPopupManager.CancelAction" },
			{ "GoToRankingGUI", "== 26 Ranking", "key Escape" } };
		for (int i = 0; i < screens.GetLength(0); i++)
		{
			Assert.Contains(screens[i, 1], Game.Do("click PerfilScript." + screens[i, 0]));
			string back = Game.Do(screens[i, 2]);
			Assert.DoesNotContain(screens[i, 1], back);
			Assert.Contains("== 13 Perfil", back);
		}
		string menu = Game.Do("click PerfilScript.ClosePerfil");
		Assert.DoesNotContain("== 13 Perfil", menu);
		Assert.Contains("== 0 MainMenu", menu);
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void PlayerProfileShowsLevelProgressRightAnswersAndResults()
	{
		SignedUp();
		User me = GameConstants.mainUser;
		int[] questions = { 8, 3, 6, 5, 0, 0 }, right = { 4, 3, 3, 5, 0, 0 };
		for (int i = 0; i < 6; i++)
			me.UpdateCategoryPerformance(i, questions[i], right[i]);
		GameConstants.SaveLevel(2); // 15 right answers: level 2 (10), a quarter of the way to level 3 (30)
		Game.Run(me.Save());
		// two wins and a defeat, as the finished matches leave them on the server
		Game.Run(me.UpdateUsersStatistics(null, me.Username, new List<string>()));
		Game.Run(me.UpdateUsersStatistics(null, me.Username, new List<string>()));
		Game.Run(me.UpdateUsersStatistics(null, "rival", new List<string> { me.Username }));

		string s = Game.Do("click MainMenuScript.GoToPlayerPerfil");
		Assert.Contains("m_levelLabel: " + Localization.Get("PERFIL_PLAYER_LEVEL_TITLE") + 2, s);
		Assert.Contains("m_levelPercentLabel: 25% ", s);
		string[] percents = { "50%", "100%", "50%", "100%", "0%", "0%" };
		for (int i = 0; i < 6; i++)
		{
			Assert.Contains("m_correctCategory[" + i + "]: " + right[i] + "\n", s);
			Assert.Contains("m_percent[" + i + "]: " + percents[i] + "\n", s);
		}
		Assert.Contains("m_WinLoseAbandon[0]: 2\n", s);
		Assert.Contains("m_WinLoseAbandon[1]: 1\n", s);
		Assert.Contains("m_WinLoseAbandon[2]: 0\n", s);
		Assert.DoesNotContain("== popup", s); // the loading popup is gone once the statistics came
		Assert.Equal(Profile.START_COINS, GameConstants.coins); // no level-up: no reward
		Assert.DoesNotContain("== 15 Perfil_Player", Game.Do("click PerfilPlayerScript.ClosePerfilPlayer"));
	}

	// Right answers kept on the server (as a finished turn leaves them); the main menu checks the level when it loads.
	static string RightAnswers(int category, int count)
	{
		GameConstants.mainUser.UpdateCategoryPerformance(category, count, count);
		Game.Run(GameConstants.mainUser.Save());
		return Game.Restart();
	}

	[Fact]
	public void LevelUpGivesItsRewardAndEachPowerUpTipShowsOnce()
	{
		SignedUp();
		string s = RightAnswers(0, 10); // level 2
		Assert.Contains("== popup Levelup", s);
		Assert.Contains(string.Format(Localization.Get("PERFIL_LEVEUP_POPUP_MESSAGE"), 2), s);
		Assert.Contains(string.Format(Localization.Get("PERFIL_LEVEUP_POPUP_REWARDMESSAGE"), 2 * GameConstants.REWARD_MULTIPLIER), s);

		s = Game.Do("click GUIPopupManager.CancelAction");
		Assert.Contains("== 21 Popup_PowerUp", s);
		Assert.Contains(Localization.Get("POPUP_POWERUP_SKIP_QUESTION_DESCRIBE"), s);
		Assert.DoesNotContain("== 21 Popup_PowerUp", Game.Do("click PopupPowerupScript.CloseGUI"));
		Assert.Equal("False", PlayerPrefs.GetString(GameConstants.PP_SKIP_QUESTION_KEY));

		int coins = Profile.START_COINS + 2 * GameConstants.REWARD_MULTIPLIER;
		Assert.Equal(coins, GameConstants.coins);
		Assert.Equal(2, GameConstants.mainUser.Level);

		// level 3: its reward, and the skip tip is not shown again
		Assert.Contains(string.Format(Localization.Get("PERFIL_LEVEUP_POPUP_MESSAGE"), 3), RightAnswers(1, 20));
		s = Game.Do("click GUIPopupManager.CancelAction");
		Assert.DoesNotContain("== 21 Popup_PowerUp", s);
		Assert.Contains("m_powerUpsLabels[1]: " + (coins + 3 * GameConstants.REWARD_MULTIPLIER), s);
		Assert.Equal(3, GameConstants.mainUser.Level);
	}
}
