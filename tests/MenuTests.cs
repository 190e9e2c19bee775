// Main menu, options, back button and quit, debug overlay; played through the scenes (Game: StartTests.cs).
using System;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// A match of the signed-up player against "rival", stored in the backend.
	static void StoredMatch(bool myTurn, bool finished)
	{
		string me = GameConstants.mainUser.Username;
		Match match = new Match();
		match.Create(new[] { MatchPlayer.Create(me, me, me), MatchPlayer.Create("rival", "rival", "Rival") });
		match.TurnPlayerId = myTurn ? me : "rival";
		match.Type = Match.MatchType.Quick;
		if (finished)
		{
			match.Status = Match.StatusType.Finished;
			match.FinishedDate = DateTime.UtcNow;
			match.WinnerId = "rival";
		}
		Game.Run(match.Save(r => Assert.True(r.sucess)));
	}

	static string SignedUpWithMatches()
	{
		Game.Fresh();
		Game.Do("click Init.ShowLoginEmailGUI");
		Game.SignUp("ana@example.com");
		StoredMatch(true, false);
		StoredMatch(false, false);
		StoredMatch(false, false);
		StoredMatch(false, true);
		GameConstants.showNewFinishedGames = false;
		return Game.Restart();
	}

	static string Section(int type) { return "m_sessionTitle: " + Localization.Get("SESSION_TITLE_" + type); }

	[Fact]
	public void MainMenuListsMatchesBySectionAndRefillsALifeOnTime()
	{
		string menu = SignedUpWithMatches();
		Assert.Contains(Section(0), menu);
		Assert.Contains(Section(2), menu);
		Assert.Contains(Section(3), menu);
		Assert.DoesNotContain(Section(1), menu);
		var sections = UnityEngine.Object.FindObjectOfType<MainMenuScript>().m_numberOfDataPerSession;
		Assert.Equal(new[] { 1, 0, 2, 0, 1 }, sections);
		Assert.Contains("m_powerUpsLabels[0]: " + Profile.START_GIROS, menu);

		GameConstants.life = GameConstants.maxLife - 1;
		GameConstants.lifeTimer = ServerDateTime.instance.UtcNow.AddMinutes(-10);
		menu = Game.Do("wait 1");
		Assert.Contains("m_powerUpsLabels[2]: " + (GameConstants.maxLife - 1), menu);
		Assert.Contains("m_powerUpsLabels[3]: " + (GameConstants.lifeRefreshMinutes - 11).ToString("00") + ":", menu);
		GameConstants.lifeTimer = ServerDateTime.instance.UtcNow.AddMinutes(-GameConstants.lifeRefreshMinutes - 1);
		Assert.Contains("m_powerUpsLabels[2]: " + Localization.Get("MAINMENU_FULL_LIFE"), Game.Do("wait 1"));
		Assert.Equal(GameConstants.maxLife, GameConstants.mainUser.parseUser.Get<int>(User.FIELD_LIFE));
	}

	[Fact]
	public void OptionsKeepTheSwitchesChangeLanguageAndSignOutClearsLocalData()
	{
		Game.Fresh();
		Game.Do("click Init.ShowLoginEmailGUI");
		Game.SignUp("ana@example.com");
		Game.Do("click GUIPopupManager.CancelAction", "click MainMenuScript.GoToPerfil", "click PerfilScript.GoToOptions");
		bool sound = !AudioListener.pause, push = Parse.ParsePushNotification.instance.pushEnabled;
		Game.Do("toggle OptionsScript.m_allSlider[0]", "toggle OptionsScript.m_allSlider[1]");
		string english = Localization.Get("MAINMENU_FULL_LIFE");
		string menu = Game.Do("click OptionsScript.ChangeLanguage");
		Assert.Contains("m_powerUpsLabels[2]: " + Localization.Get("MAINMENU_FULL_LIFE"), menu);
		Assert.Equal("Portugues", Localization.language);
		Assert.NotEqual(english, Localization.Get("MAINMENU_FULL_LIFE"));

		Assert.Contains("== popup OkCancel", Game.Do("click OptionsScript.SignOut"));
		Assert.Contains("Init.ShowLoginEmailGUI", Game.Do("click GUIPopupManager.Action"));
		Assert.Null(GameConstants.mainUser);
		Assert.Null(Parse.ParseUser.CurrentUser);
		Assert.Equal("False", PlayerPrefs.GetString("isLogin"));
		Assert.Equal("", PlayerPrefs.GetString("sessionData"));

		Assert.Contains("Init.ShowLoginEmailGUI", Game.Restart());
		Assert.Equal(!sound, !AudioListener.pause);
		Assert.Equal(!push, Parse.ParsePushNotification.instance.pushEnabled);
	}

	[Fact]
	public void BackButtonGoesBackAnswersPopupsAndQuitAsksFirst()
	{
		Game.Fresh();
		Assert.Contains(Localization.Get("INIT_POPUP_TEXT"), Game.Do("key Escape"));
		Assert.DoesNotContain("== popup", Game.Do("key Escape"));
		Assert.DoesNotContain("== e-mail login", Game.Do("click Init.ShowLoginEmailGUI", "key Escape"));
		Game.Do("click Init.ShowLoginEmailGUI");
		Assert.Contains("== popup FacebookLogin", Game.SignUp("ana@example.com"));
		Assert.DoesNotContain("== popup", Game.Do("key Escape"));
		Assert.DoesNotContain("SendGiro", Game.Do("click SendGiroFriendsScript.CloseGiro"));
		Assert.Contains("== 9 Options", Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToOptions"));
		Assert.DoesNotContain("== 9 Options", Game.Do("key Escape"));
		Assert.DoesNotContain("== 24", Game.Do("click PerfilScript.GoToPromotionalCode", "click PopupPromotialCodeScript.CloseGUI"));
		Assert.DoesNotContain("== 13 Perfil", Game.Do("key Escape"));
		Assert.Contains("== 22 Popup_NoCoin", Game.Do("click MainMenuScript.GoToShop", "click ShopScript.BuySpin5")); // 3 spins for 1100 coins, with 300
		string shop = Game.Do("key Escape");
		Assert.True(shop.Contains("== 19 Shop") && !shop.Contains("== 22 Popup_NoCoin"), shop); // the popup closes, the shop stays
		Assert.DoesNotContain("== 19 Shop", Game.Do("key Escape"));
		Assert.Contains("== 0 MainMenu", Game.Do("click MainMenuScript.InitNewGame", "key Escape"));
		Assert.DoesNotContain("Select_Game_type", Game.Screen);

		Assert.Contains(Localization.Get("INIT_POPUP_TEXT"), Game.Do("key Escape"));
		Assert.False(Player.Ended);
		Game.Do("click GUIPopupManager.Action");
		Assert.True(Player.Ended);
	}

	[Fact]
	public void DebugOverlayShowsTheCurrentMatch()
	{
		SignedUpWithMatches();
		Assert.Equal(new[] { "Current Match" }, Game.Do("key F1").Contains("== debug overlay") ? UnityHost.GuiLabels.ToArray() : null);
		Game.Do("click GUIPopupManager.CancelAction", "click MatchDataScript#1.SelectGame"); // the newly finished match's popup closed
		Match match = GameConstants.currentMatch;
		Assert.Contains("Name Player 1: Rival", UnityHost.GuiLabels);
		Assert.Contains("Status: Started", UnityHost.GuiLabels);
		Assert.Contains("Init Date: " + match.InitDate, UnityHost.GuiLabels);
		Assert.Contains("Round Expire Date" + match.RoundExpireDate, UnityHost.GuiLabels);
		Assert.Empty(UnityHost.Errors);
		Assert.DoesNotContain("== debug overlay", Game.Do("key F1"));
	}
}
