// The Facebook jobs (log in, link, play friends, send and receive spins and lives, invite) played through the scenes
// (Game: StartTests.cs) on the FB stand-in.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class FacebookJobTests : IDisposable
{
	public void Dispose() { Environment.SetEnvironmentVariable("FB_USER", null); }

	// A start of the game as FB_USER picks the account, on a new data folder or again on this one; a new process
	// forgets what the SDK and the game kept in memory.
	static string Start(string fbUser, bool fresh = false)
	{
		Environment.SetEnvironmentVariable("FB_USER", fbUser);
		string folder = fresh ? Path.Combine(Path.GetTempPath(), "tn-fbjobs-" + Guid.NewGuid().ToString("N")) : StubData.Folder;
		StubData.Folder = folder + "-gone";
		_ = FB.IsInitialized; // the SDK's memory belongs to its folder: read on another one, it forgets (a new process)
		StubData.Folder = folder;
		GameConstants.ResetLocalValues();
		return Game.Restart();
	}

	// Logged in with Facebook on a new folder; the send-gifts screen of the day's first start closed.
	static void LoggedIn(string fbUser)
	{
		Start(fbUser, true);
		Assert.Contains("== 20 SendGiro", Game.Do("click Init.Initialize"));
		Game.Do("click SendGiroFriendsScript.CloseGiro");
	}

	// The app requests kept by the stand-in: "from>to action object".
	static string[] Requests()
	{
		return JObject.Parse(File.ReadAllText(Path.Combine(StubData.Folder, "Facebook.json")))["requests"]
			.Select(r => r["from"] + ">" + r["to"] + " " + r["actionType"] + " " + r["objectId"]).ToArray();
	}

	static string Message(string key, string arg = null) { return "Message[0]: " + string.Format(Localization.Get(key), arg == null ? "" : Localization.Get(arg)); }

	[Fact]
	public void FacebookLoginMakesTheLinkedUserWithNameAndEmailAndOpensTheMainMenu()
	{
		Assert.Contains("Init.Initialize", Start("Bruno", true));
		Assert.Contains(Localization.Get("EMAIL_LOGIN_EMAIL_NOT_FOUND"), Game.Do("click Init.ShowLoginEmailGUI", "click EmailLoginScript.ShowEmailSignup",
			"type EmailLoginScript.m_emailSignupLabel bruno@example.com", "type EmailLoginScript.m_passwordSignupLabel secret1", "click EmailLoginScript.Login"));
		Assert.Contains("== 0 MainMenu", Game.Do("click Init.Initialize"));
		Assert.Contains("m_powerUpsLabels[1]: " + Profile.START_COINS, Game.Screen); // the Facebook user's, not the failed e-mail try's
		Assert.Empty(UnityHost.Errors);
		User me = GameConstants.mainUser;
		Assert.True(ParseFacebookUtils.IsLinked(me.parseUser));
		Assert.Equal(new[] { "100002", "Bruno Lima", "bruno@example.com" }, new[] { me.Username, me.Name, me.Email });
		Assert.Equal(new[] { "Ana Souza", "Carla Dias", "Diego Rocha" }, GameConstants.friendList.Select(f => f.PlayerName));

		Assert.Contains("== 0 MainMenu", Start("Bruno")); // the SDK keeps the session: the next start logs in by itself
		Assert.Equal("Bruno Lima", GameConstants.mainUser.Name);
	}

	[Fact]
	public void LinkingFacebookInGameMakesTheEmailUserTheFacebookOneAndRefusesAnAccountLinkedBefore()
	{
		Start("Ana", true);
		Game.Do("click Init.ShowLoginEmailGUI");
		Game.SignUp("zed@example.com");
		string old = GameConstants.mainUser.Username;
		Match match = new Match();
		match.Create(new[] { MatchPlayer.Create(old, old, old), MatchPlayer.Create("rival", "rival", "Rival") });
		Game.Run(match.Save(r => Assert.True(r.sucess)));
		Game.Restart(); // the next start logs in by itself and lists the match
		Game.Do("click MainMenuScript.GoToPerfil");
		Assert.Contains("== popup FacebookLogin", Game.Do("click PerfilScript.GoToSendGiros"));
		Game.Do("click GUIPopupManager.Action", "wait 1");

		Assert.True(ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser));
		Assert.Equal(new[] { "100001", "Ana Souza" }, new[] { GameConstants.mainUser.Username, GameConstants.mainUser.Name });
		Assert.Equal(3, GameConstants.friendList.Count);
		Assert.Equal(new[] { "100001", "rival" }, Game.Matches("100001").Single().PlayersId);
		Assert.Empty(Game.Matches(old));
		Assert.Contains("m_labelUpdatableByConstants[0]: Ana Souza", Game.Do("click SendGiroFriendsScript.CloseGiro"));

		// another e-mail user cannot take the Facebook account that is linked already
		Game.Do("click PerfilScript.GoToOptions", "click OptionsScript.SignOut", "click GUIPopupManager.Action", "click Init.ShowLoginEmailGUI");
		Game.SignUp("yan@example.com");
		Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToSendGiros");
		Assert.Contains("Message[0]: " + Localization.Get("LOGIN_ERROR_MESSAGE"), Game.Do("click GUIPopupManager.Action"));
		Assert.False(ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser));
		Assert.StartsWith("yan", GameConstants.mainUser.Username);
		Game.Do("click GUIPopupManager.Action", "click SendGiroFriendsScript.CloseGiro", "click PerfilScript.GoToOptions");
		for (int i = 0; i < 2; i++) // a refused link leaves the next try open
		{
			Assert.Contains("Message[0]: " + Localization.Get("LOGIN_ERROR_MESSAGE"), Game.Do("click OptionsScript.LoginFacebook", "click GUIPopupManager.Action"));
			Game.Do("click GUIPopupManager.Action");
		}
	}

	[Fact]
	public void QuickGameAgainstFacebookFriendsFiltersThemAndTakesThemUpToThePlayerLimit()
	{
		LoggedIn("Ana");
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.FastGame");
		string list = Game.Do("click SelectOpponentScript.FacebookOpponent");
		Assert.Contains("FriendDataScript#3 m_nameLabel: Diego Rocha", list);
		Assert.Contains("FriendDataScript#4 m_nameLabel: Elisa Martins", list);
		Game.Do("type SelectFriendWithTypeScript.m_inputReference car");
		string found = Game.Do("click SelectFriendWithTypeScript.UpdateListNow");
		Assert.Contains("FriendDataScript#1 m_nameLabel: Carla Dias", found);
		Assert.DoesNotContain("FriendDataScript#2", found);
		Game.Do("click SelectFriendWithTypeScript.ClearListNow");

		int limit = GameConstants.maxPlayerPerMatch;
		GameConstants.maxPlayerPerMatch = 3;
		try { list = Game.Do("toggle FriendDataScript#1.m_curToggle", "toggle FriendDataScript#2.m_curToggle", "toggle FriendDataScript#3.m_curToggle"); }
		finally { GameConstants.maxPlayerPerMatch = limit; }
		Assert.Contains("FriendDataScript#3 m_curToggle [toggle]: off", list);
		Game.Do("toggle FriendDataScript#2.m_curToggle", "toggle FriendDataScript#3.m_curToggle");
		Assert.Contains("m_numberOfPlayerLabel: 3/" + limit, Game.Do("click SelectFriendWithTypeScript.GoToConfirm"));
		Assert.Contains("PerfilsName[0]: Bruno Lima, Diego Rocha", Game.Do("click SelectFriendScript.GoToConfirm"));
		Game.Do("click RouletteScript.RollRoulette", "wait 6");
		Assert.Contains("== 1 InGame [InGameScript, FastGameManager", Game.Do("click CategoryScript.GoToInGame"));
		Match match = Game.Matches("100001").Single();
		Assert.Equal(new[] { "100001", "100002", "100004" }, match.PlayersId);
		Assert.Equal(Match.MatchType.Quick, match.Type);
	}

	[Fact]
	public void ChallengeAgainstAFacebookFriendStartsTheChallengeQuestions()
	{
		LoggedIn("Ana");
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.ChallengeGame", "click SelectOpponentScript.FacebookOpponent");
		Assert.False(UnityEngine.Object.FindObjectOfType<SelectFriendWithTypeScript>().m_nextButton[0].isEnabled);
		Game.Do("toggle FriendDataScript#2.m_curToggle");
		Assert.True(UnityEngine.Object.FindObjectOfType<SelectFriendWithTypeScript>().m_nextButton[0].isEnabled);
		Assert.Contains("FriendDataScript#2 m_nameLabel: Carla Dias", Game.Do("click SelectFriendWithTypeScript.GoToConfirm"));
		Assert.Contains("== 1 InGame [InGameScript, ChallengeManager", Game.Do("click SelectFriendScript.GoToConfirm"));
		Match match = Game.Matches("100001").Single();
		Assert.Equal(new[] { "100001", "100003" }, match.PlayersId);
		Assert.Equal(Match.MatchType.Challenge, match.Type);
	}

	[Fact]
	public void SendingSpinsNeedsAFriendStopsAtTheLimitAndTakesTheFriendsOffTheListForTheDay()
	{
		Start("Ana", true);
		Game.Do("click Init.Initialize", "click SendGiroFriendsScript.ChageType");
		Assert.Contains("SendGiroFriendsScript.SendGiros(off)", Game.Screen); // nobody picked: the send button is off
		int limit = GameConstants.maxPlayerSendGiro;
		GameConstants.maxPlayerSendGiro = 2;
		string list;
		try { list = Game.Do("toggle FriendDataScript#1.m_curToggle", "toggle FriendDataScript#2.m_curToggle", "toggle FriendDataScript#3.m_curToggle"); }
		finally { GameConstants.maxPlayerSendGiro = limit; }
		Assert.Contains("FriendDataScript#3 m_curToggle [toggle]: off", list);
		Assert.Contains(Message("SENDITEM_SEND_SUCCESS", "RAFFLE"), Game.Do("click SendGiroFriendsScript.SendGiros"));
		Assert.Equal(new[] { "100001>100002 send " + GameConstants.OBJECTID_GIRO, "100001>100003 send " + GameConstants.OBJECTID_GIRO }, Requests());
		list = Game.Do("click GUIPopupManager.Action");
		Assert.Contains("FriendDataScript#1 m_nameLabel: Diego Rocha", list);
		Assert.DoesNotContain("FriendDataScript#2", list);

		PlayerPrefs.SetString(Utils.PP_LAST_NEW_DAY_KEY, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
		Start("Ana");
		Assert.Contains("FriendDataScript#3 m_nameLabel: Diego Rocha", Game.Do("click SendGiroFriendsScript.ChageType"));
	}

	[Fact]
	public void AFriendReceivesTheSpinSentInTheGiftPopupAndAnswersAnAskBySending()
	{
		LoggedIn("Ana");
		Game.Do("click MainMenuScript.GoToPerfil", "click PerfilScript.GoToSendGiros", "click SendGiroFriendsScript.ChageType",
			"toggle FriendDataScript#1.m_curToggle", "click SendGiroFriendsScript.SendGiros", "click GUIPopupManager.Action",
			"click SendGiroFriendsScript.ChageType", "click SendGiroFriendsScript.Tab1", "toggle FriendDataScript#1.m_curToggle", "click SendGiroFriendsScript.SendGiros");

		Start("Bruno");
		string gifts = Game.Do("click Init.Initialize");
		Assert.Contains("== popup Gifts", gifts);
		Assert.Contains("GiftDataScript#1 m_nameLabel: Ana Souza", gifts);
		Assert.Contains("m_powerUpsLabels[0]: " + (Profile.START_GIROS + 1), gifts);
		Assert.Contains("AskGiroDataScript#1 m_nameLabel: Ana Souza", Game.Do("click GUIPopupManager.ShowSendGift"));
		Assert.Contains(Message("SENDITEM_SEND_SUCCESS", "LIFE"), Game.Do("click AskGiroDataScript.AnswerRequest"));
		Assert.Equal(new[] { "100002>100001 send " + GameConstants.OBJECTID_LIFE }, Requests());
	}

	[Fact]
	public void InvitingAFriendSendsTheRequestAndSaysSo()
	{
		LoggedIn("Ana");
		Game.Do("click MainMenuScript.InitNewGame", "click GameTypeScript.FastGame", "click SelectOpponentScript.FacebookOpponent");
		Assert.DoesNotContain("FriendDataScript#1.IniviteFriend", Game.Screen); // a friend who plays is not invited
		Assert.Contains("Message[0]: " + Localization.Get("INVITE_DIRECTREQUEST_SENT_MESSAGE"), Game.Do("click FriendDataScript#4.IniviteFriend"));
		Assert.Equal(new[] { "100001>100005  " }, Requests());
	}
}
