// A quick game against a random player, going on with a match, answering, spinning again and the match result, played
// through the scenes as play/ builds them (Game: StartTests.cs).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuickGameTests
{
	const string Ana = "ana@example.com", Bob = "bob@example.com";

	// a new start of the game on the same data; the player logs in by e-mail
	static string LogIn(string email)
	{
		if (!Game.Restart().Contains("Init.ShowLoginEmailGUI")) // the saved login logged the last player in: signs out
		{
			if (Game.Do("wait 1").Contains("== popup")) Game.Do("click GUIPopupManager.CancelAction");
			Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToOptions", "click OptionsScript.SignOut", "click GUIPopupManager.Action");
		}
		return ChallengeTests.LogIn(email);
	}

	// ana and bob stored; ana starts a quick game against a random player (bob) and the roulette draws the category
	static string StartQuickGame()
	{
		Game.Fresh();
		Game.StoredUser(Bob, 300);
		Game.StoredUser(Ana, 300);
		LogIn(Ana);
		return Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.FastGame", "click SelectOpponentScript.RandomOpponent",
			"click RouletteScript.RollRoulette", "wait 6");
	}

	// from the category to its question (the power-up tip, when it shows, closed)
	static string Play()
	{
		if (Game.Do("click CategoryScript.GoToInGame").Contains("Popup_PowerUp")) Game.Do("click PopupPowerupScript.CloseGUI");
		return Game.Do("show");
	}

	static string Line(string field)
	{
		return Game.Screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(field + ": ")).Substring(field.Length + 2);
	}

	// the right option (1..4) of the question on the screen, from the question bank
	static int Right()
	{
		string text = Line("m_questionLabel");
		for (int c = 0; c < 6; c++)
			for (int i = 0; i < QuestionsManager.instance.numberOfQuestion(c); i++)
			{
				Question q = QuestionsManager.instance.GetQuestion(c, i);
				if (q.QuestionText.Replace('«', '"') == text) return q.CorrectOption;
			}
		throw new Exception("not in the bank: " + text);
	}

	static string Answer(bool right)
	{
		int r = Right();
		return Game.Do("click AnswerButton#" + (right ? r : r % 4 + 1) + ".VerifyAnswerButton");
	}

	static Color Mark(int option)
	{
		return UnityEngine.Object.FindObjectOfType<InGameScript>().m_optionButtons[option - 1].GetComponent<UIButton>().defaultColor;
	}

	static string Section(int type) { return "m_sessionTitle: " + Localization.Get("SESSION_TITLE_" + type); }

	// a whole turn of the player whose turn it is: the match from the menu, the roulette, the question runs out of time
	static string TimedOutTurn(string email)
	{
		LogIn(email);
		Game.Do("click MatchDataScript.SelectGame", "click RouletteScript.RollRoulette", "wait 6");
		Play();
		Assert.Contains(Localization.Get("INGAME_TIME_OUT"), Game.Do("wait 41"));
		return Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps");
	}

	[Fact]
	public void AQuickGameIsSavedAndListedForBothPlayersAndNobodyToPlayWithEndsOnTheTimeOut()
	{
		Game.Fresh();
		Game.StoredUser(Ana, 300);
		LogIn(Ana);
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.FastGame", "click SelectOpponentScript.RandomOpponent");
		Assert.Contains(Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), Game.Do("wait 31"));
		Assert.Contains("== popup Aguarde", Game.Do("click GUIPopupManager.Action")); // the time-out's retry asks again
		Assert.Contains(Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), Game.Do("wait 31"));
		Assert.DoesNotContain("3 Roulette", Game.Do("click GUIPopupManager.CancelAction"));

		Game.StoredUser(Bob, 300);
		LogIn(Ana);
		int lives = GameConstants.life;
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.FastGame");
		Assert.Contains("PerfilsName[0]: bob", Game.Do("click SelectOpponentScript.RandomOpponent"));
		GameConstants.m_percentPerCategory = new[] { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };
		Assert.Contains("2 Category", Game.Do("click RouletteScript.RollRoulette", "wait 6"));
		Assert.Equal(0.6f, GameConstants.m_percentPerCategory.Sum(), 4); // a share smaller than a roll's cut goes to the others as it was
		Assert.Contains("1 InGame", Play());
		Assert.Equal(lives - 1, GameConstants.life);
		Assert.Contains(Localization.Get("INGAME_WRONG"), Answer(false));
		string menu = Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps");
		Assert.Contains(Section(2), menu);
		Assert.Contains("m_nameLabel: bob", menu);
		Match match = Game.Matches("bob").Single();
		Assert.Equal("bob", match.TurnPlayerId);
		Assert.Equal(Match.MatchType.Quick, match.Type);

		menu = LogIn(Bob);
		Assert.Contains(Section(0), menu);
		Assert.Contains("m_nameLabel: ana", menu);
	}

	[Fact]
	public void GoingOnWithAMatchOpensTheRouletteOnYourTurnAndTheWaitScreenOnTheirs()
	{
		StartQuickGame();
		Play();
		Answer(false);
		Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps", "wait 1");
		Assert.Contains("12 About", Game.Do("click MatchDataScript.SelectGame"));

		LogIn(Bob);
		int lives = GameConstants.life;
		string roulette = Game.Do("click MatchDataScript.SelectGame");
		Assert.Contains("3 Roulette", roulette);
		Assert.Contains("PerfilsName[0]: ana", roulette);
		Game.Do("click RouletteScript.RollRoulette", "wait 6");
		Assert.Contains("m_counterLabel: 1", Play());
		Assert.Equal(lives, GameConstants.life); // going on costs no life
		Assert.Equal("bob", GameConstants.currentMatch.TurnPlayerId);
	}

	[Fact]
	public void ARightAnswerGoesBackToTheRouletteAndTimeRunningOutEndsTheTurnAsWrong()
	{
		StartQuickGame();
		Play();
		Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps");
		Assert.Contains("m_counterLabel: 1", Game.Screen); // no tap goes on before the answer
		string category = Line("m_categoryLabel");
		int right = Right();
		Assert.Contains(Localization.Get("INGAME_CORRECT"), Answer(true));
		Assert.Equal(UnityEngine.Object.FindObjectOfType<AnswerButton>().m_buttonColors[1], Mark(right));
		Assert.DoesNotContain(Localization.Get("INGAME_CORRECT"), Game.Do("click InGameScript.VerifyTaps"));
		string roulette = Game.Do("click InGameScript.VerifyTaps");
		Assert.Contains("3 Roulette", roulette);
		Assert.DoesNotContain(". " + category, roulette);

		Game.Do("click RouletteScript.RollRoulette", "wait 6");
		Play();
		Assert.Contains("m_counterLabel: 2", Game.Screen);
		Assert.Contains("m_headerCounterLabel: 1" + Localization.Get("INGAME_COUNTER") + "6", Game.Screen);
		right = Right();
		Assert.Contains(Localization.Get("INGAME_TIME_OUT"), Game.Do("wait 41"));
		Assert.DoesNotContain(Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), Game.Screen);
		Assert.Equal(UnityEngine.Object.FindObjectOfType<AnswerButton>().m_buttonColors[3], Mark(right));
		Assert.Contains("AnswerButton#" + right + ".VerifyAnswerButton(off)", Game.Screen); // too late: the answers are off
		Assert.Contains(Section(2), Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps"));
		MatchPlayer ana = GameConstants.currentMatch.MatchPlayers[0];
		Assert.Equal(1, ana.CorrectQuestions);
		Assert.Equal(2, ana.QuestionsPerCategory.Sum());
	}

	[Fact]
	public void SpinningAgainCostsASpinAndLeavesOutWonCategoriesWithoutSpinsThePopupOpens()
	{
		StartQuickGame();
		string won = Line("m_nameLabel");
		Play();
		Answer(true);
		Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps", "click RouletteScript.RollRoulette", "wait 6");
		Profile.instance.AddGiro(Profile.START_GIROS);
		int spins = GameConstants.giros;
		string roulette = Game.Do("click CategoryScript.GoToRoulette");
		Assert.Contains("3 Roulette", roulette);
		Assert.DoesNotContain(". " + won, roulette);
		Assert.Equal(spins - 1, GameConstants.giros);
		Assert.Contains("2 Category", Game.Do("wait 6")); // it spins by itself

		while (Profile.instance.ChargeGiro(1, false)) { }
		string popup = Game.Do("click CategoryScript.GoToRoulette");
		Assert.Contains("22 Popup_NoCoin", popup);
		Assert.Contains(Localization.Get("POPUP_NO_SPIN_TITLE"), popup);
		Assert.DoesNotContain("3 Roulette", popup);
	}

	[Fact]
	public void TheLastTurnEndsOnTheResultWithCoinsStatisticsAndPlayAgain()
	{
		StartQuickGame();
		Play();
		Answer(true);
		Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps", "click RouletteScript.RollRoulette", "wait 6");
		Play();
		Game.Do("wait 41", "click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps");
		for (int turn = 1; turn < 2 * Match.MATCH_TURNS - 1; turn++)
			Assert.Contains(Section(2), TimedOutTurn(turn % 2 == 1 ? Bob : Ana));

		string result = TimedOutTurn(Bob);
		Assert.Contains("4 Result", result);
		Assert.Contains(Localization.Get("RESULT_MESSAGE_LOSE"), result);
		Assert.Contains("ResultDataScript#1 m_name: ana", result);
		Assert.Contains("m_awardValue: " + GameConstants.loseAward, result);
		Assert.Equal(300 + GameConstants.loseAward, GameConstants.coins);
		Assert.Equal(1, GameConstants.mainUser.TotalMatchesDefeat);

		Assert.DoesNotContain("ResultScript.Share", result); // sharing is the winner's
		GameConstants.life = 0;
		GameConstants.lifeTimer = ServerDateTime.instance.UtcNow;
		Assert.Contains("23 Popup_NoLife", Game.Do("click ResultScript.PlayAgain"));
		Game.Do("click PopupNoLifeScript.CloseGUI");
		GameConstants.lifeTimer = ServerDateTime.instance.UtcNow.AddMinutes(-65);
		Assert.DoesNotContain("23 Popup_NoLife", Game.Do("click ResultScript.PlayAgain", "wait 1")); // over an hour: a life is back
		Assert.Equal(1, GameConstants.life);
		GameConstants.life = GameConstants.maxLife;
		string again = Game.Do("click ResultScript.PlayAgain");
		Assert.Contains("3 Roulette", again);
		Assert.Contains("PerfilsName[0]: ana", again);
		Assert.Null(GameConstants.currentMatch);

		string menu = LogIn(Ana);
		Assert.Contains(Section(3), menu);
		Assert.Equal(1, GameConstants.mainUser.TotalMatchesVictory);
		Assert.Contains("17 AboutFinished", Game.Do("click MatchDataScript.SelectGame"));
	}
}
