// The start, sign up, log in (and the saved login), password reset; played through the scenes as play/ builds them.
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The game as a person drives it (play/'s Player) on a fresh data folder; shared by StartTests and MenuTests.
static class Game
{
	public static string Screen;

	public static string Fresh()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "tn-start-" + Guid.NewGuid().ToString("N"));
		return Restart();
	}

	// A new start of the game on the same data folder.
	public static string Restart()
	{
		UnityHost.Reset();
		Parse.ParseUser.LogOut();
		GameConstants.mainUser = null;
		GameConstants.ResetLocalValues(); // the statics of a new process
		GameConstants.ResetLocalAchievementData();
		return Screen = Player.Start();
	}

	public static string Do(params string[] lines)
	{
		foreach (string line in lines) Screen = Player.Execute(line);
		return Screen;
	}

	public static string SignUp(string email, string password = "secret1", string confirm = "secret1")
	{
		return Do("type EmailLoginScript.m_emailNewUserLabel " + email, "type EmailLoginScript.m_passwordNewUserLabel " + password,
			"type EmailLoginScript.m_confirmPasswordNewUserLabel " + confirm, "click EmailLoginScript.Signup");
	}

	public static void Run(IEnumerator routine)
	{
		while (routine.MoveNext())
			if (routine.Current is IEnumerator) Run((IEnumerator)routine.Current);
	}

	// The user's matches, as the game finds them.
	public static Match[] Matches(string user)
	{
		Match[] found = null;
		Run(new Match().Find(user, null, Match.TurnType.Any, Match.StatusType.Any, r => found = r));
		return found;
	}

	// A user stored in the backend (made by the game's own User), signed out again.
	public static void StoredUser(string email, int coins)
	{
		User user = new User();
		user.Create(email.Split('@')[0], "secret1", email, email.Split('@')[0], false);
		Run(user.SignUp(r => Assert.True(r.sucess)));
		user.parseUser[User.FIELD_COINS] = coins;
		Run(user.Save());
		Parse.ParseUser.LogOut();
	}
}

