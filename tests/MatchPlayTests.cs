// The rules of a match: Match.FinishPlayerTurn's last turn and its winner.
using System.IO;
using UnityEngine;
using Xunit;

public class MatchPlayTests
{
	static void FreshWorld()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "matchplay-" + Path.GetRandomFileName());
		UnityHost.Reset();
	}

	// players "p0", "p1"... with their right answers and seconds: (correct, seconds) pairs
	static Match NewMatch(int turns, params int[] correctAndSeconds)
	{
		MatchPlayer[] players = new MatchPlayer[correctAndSeconds.Length / 2];
		for (int i = 0; i < players.Length; i++)
		{
			players[i] = MatchPlayer.Create("p" + i, "fb" + i, "Player " + i);
			players[i].CorrectQuestions = correctAndSeconds[2 * i];
			players[i].TotalSeconds = correctAndSeconds[2 * i + 1];
		}
		Match match = new Match();
		match.Create(players, turns);
		return match;
	}

	static Match Played(Match match)
	{
		foreach (MatchPlayer player in match.MatchPlayers)
			match.FinishPlayerTurn(player);
		return match;
	}

	[Fact]
	public void TheLastTurnFinishesTheMatchTiesGoToTheFasterAndNobodyWinsWithoutScore()
	{
		FreshWorld();
		Match tie = Played(NewMatch(1, 3, 50, 3, 40, 2, 10));
		Assert.Equal(Match.StatusType.Finished, tie.Status);
		Assert.Equal("p1", tie.WinnerId);

		Match none = Played(NewMatch(1, 0, 5, 0, 9));
		Assert.Equal(Match.StatusType.Finished, none.Status);
		Assert.Null(none.WinnerId);
	}
}
