// Challenge against a random player, power-ups and learn mode, played through the scenes as play/ builds them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
	// logs in by e-mail; the Facebook login popup, when it shows, answered "not now"
	public static string LogIn(string email)
	{
		string s = Game.Do("click Init.ShowLoginEmailGUI", "click EmailLoginScript.ShowEmailSignup", "type EmailLoginScript.m_emailSignupLabel " + email,
			"type EmailLoginScript.m_passwordSignupLabel secret1", "click EmailLoginScript.Login");
		return s.Contains("== popup") ? Game.Do("click GUIPopupManager.CancelAction") : s;
	}

	// bob waits in the backend; ana (with her coins) logs in and starts a challenge against a random player
	static string StartChallenge(int coins)
	{
		Game.Fresh();
		Game.StoredUser("bob@example.com", 300);
		Game.StoredUser("ana@example.com", coins);
		LogIn("ana@example.com");
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.ChallengeGame", "click SelectOpponentScript.RandomOpponent");
		return Game.Do("click ChallengeRandomGUI.ChallengeWithRandomPlayer");
	}

	static string Label(string screen, string field)
	{
		return screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(field + ": ")).Substring(field.Length + 2);
	}

	// the right option (1..) of the question on the screen, from the question bank
	static int RightOption(string screen)
	{
		string text = Label(screen, "m_questionLabel");
		for (int c = 0; c < 6; c++)
			for (int i = 0; i < QuestionsManager.instance.numberOfQuestion(c); i++)
				if (QuestionsManager.instance.GetQuestion(c, i).QuestionText.Replace('«', '"') == text)
					return QuestionsManager.instance.GetQuestion(c, i).CorrectOption;
		throw new Exception("not in the bank: " + text);
	}

	static AnswerButton[] Answers()
	{
		return UnityEngine.Object.FindObjectOfType<InGameScript>().m_optionButtons;
	}

	// one turn: the six categories in turn, three questions each; the first question runs out of time
	static List<string> PlayTurn(bool right)
	{
		var categories = new List<string>();
		if (Game.Screen.Contains("Popup_PowerUp")) Game.Do("click PopupPowerupScript.CloseGUI");
		Assert.Contains(Localization.Get("INGAME_TIME_OUT"), Game.Do("wait 41"));
		Assert.DoesNotContain(Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), Game.Screen);
		for (int q = 0; q < 18; q++)
		{
			string s = q == 0 ? Game.Screen : Game.Do("click AnswerButton#" + (right ? RightOption(Game.Screen) : RightOption(Game.Screen) % 2 + 1) + ".VerifyAnswerButton");
			categories.Add(Label(s, "m_categoryLabel"));
			Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps");
		}
		return categories;
	}

	[Fact]
	public void AChallengeGoesThroughTheSixCategoriesForBothPlayersAndEndsOnTheResult()
	{
		StartChallenge(300);
		string ana = GameConstants.mainUser.Username;
		List<string> categories = PlayTurn(false);
		string[] names = { "Science", "Geography", "Sports", "Entertainment", "Art", "History" };
		Assert.Equal(names.SelectMany(n => Enumerable.Repeat(n, 3)), categories);
		Assert.Contains("12 About", Game.Screen);
		Assert.DoesNotContain("12 About", Game.Do("click BackButton.OnClick")); // back: the main menu under it
		Assert.Contains("0 MainMenu", Game.Screen);
		Assert.Contains("Their turn", Game.Screen);
		Match match = Game.Matches(ana).Single();
		Assert.NotEqual(ana, match.TurnPlayerId);
		Assert.Equal(Match.StatusType.Started, match.Status);

		Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToOptions", "click OptionsScript.SignOut", "click GUIPopupManager.Action");
		Assert.Contains("Your turn", LogIn("bob@example.com"));
		Game.Do("click MatchDataScript.SelectGame");
		PlayTurn(true);
		Assert.Contains("4 Result", Game.Screen);
		Assert.Contains(Localization.Get("RESULT_MESSAGE_WIN"), Game.Screen);
		match = Game.Matches(ana).Single();
		Assert.Equal(Match.StatusType.Finished, match.Status);
		Assert.Equal(GameConstants.mainUser.Username, match.WinnerId);
	}

	[Fact]
	public void PowerUpsChargeTheirCoinsAndDoTheirWorkUntilTheCoinsRunOut()
	{
		StartChallenge(150 + 30 + 100 + 250 + 50);
		string s = Game.Do("click PopupPowerupScript.CloseGUI", "show"), question = Label(s, "m_questionLabel");
		int right = RightOption(s);
		Game.Do("click ChallengeManager.EliminateTwoAnswersPowerUp", "wait 1");
		Assert.Equal(430, GameConstants.coins);
		Assert.Equal(new[] { true, false, false }, Answers().Where(b => b.m_optionIndex != right).Select(b => b.GetComponent<UIButton>().isEnabled).OrderBy(e => !e).ToArray());
		Assert.True(Answers()[right - 1].GetComponent<UIButton>().isEnabled);

		Assert.StartsWith("01:", Label(Game.Do("click ChallengeManager.OvertimePowerUp"), "m_clockLabel"));
		Assert.Equal(400, GameConstants.coins);

		s = Game.Do("wait 1", "click ChallengeManager.SkipQuestionPowerUp");
		Assert.Equal(300, GameConstants.coins);
		Assert.NotEqual(question, Label(s, "m_questionLabel"));
		Assert.Equal("1 of 18", Label(s, "m_headerCounterLabel"));
		Assert.True(Answers().All(b => b.GetComponent<UIButton>().isEnabled));

		s = Game.Do("wait 1", "click ChallengeManager.CorrectAnswerPowerUp");
		Assert.Equal(50, GameConstants.coins);
		Assert.Contains(Localization.Get("INGAME_CORRECT"), s);

		s = Game.Do("click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps", "click ChallengeManager.EliminateTwoAnswersPowerUp");
		Assert.Contains("22 Popup_NoCoin", s);
		Assert.Equal(50, GameConstants.coins);
		GameConstants.showNoCoinPopup = false; // kept by the game for its next question; a new start forgets it
	}

	[Fact]
	public void LearnModeWelcomesThenBrowsesACategoryWithItsAnswersAndAfterTheTrialTheLicenceIsRefused()
	{
		Game.Fresh();
		Game.StoredUser("ana@example.com", 300);
		LogIn("ana@example.com");
		foreach (AnswerButton b in UnityEngine.Object.FindObjectOfType<GUIManager>().m_prefabList[1].GetComponentsInChildren<AnswerButton>(true))
			b.m_textColors[2] = new Color(0f, 1f, 0f, 1f);

		string s = Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.CheckLearnSubscription");
		Assert.Contains(Localization.Get("POPUP_WELCOME"), s);
		Assert.True((DateTime.UtcNow - GameConstants.mainUser.LearnGameFirstAccess).TotalMinutes < 1);
		s = Game.Do("click GUIPopupManager.Action", "click RouletteScript.RollRoulette", "wait 2");
		Assert.Contains("[InGameScript, LearnGame", s);
		string first = Label(s, "m_questionLabel");
		s = Game.Do("click LearnGame.GoToNextQuestion");
		Assert.NotEqual(first, Label(s, "m_questionLabel"));
		int right = RightOption(s);
		Assert.Equal(new[] { right }, Answers().Where(b => b.m_answerLabel.gradientTop == new Color(0f, 1f, 0f, 1f)).Select(b => b.m_optionIndex));
		Assert.Equal(first, Label(Game.Do("click LearnGame.GoToPreviousQuestion"), "m_questionLabel"));

		// the trial runs out, as time would
		GameConstants.mainUser.LearnGameFirstAccess = DateTime.UtcNow.AddDays(-GameConstants.trialLearnDays - 1);
		Game.Do("click InGameScript.ReturnMainMenu", "click MainMenuScript.InitNewGame");
		Assert.Contains("popup BuyLicense", Game.Do("click GameTypeScript.CheckLearnSubscription"));
		s = Game.Do("click GUIPopupManager.Action");
		Assert.Contains("Title[0]: " + Localization.Get("IAP_FAIL_TITLE"), s);
		Assert.DoesNotContain("1 InGame", Game.Do("click GUIPopupManager.Action", "wait 2"));
		Assert.Contains("there is no button GameTypeScript.InitLearnGame", Game.Do("click GameTypeScript.InitLearnGame")); // only the licence check opens it
		Assert.DoesNotContain("3 Roulette", Game.Do("wait 2"));
		Assert.False(GameConstants.SUBSCRIPTION_ESTUDO);
		Assert.Equal(GameConstants.emptyDate, GameConstants.mainUser.LearnLicenseDate);
	}
}
