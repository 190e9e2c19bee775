// The real exam to its result (its trial; after the trial the licence popup, purchase refused) and the paused exam
// (left, kept, listed on the main menu and gone on with).
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// A player who knows the question bank: answers the question on the screen right (or wrong), then taps twice.
static class Quiz
{
	public static string Answer(bool right)
	{
		string text = Regex.Match(Game.Screen, "m_questionLabel: (.*)\n").Groups[1].Value;
		string option = null;
		for (int c = 0; c < 6; c++)
			for (int i = 0; i < QuestionsManager.instance.numberOfQuestion(c); i++)
			{
				Question q = QuestionsManager.instance.GetQuestion(c, i);
				if (q.QuestionText.Replace('«', '"') == text) option = q.Options[q.CorrectOption - 1];
			}
		int n = 1;
		while (n < 4 && Game.Screen.Contains("AnswerButton#" + n + " m_answerLabel: " + option + "\n") != right) n++;
		Assert.True(option != null, "no question on the screen:\n" + Game.Screen);
		return Game.Do("click AnswerButton#" + n + ".VerifyAnswerButton", "click InGameScript.VerifyTaps", "click InGameScript.VerifyTaps");
	}

	public static string SignedUp(string email, string otherUser = null)
	{
		Game.Fresh();
		if (otherUser != null) Game.StoredUser(otherUser, 0);
		Game.Do("click Init.ShowLoginEmailGUI");
		Game.SignUp(email);
		return Game.Do("click GUIPopupManager.CancelAction");
	}
}

public class ExamTests
{
	static string Counter(int n) { return "m_headerCounterLabel: " + n + Localization.Get("INGAME_COUNTER") + SimulationManager.TOTAL_QUESTIONS; }

	[Fact]
	public void RealExamFailsOrPassesOnItsRightAnswersAndAfterTheTrialTheLicenceIsRefused()
	{
		Quiz.SignedUp("ana@example.com", "bob@example.com");
		Game.Do("click MainMenuScript.InitNewGame");
		Assert.Contains("Message[0]: " + Localization.Get("HELP_SIMULADOREAL_TEXT"), Game.Do("click GameTypeScript.InitSimulationReal"));
		Assert.Contains(Counter(1), Game.Do("click GUIPopupManager.Action"));
		Assert.NotEqual(GameConstants.emptyDate, GameConstants.mainUser.SimulationFirstAccess); // the trial has begun

		for (int i = 0; i < SimulationManager.TOTAL_QUESTIONS; i++) Quiz.Answer(i < 40);
		Assert.Contains("m_mainTitle: REPROVADO!", Game.Screen);
		Assert.Contains("VOCÊ ACERTOU 40 QUESTÕES", Game.Screen);
		Assert.Contains(Counter(1), Game.Do("click ResultSimulationScript.PlayAgain"));
		for (int i = 0; i < SimulationManager.TOTAL_QUESTIONS; i++) Quiz.Answer(i >= 19);
		Assert.Contains("m_mainTitle: APROVADO!", Game.Screen);
		Assert.Contains("VOCÊ ACERTOU 41 QUESTÕES", Game.Screen);
		Assert.True(GameConstants.mainUser.SimulationSuccess[0]);

		Game.Do("click ResultSimulationScript.GoToMainMenu");
		GameConstants.mainUser.SimulationFirstAccess = DateTime.UtcNow.AddDays(-GameConstants.trialLearnDays - 1); // as time would
		Game.Do("click MainMenuScript.InitNewGame");
		Assert.Contains("Message[3]: " + Localization.Get("LICENSE_SIMULATION_MODE_TITLE"), Game.Do("click GameTypeScript.InitSimulationReal"));
		Assert.Contains("Title[0]: " + Localization.Get("IAP_FAIL_TITLE"), Game.Do("click GUIPopupManager.Action"));
		Assert.False(GameConstants.SUBSCRIPTION_SIMULADO);
		Assert.DoesNotContain("== 1 InGame", Game.Screen);
		Game.Do("click GUIPopupManager.Action", "click GameTypeScript.FastGame", "click SelectOpponentScript.RandomOpponent", "click RouletteScript.RollRoulette", "wait 6");
		Assert.Contains("[InGameScript, FastGameManager", Game.Do("click CategoryScript.GoToInGame")); // the refused exam left no InGame screen behind
	}

	[Fact]
	public void PausedExamIsKeptWhenLeftAndTheMainMenuGoesOnWithIt()
	{
		Quiz.SignedUp("ana@example.com");
		Game.Do("click MainMenuScript.InitNewGame");
		Assert.Contains("Message[0]: " + Localization.Get("HELP_SIMULADOPAUSADO_TEXT"), Game.Do("click GameTypeScript.InitSimulationPaused"));
		Game.Do("click GUIPopupManager.Action");
		Quiz.Answer(true);
		Quiz.Answer(false);
		Assert.Contains("SimulationDataScript#1 m_correctLabel: 1", Game.Do("click InGameScript.ReturnMainMenu"));
		Assert.Equal("True", PlayerPrefs.GetString("isPaused0"));

		ExamMatchManager.m_gamePaused = null; // a new start of the game
		Assert.Contains("SimulationDataScript#1 m_progressLabel: 2" + Localization.Get("INGAME_COUNTER") + "60", Game.Restart());
		Assert.Contains(Counter(3), Game.Do("click SimulationDataScript.SelectGame"));
		for (int i = 2; i < SimulationManager.TOTAL_QUESTIONS; i++) Quiz.Answer(true);
		Assert.Contains("VOCÊ ACERTOU 59 QUESTÕES", Game.Screen);
		Assert.DoesNotContain("SimulationDataScript", Game.Do("click ResultSimulationScript.GoToMainMenu"));
		Assert.Equal(0, PlayerPrefs.GetInt("numberOfSaves"));
	}
}
