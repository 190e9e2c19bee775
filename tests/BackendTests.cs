// The backend rules the match jobs rest on, through the game's Match and MatchPlayer on the Parse stand-in.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

public class BackendTests
{
	public BackendTests()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "tn-backend-" + Guid.NewGuid().ToString("N"));
	}

	static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

	static Match NewMatch(Match.MatchType type, params string[] ids)
	{
		Match m = new Match();
		m.Create(ids.Select(id => MatchPlayer.Create(id, "fb" + id, "Name " + id)).ToArray());
		m.Type = type;
		return m;
	}

	static void Save(Match m)
	{
		Match.Result result = default(Match.Result);
		Run(m.Save(r => result = r));
		Assert.True(result.sucess, result.errorMessage);
	}

	static string[] Find(string user, Match.TurnType turn, Match.StatusType status, bool notSeen = false,
		Match.MatchType type = Match.MatchType.Any, bool sort = false)
	{
		Match[] found = null;
		Run(new Match().Find(user, null, turn, status, r => found = r, notSeen, type, sort));
		return found.Select(m => m.CreatorId + "-" + m.Type).ToArray();
	}

	[Fact]
	public void FindFiltersByTurnStatusTypeAndUnseenResult()
	{
		Match mine = NewMatch(Match.MatchType.Quick, "ana", "bia");
		Save(mine);
		Match theirs = NewMatch(Match.MatchType.Challenge, "bia", "ana");
		Save(theirs);
		Match won = NewMatch(Match.MatchType.Quick, "caio", "ana");
		won.FinishMatch("ana");
		Save(won);
		Match expired = NewMatch(Match.MatchType.Challenge, "dani", "ana", "caio");
		expired.Status = Match.StatusType.Expired;
		expired.FinishedDate = DateTime.UtcNow.AddDays(-1);
		Save(expired);

		Assert.Equal(new[] { "ana-Quick" }, Find("ana", Match.TurnType.Player, Match.StatusType.Started));
		Assert.Equal(new[] { "bia-Challenge" }, Find("ana", Match.TurnType.Others, Match.StatusType.Started));
		Assert.Equal(new[] { "bia-Challenge", "dani-Challenge" }, Find("ana", Match.TurnType.Any, Match.StatusType.Any, type: Match.MatchType.Challenge));
		Assert.Equal(new[] { "caio-Quick", "dani-Challenge" }, Find("ana", Match.TurnType.Any, Match.StatusType.Finished, sort: true));
		Assert.Equal(new[] { "caio-Quick", "dani-Challenge" }, Find("caio", Match.TurnType.Any, Match.StatusType.Any));

		// the turn passes to the other player: the match changes lists
		theirs.FinishPlayerTurn(theirs.MatchPlayers[0]);
		Save(theirs);
		Assert.Equal(new[] { "ana-Quick", "bia-Challenge" }, Find("ana", Match.TurnType.Player, Match.StatusType.Started));

		// a finished match seen by ana leaves her unseen list only
		Match found = null;
		Run(new Match().Find("ana", won.MatchId, Match.TurnType.Any, Match.StatusType.Any, r => found = r.Single()));
		found.MarkAsSawFinalResult("ana");
		found.MarkAsSawFinalResult("ana");
		Save(found);
		Assert.Equal(new[] { "dani-Challenge" }, Find("ana", Match.TurnType.Any, Match.StatusType.Finished, notSeen: true));
		Assert.Equal(new[] { "caio-Quick", "dani-Challenge" }, Find("caio", Match.TurnType.Any, Match.StatusType.Finished, notSeen: true));
		Run(new Match().Find("ana", won.MatchId, Match.TurnType.Any, Match.StatusType.Any, r => found = r.Single()));
		Assert.Equal(new[] { "ana" }, found.PlayersIdSawResult);
	}
}