public class StartTests
{
	[Fact]
	public void StartSetsUpTheServicesAndShowsTheLoginPanel()
	{
		Environment.SetEnvironmentVariable("TRIVIA_LANGUAGE", "Portuguese");
		string language;
		try { Game.Fresh(); }
		finally { Environment.SetEnvironmentVariable("TRIVIA_LANGUAGE", null); language = Localization.language; Localization.language = "English"; }
		Assert.Equal("Portugues", language);
		Assert.True(QuestionsManager.instance.numberOfQuestion(0) > 0);
		Assert.True(FacebookManager.instance.Initialized);
		Assert.True(Parse.ParsePushNotification.instance.pushEnabled);
		Assert.Contains("AppOpened", File.ReadAllText(Path.Combine(StubData.Folder, "ParseAnalytics.json")));
		Assert.True(Heyzap.HZIncentivizedAd.isAvailable() && Heyzap.HZInterstitialAd.isAvailable());
		Assert.Contains("Init.ShowLoginEmailGUI", Game.Screen);
		Assert.Contains("== e-mail login", Game.Do("click Init.ShowLoginEmailGUI"));
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void SignUpChecksItsFieldsThenMakesANewUserAndOpensTheMainMenu()
	{
		Game.Fresh();
		Game.StoredUser("bob@example.com", 10);
		Game.Do("click Init.ShowLoginEmailGUI", "click EmailLoginScript.Signup");
		Assert.Contains("m_newUserErrorMessage: " + Localization.Get("EMAIL_LOGIN_EMPTY_DATA"), Game.Screen);
		Assert.Contains(Localization.Get("EMAIL_LOGIN_ERROR_PASSWORD"), Game.SignUp("ana@example.com", "secret1", "secret2"));
		Assert.Contains(Localization.Get("EMAIL_LOGIN_SHORT_PASSWORD"), Game.SignUp("ana@example.com", "abc", "abc"));
		Assert.Contains(Localization.Get("EMAIL_LOGIN_EMAIL_DUPLICATE"), Game.SignUp("bob@example.com"));
		Assert.Null(FindObject<MainMenuScript>());

		string menu = Game.SignUp("ana@example.com");
		Assert.Contains("== 0 MainMenu", menu);
		Assert.Contains("m_powerUpsLabels[0]: " + Profile.START_GIROS, menu);
		Assert.Contains("m_powerUpsLabels[1]: " + Profile.START_COINS, menu);
		Assert.Contains("m_powerUpsLabels[2]: " + Localization.Get("MAINMENU_FULL_LIFE"), menu);
		User stored = new User();
		Game.Run(stored.Login(GameConstants.mainUser.Username, "secret1", r => Assert.True(r.sucess)));
		Assert.Equal("ana@example.com", stored.Email);
		Assert.Equal(Profile.START_COINS, stored.GetValue(User.FIELD_COINS, -1));
		Assert.Equal("True", PlayerPrefs.GetString("isLogin"));
	}

	[Fact]
	public void LogInChecksEmailAndPasswordLoadsTheInventoryAndIsSavedForTheNextStart()
	{
		Game.Fresh();
		Game.StoredUser("bob@example.com", 777);
		Game.Do("click Init.ShowLoginEmailGUI", "click EmailLoginScript.ShowEmailSignup", "click EmailLoginScript.Login");
		Assert.Contains("m_messageErrorLabel: " + Localization.Get("EMAIL_LOGIN_EMPTY_DATA"), Game.Screen);
		Game.Do("type EmailLoginScript.m_emailSignupLabel nobody@example.com", "type EmailLoginScript.m_passwordSignupLabel secret1");
		Assert.Contains(Localization.Get("EMAIL_LOGIN_EMAIL_NOT_FOUND"), Game.Do("click EmailLoginScript.Login"));
		Game.Do("type EmailLoginScript.m_emailSignupLabel bob@example.com", "type EmailLoginScript.m_passwordSignupLabel wrong12");
		Assert.Contains(Localization.Get("EMAIL_LOGIN_ERROR_DATA"), Game.Do("click EmailLoginScript.Login"));
		Assert.Null(FindObject<MainMenuScript>());

		Game.Do("type EmailLoginScript.m_passwordSignupLabel secret1");
		Assert.Contains("m_powerUpsLabels[1]: 777", Game.Do("click EmailLoginScript.Login"));
		Assert.DoesNotContain("secret1", File.ReadAllText(Path.Combine(StubData.Folder, "PlayerPrefs.json"))); // the session is kept, not the password

		GameConstants.coins = 0;
		string next = Game.Restart();
		Assert.Contains("== 0 MainMenu", next);
		Assert.Contains("m_powerUpsLabels[1]: 777", next);
		Assert.Equal("bob@example.com", GameConstants.mainUser.Email);
	}

	[Fact]
	public void PasswordResetAnswersEmptyUnknownAndKnownEmail()
	{
		Game.Fresh();
		Game.StoredUser("bob@example.com", 0);
		Game.Do("click Init.ShowLoginEmailGUI", "click EmailLoginScript.ShowEmailSignup");
		string[] emails = { "", "nobody@example.com", "bob@example.com" };
		string[] keys = { "EMAIL_LOGIN_FACEBOOK_INSERT_EMAIL", "EMAIL_LOGIN_FAULT_RESET_MESSAGE", "EMAIL_LOGIN_FACEBOOK_RESET_MESSAGE" };
		for (int i = 0; i < 3; i++)
		{
			Game.Do("type EmailLoginScript.m_emailSignupLabel " + emails[i]);
			Assert.Contains("Message[0]: " + Localization.Get(keys[i]), Game.Do("click EmailLoginScript.ResettingPassword"));
			Assert.DoesNotContain("== popup", Game.Do("click GUIPopupManager.Action"));
		}
	}

	static T FindObject<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
}
