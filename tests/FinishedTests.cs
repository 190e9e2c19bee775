// The newly finished matches popup (NewFinishedGui / NewFinishedData): a revenge challenge from one of them,
// the others marked read one by one or all; read ones are not shown again.
using System.Text.RegularExpressions;
using Xunit;

public class FinishedTests
{
	static string Restart()
	{
		GameConstants.showNewFinishedGames = true; // a new start of the game
		return Game.Restart();
	}

	static int Rows(string screen) { return Regex.Matches(screen, @"NewFinishedData#\d m_twitterLabel").Count; }

	[Fact]
	public void NewFinishedMatchesGiveARevengeAndAreMarkedReadOneByOneOrAll()
	{
		Quiz.SignedUp("ana@example.com", "bob@example.com");
		string ana = GameConstants.mainUser.Username;
		for (int i = 1; i <= 3; i++) // three quick matches that Bob won
		{
			MatchPlayer me = MatchPlayer.Create(ana, ana, "Ana"), bob = MatchPlayer.Create("bob", "bob", "Bob");
			bob.IncrementCorrectQuestions(i);
			Match match = new Match();
			match.Create(new[] { me, bob }, 1);
			match.Type = Match.MatchType.Quick;
			match.FinishPlayerTurn(me);
			match.FinishPlayerTurn(bob);
			Game.Run(match.Save(null));
		}
		string popup = Restart();
		Assert.Equal(3, Rows(popup));
		Assert.Contains(string.Format(Localization.Get("POPUP_NEWFINISHED_LOSE"), 3, 0), popup);

		GameConstants.currentMatch = Game.Matches(ana)[0]; // as left by a match played to its result in this start
		string roulette = Game.Do("click NewFinishedData#3.Challenge");
		Assert.Contains("== 3 Roulette", roulette);
		Assert.Contains(": Bob\n", roulette);
		Assert.Contains("m_matchCounterLabel: " + Localization.Get("MATCH_DATA_ROUND").ToUpper() + " 1/", roulette); // a new match, not the finished one
		Assert.True(GameConstants.isRevengeMatch);
		Game.Do("click RouletteScript.RollRoulette", "wait 6", "click CategoryScript.GoToInGame");
		Assert.True(GameConstants.currentMatch.IsRevenge && !GameConstants.isRevengeMatch); // the quick revenge is stored as one and takes the flag up

		Assert.Equal(2, Rows(Restart()));
		Game.Do("toggle NewFinishedData#1.m_curToggle");
		Assert.Equal(1, Rows(Game.Do("click NewFinishedGui.MarkAsRead")));
		Assert.Contains("== popup NewFinishedMatchs", Game.Screen);
		Game.Do("toggle NewFinishedGui.m_toggleAll");
		Assert.DoesNotContain("== popup", Game.Do("click NewFinishedGui.MarkAsRead"));
		Assert.Equal(3, LinkedPlayerPrefs.GetString("PP_NewMatchsFinished").Count);
		Assert.DoesNotContain("== popup", Restart());
	}
}
