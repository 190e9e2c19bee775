// Issue 7: the rules of a match (Match.FinishPlayerTurn: the turn passing, the winner) and a power-up refused for want of coins.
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
	public void TheTurnPassesFromPlayerToPlayerAndAFullRoundCountsOneTurn()
	{
		FreshWorld();
		Match match = NewMatch(Match.MATCH_TURNS, 0, 0, 0, 0);
		Assert.Equal("p0", match.TurnPlayerId);
		match.FinishPlayerTurn(match.MatchPlayers[0]);
		Assert.Equal("p1", match.TurnPlayerId);
		Assert.Equal(0, match.TurnsCompleted);
		match.FinishPlayerTurn(match.MatchPlayers[1]);
		Assert.Equal("p0", match.TurnPlayerId);
		Assert.Equal(1, match.TurnsCompleted);
		Assert.Equal(Match.StatusType.Started, match.Status);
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

	[Fact]
	public void APowerUpWithoutEnoughCoinsOpensTheNoCoinPopupAndChargesNothing()
	{
		FreshWorld();
		GameObject popup = UnityHost.NewPrefab("Popup_NoCoin");
		popup.AddComponent<UIPanel>();
		PopupNoCoinScript noCoin = popup.AddComponent<PopupNoCoinScript>();
		noCoin.m_labelUpdatableByConstants = new UILabel[2];
		noCoin.m_containerList = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			noCoin.m_containerList[i] = new GameObject("container" + i);
			noCoin.m_containerList[i].transform.parent = popup.transform;
			if (i < 2)
				noCoin.m_labelUpdatableByConstants[i] = noCoin.m_containerList[i].AddComponent<UILabel>();
		}
		popup.AddComponent<GUIHelper>().m_scriptReference = noCoin;

		GUIManager guiManager = new GameObject("GUIManager").AddComponent<GUIManager>();
		guiManager.m_initGUI = GUIManager.GUIType.None;
		guiManager.m_prefabList = new GameObject[27];
		guiManager.m_prefabList[22] = popup;
		UnityHost.RunFrames(1);

		MatchManager manager = new GameObject("InGame").AddComponent<MatchManager>();
		manager.m_guiReference = manager.gameObject.AddComponent<InGameScript>();
		manager.m_guiReference.CurGUIManager = guiManager;
		GameConstants.overtimeEnabled = true;
		while (Profile.instance.ChargeCoin(1, false)) { }
		Profile.instance.AddCoin(29, false);

		manager.OvertimePowerUp();

		Assert.True(guiManager.GetGUI(22).gameObject.activeSelf);
		Assert.Equal(PopupNoCoinType.BUTTON_COIN, ((PopupNoCoinScript)guiManager.GetGUIHelper(22).m_scriptReference).type);
		Assert.True(Profile.instance.ChargeCoin(29, false));
		Assert.False(Profile.instance.ChargeCoin(1, false));
	}
}
