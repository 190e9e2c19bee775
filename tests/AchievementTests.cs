// Achievements (reached in a game posted once, popup with coins and share, the list with progress) and the week's
// ranking, played through the scenes.
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class AchievementTests
{
	// A quick turn against a random player: the given number of categories won, then a wrong answer ends it.
	static string QuickTurn(int rightAnswers)
	{
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.FastGame", "click SelectOpponentScript.RandomOpponent");
		for (int i = 0; i <= rightAnswers; i++)
		{
			Game.Do("click RouletteScript.RollRoulette", "wait 6", "click CategoryScript.GoToInGame");
			if (Game.Screen.Contains("== 21 Popup_PowerUp")) Game.Do("click PopupPowerupScript.CloseGUI");
			Quiz.Answer(i < rightAnswers);
		}
		return Game.Do("wait 2");
	}

	[Fact]
	public void AchievementsReachedInAGameArePostedOnceWithTheirCoinsAndListedWithProgress()
	{
		Game.Fresh();
		Game.StoredUser("bob@example.com", 0);
		Game.Do("click Init.Initialize"); // Facebook: achievements are posted there
		string reward = "Message[4]: +" + 10 * GameConstants.achievementAward;

		string menu = QuickTurn(5); // "Good Fight" and "Getting the Hang of It": 5 right (in a row) in quick games
		Assert.Contains(reward, menu);
		Assert.Contains(reward, Game.Do("click GUIPopupManager.CancelAction"));
		Assert.Contains("m_powerUpsLabels[1]: " + (Profile.START_COINS + 200), Game.Screen);
		Assert.Contains("Message[6]: " + Localization.Get("SHARE_WIN_RESPONSE_SUCESSES"), Game.Do("click GUIPopupManager.Action"));
		Game.Do("click GUIPopupManager.CancelAction");

		string list = Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToAchievementGUI", "wait 6");
		Assert.Equal(2, Regex.Matches(list, "m_percent: 100%").Count);
		Assert.Matches("m_name: Confident\n.*\n.*m_percent: 50%", list); // 10 right in a row in quick games

		string next = Game.Restart();
		Assert.DoesNotContain("== popup Achievement", Game.Do("wait 2"));
		Assert.Contains("m_powerUpsLabels[1]: " + (Profile.START_COINS + 200), next);
		Assert.Equal(2, Regex.Matches(File.ReadAllText(Path.Combine(StubData.Folder, "Facebook.json")), "Achievements/").Count);
	}

	[Fact]
	public void RankingOrdersThisWeeksScoresOfThePlayers()
	{
		Quiz.SignedUp("ana@example.com", "bob@example.com");
		ScoresWeekly bob = new ScoresWeekly(), old = new ScoresWeekly();
		bob.Create("bob", "Bob");
		bob.UpdateScore(1);
		Game.Run(bob.Save(null));
		old.Create("caio", "Caio");
		old.UpdateScore(50);
		old.parseObj[ScoresWeekly.FIELD_WEEK] = "2000-01-03";
		Game.Run(old.Save(null));

		QuickTurn(2);
		string ranking = Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToRankingGUI");
		Assert.Contains("Row 00: > 1. " + GameConstants.mainUser.Name + "  2\n", ranking);
		Assert.Contains("Row 01: 2. Bob  1\n", ranking);
		Assert.DoesNotContain("Caio", ranking);
	}
}
