// The start (play/): does the host's part in place of Unity's scenes and editor. The two scenes ("init", "inGame") and
// the prefabs of the screens and list items are built here in code with the game's own components, as the Unity scene
// and prefab files held them; Placeholders fills every object field left unset.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		UnityHost.RegisterScene("init", BuildInit);
		UnityHost.RegisterScene("inGame", BuildInGame);
	}

	// "init": the UI root, the popups, the services that live across scenes, Init and its e-mail login panel.
	public static void BuildInit()
	{
		GameObject uiRoot = Obj("UI Root", null, typeof(BackButtonHandler), typeof(UIPlaySound));
		GameObject popup = Popup();
		GameObject[] services = {
			Obj("FacebookManager", null, typeof(FacebookManager)), Obj("ParsePushNotification", null, typeof(Parse.ParsePushNotification)),
			Obj("ParseAnalyticsManager", null, typeof(ParseAnalyticsManager)), Obj("IAPManager", null, typeof(IAPManager)) };
		Init init = Obj("Init", null, typeof(Init)).GetComponent<Init>();
		init.m_UIRoot = uiRoot;
		GameObject panel = Obj("Login Panel", init.gameObject, typeof(EmailLoginScript));
		var login = panel.GetComponent<EmailLoginScript>();
		init.m_loginEmailGUI = login.m_loginEmailGUI = panel;
		login.m_initScript = init;
		login.m_emailSignup = Obj("m_emailSignup", panel);
		login.m_emailNewUser = Obj("m_emailNewUser", panel);
		Placeholders.Put(login, login.m_emailSignup, "m_emailSignupLabel", "m_passwordSignupLabel", "m_messageErrorLabel", "m_resetPassword");
		Placeholders.Put(login, login.m_emailNewUser, "m_emailNewUserLabel", "m_passwordNewUserLabel", "m_confirmPasswordNewUserLabel", "m_newUserErrorMessage");
		foreach (UILabel typed in new[] { login.m_emailSignupLabel, login.m_emailNewUserLabel }) typed.gameObject.AddComponent<UIInput>().label = typed;
		Buttons(init.gameObject, init, "Initialize", "ShowLoginEmailGUI");
		Buttons(login.m_emailSignup, login, "Login", "ResettingPassword");
		Buttons(login.m_emailNewUser, login, "Signup", "ShowEmailSignup");
		Buttons(panel, login, "CloseLoginEmailGUI");
		panel.SetActive(false);
		Placeholders.Fill(new[] { uiRoot, popup, init.gameObject }.Concat(services).ToArray());
	}

	// "inGame": GUIManager (with CategoryManager and the 27 screens), the popups, "Perfil Image", Play Games, the exam keeper, the debug overlay.
	public static void BuildInGame()
	{
		GameObject root = Obj("GUIManager", null, typeof(GUIManager), typeof(CategoryManager));
		var manager = root.GetComponent<GUIManager>();
		manager.m_initGUI = GUIManager.GUIType.MainMenu;
		manager.m_prefabList = Prefabs();
		root.GetComponent<CategoryManager>().m_categoryColor = new[] {
			new Color(0.30f, 0.75f, 0.30f), new Color(0.25f, 0.50f, 0.90f), new Color(0.95f, 0.55f, 0.15f),
			new Color(0.90f, 0.35f, 0.70f), new Color(0.85f, 0.20f, 0.20f), new Color(0.95f, 0.80f, 0.20f) };
		GameObject popup = Popup();
		popup.GetComponent<GUIPopupManager>().CurGUIManager = manager;
		GameObject play = Obj("PlayServicesMenu", null, typeof(PlayServicesMenu)); // signed in: sign out and the achievements list; else sign in
		var services = play.GetComponent<PlayServicesMenu>();
		Buttons(Part(services, play, "m_notLogedObjects[0]"), services, "Login");
		Buttons(Part(services, play, "m_logedObjects[0]"), services, "Login", "ShowAchievements");
		Buttons(Part(services, play, "m_debugObjects"), services, "PrintMetaData");
		Placeholders.Fill(root, popup, Obj("Perfil Image", null, typeof(GUIScript)), play,
			Obj("ExamMatchManager", null, typeof(ExamMatchManager)), Obj("MainDebug", null, typeof(MainDebug)));
	}

	// The popup manager and its containers: 0 message/ok-cancel, 1 waiting, 2 level-up, 3 gifts, 4 licence, 5 achievement,
	// 6 Facebook login, 7 newly finished matches, 8 sprited message, 9 about.
	static GameObject Popup()
	{
		GameObject g = Obj("GUIPopupManager", null, typeof(UIPanel), typeof(GUIPopupManager), typeof(UIPlaySoundList));
		var p = g.GetComponent<GUIPopupManager>();
		p.m_panelGUI = g.GetComponent<UIPanel>();
		string[] names = { "Message", "Waiting", "Levelup", "Gifts", "BuyLicense", "Achievement", "FacebookLogin", "NewFinishedMatchs", "SpritedMessage", "About" };
		GameObject[] c = p.Containers = names.Select(n => Obj(n, g)).ToArray();
		Placeholders.Put(p, c[0], "Title[0]", "Message[0]", "OkButton", "OkCancelButton");
		Placeholders.Put(p, p.OkButton, "m_labelUpdatableByConstants[0]");
		Placeholders.Put(p, p.OkCancelButton, "m_labelUpdatableByConstants[1]", "m_labelUpdatableByConstants[2]");
		Placeholders.Put(p, c[1], "Title[3]");
		Placeholders.Put(p, c[2], "Title[1]", "Message[1]", "Message[2]");
		Placeholders.Put(p, c[3], "GiftGrid");
		Placeholders.Put(p, c[4], "Title[2]", "Message[3]", "m_labelUpdatableByConstants[3]");
		Placeholders.Put(p, c[5], "Title[4]", "Message[4]");
		Placeholders.Put(p, c[6], "Message[5]", "m_labelUpdatableByConstants[4]");
		var finished = Item("NewFinishedData", typeof(NewFinishedData)).GetComponent<NewFinishedData>();
		finished.m_curToggle.onChange = new System.Collections.Generic.List<EventDelegate> { new EventDelegate(finished, "AddRemoveMatch") }; // the row's toggle adds or removes its match
		finished.m_button.onClick.Add(new EventDelegate(finished, "Challenge")); // the row's revenge
		var finishedList = c[7].AddComponent<NewFinishedGui>();
		Placeholders.Field(typeof(NewFinishedGui), "m_dataPrefab").SetValue(finishedList, finished);
		Placeholders.Field(typeof(NewFinishedGui), "m_button").SetValue(finishedList, Button(c[7], finishedList, "MarkAsRead"));
		Placeholders.Put(p, c[8], "Message[6]");
		Placeholders.Put(p, Obj("Scroll", c[9], typeof(UIScrollView)), "m_labelUpdatableByConstants[5]");
		Buttons(p.OkButton, p, "Action");
		Buttons(p.OkCancelButton, p, "Action", "CancelAction");
		Buttons(c[2], p, "CancelAction", "ShareLevelUp");
		Buttons(c[3], p, "CancelAction", "ShowSendGift"); // the gifts' "send back" (nothing in the code calls it: a button)
		foreach (int i in new[] { 4, 5, 6 }) Buttons(c[i], p, "Action", "CancelAction");
		foreach (int i in new[] { 7, 8, 9 }) Buttons(c[i], p, "CancelAction");
		p.GiftDataPrefab = Item("GiftData", typeof(GiftDataScript));
		foreach (GameObject x in c) x.SetActive(false);
		return g;
	}

	// The screens by GUIType index (design.md "GUI indexes"); built once and kept (prefabs survive loads).
	static GameObject[] s_prefabs;
	static readonly Type[][] Screens = {
		new[] { typeof(MainMenuScript), typeof(UITable) }, new[] { typeof(InGameScript), typeof(ChallengeManager), typeof(FastGameManager),
		typeof(LearnGame), typeof(SimulationManager), typeof(UIPlaySoundList) }, new[] { typeof(CategoryScript), typeof(UIPlaySoundList) },
		new[] { typeof(RouletteScript), typeof(UIPlaySoundList) }, new[] { typeof(ResultScript), typeof(UIPlaySoundList) },
		new[] { typeof(SelectFriendWithTypeScript) }, new[] { typeof(SelectFriendScript) }, new[] { typeof(GameTypeScript) },
		new[] { typeof(SelectOpponentScript) }, new[] { typeof(OptionsScript), typeof(UIPlaySound) }, new[] { typeof(GUIScript) },
		new[] { typeof(ResultSimulationScript) }, new[] { typeof(GUIScript) }, new[] { typeof(PerfilScript) }, new[] { typeof(HelpScript) },
		new[] { typeof(PerfilPlayerScript) }, new[] { typeof(GUIScript) }, new[] { typeof(GUIScript) }, new[] { typeof(ChallengeRandomGUI) },
		new[] { typeof(ShopScript) }, new[] { typeof(SendGiroFriendsScript), typeof(UIPlaySound) }, new[] { typeof(PopupPowerupScript) },
		new[] { typeof(PopupNoCoinScript) }, new[] { typeof(PopupNoLifeScript) }, new[] { typeof(PopupPromotialCodeScript) },
		new[] { typeof(AchievementScript) }, new[] { typeof(LeaderboardScript) } };

	// The buttons on each screen that call its script (GUIType index), beside those placed in Wire.
	static readonly string[][] ScreenButtons = {
		new[] { "InitNewGame", "GoToShop", "RechargeLife", "GoToPerfil", "GoToPlayerPerfil", "FreeCoins", "RateApp", "ShareApp" },
		new[] { "VerifyTaps", "ReturnMainMenu" }, new[] { "GoToRoulette", "GoToInGame" }, new[] { "BackMainMenu" },
		new[] { "GoToMainMenu", "PlayAgain" }, new[] { "UpdateListNow", "ClearListNow", "GoToOpponentGUI" }, new[] { "GoToFriendUI" },
		new[] { "FastGame", "ChallengeGame", "CheckLearnSubscription", "InitSimulationReal", "InitSimulationPaused", "GoToHelp", "BackMainMenu" },
		new[] { "RandomOpponent", "FacebookOpponent", "BackGameType" }, new[] { "SignOut", "ChangeLanguage", "GoToPerfil" }, new string[0],
		new[] { "GoToMainMenu", "PlayAgain" }, new string[0], new[] { "GoToOptions", "GoToHelp", "GoToSendGiros", "GoToShop", "ShowAbout",
		"RestorePurchases", "GoToPromotionalCode", "GoToAchievementGUI", "GoToRankingGUI", "GoToPerfilPlayer", "ClosePerfil" },
		new[] { "CloseHelp" }, new[] { "ClosePerfilPlayer" }, new string[0], new string[0], new[] { "ChallengeWithRandomPlayer" },
		new[] { "BuyCoin0", "BuyCoin1", "BuyCoin2", "BuyCoin3", "BuyCoin4", "BuySpin0", "BuySpin1", "BuySpin2", "BuySpin3", "BuySpin4",
		"BuySpin5", "ShowHelpGUI", "CloseShop" }, new[] { "ChageType", "CloseGiro" }, new[] { "CloseGUI" }, new[] { "CloseGUI" },
		new[] { "BuyLife", "CloseGUI" }, new[] { "SendCode", "ClearInput", "CloseGUI" }, new[] { "GoToPerfil" }, new[] { "GoToPerfil" } };

	public static GameObject[] Prefabs()
	{
		if (s_prefabs != null && s_prefabs.All(p => p)) return s_prefabs;
		s_prefabs = new GameObject[Screens.Length];
		for (int i = 0; i < Screens.Length; i++)
		{
			GameObject g = s_prefabs[i] = UnityHost.NewPrefab(((GUIManager.GUIType)i).ToString());
			g.AddComponent<UIPanel>();
			foreach (Type t in Screens[i]) g.AddComponent(t);
			foreach (GUIScript s in g.GetComponents<GUIScript>()) s.m_panelGUI = g.GetComponent<UIPanel>();
			g.AddComponent<GUIHelper>().m_scriptReference = g.GetComponent<GUIScript>();
			Wire(i, g);
			Buttons(g, g.GetComponent<GUIScript>(), ScreenButtons[i]);
			Placeholders.Fill(g);
		}
		return s_prefabs;
	}

	// What each screen's prefab holds beyond blank fields: list-item prefabs, answer buttons, the roulette wheel, handlers.
	static void Wire(int index, GameObject g)
	{
		switch ((GUIManager.GUIType)index)
		{
			case GUIManager.GUIType.MainMenu:
				var menu = g.GetComponent<MainMenuScript>();
				menu.m_matchDataPrefab = Row(Item("MatchData", typeof(MatchDataScript)), "SelectGame");
				menu.m_finishedMatchDataPrefab = Row(Item("FinishedMatchData", typeof(FinishMatchDataScript)), "SelectGame", "CloseFinishedMatchData");
				menu.m_simulationDataPrefab = Row(Item("SimulationData", typeof(SimulationDataScript)), "SelectGame");
				menu.m_sessionPrefab = Item("Session", typeof(SessionScript));
				var session = menu.m_sessionPrefab.GetComponent<SessionScript>(); // its title shows the section's name
				Placeholders.Field(typeof(SessionScript), "localize").SetValue(session, session.m_sessionTitle.gameObject.AddComponent<UILocalize>());
				menu.m_numberOfSession = 5; // the five sections: your turn, waiting, their turn, paused exams, finished
				break;
			case GUIManager.GUIType.InGame:
				var game = g.GetComponent<InGameScript>();
				game.m_optionButtons = Enumerable.Range(1, 4).Select(n => {
					var b = Obj("Answer" + n, g, typeof(AnswerButton), typeof(UIButton)).GetComponent<AnswerButton>();
					b.m_optionIndex = n;
					b.m_buttonColors = new[] { Color.white, new Color(0f, 1f, 0f), new Color(1f, 0f, 0f), new Color(1f, 1f, 0f) }; // default, right, wrong, the right one marked
					b.GetComponent<UIButton>().onClick.Add(new EventDelegate(b, "VerifyAnswerButton"));
					return b; }).ToArray();
				var learn = g.GetComponent<LearnGame>(); // the power-ups (hidden in learn mode) call the quick game's or the challenge's manager
				GameObject powerUps = Part(learn, g, "m_powerUps");
				foreach (string m in new[] { "EliminateTwoAnswersPowerUp", "CorrectAnswerPowerUp", "OvertimePowerUp", "SkipQuestionPowerUp" })
					Button(powerUps, g.GetComponent<ChallengeManager>(), m).onClick.Add(new EventDelegate(g.GetComponent<FastGameManager>(), m));
				GameObject browse = Part(learn, g, "m_learnButtons"); // shown by learn mode
				Buttons(browse, learn, "GoToPreviousQuestion", "GoToNextQuestion");
				browse.SetActive(false);
				foreach (MatchManager m in g.GetComponents<MatchManager>()) { m.m_answerList = game.m_optionButtons; m.enabled = false; }
				Placeholders.Put(game, g, "m_timerComponents[0]");
				game.m_timerComponents[0].AddComponent<TweenScale>();
				Placeholders.Put(game, g, "m_resultObject"); // the answer's result label lies inside the result object
				Placeholders.Put(game, game.m_resultObject, "m_resultLabel");
				break;
			case GUIManager.GUIType.Roulette:
				Wheel(g.GetComponent<RouletteScript>(), g);
				g.GetComponent<RouletteScript>().m_swipeButton = Button(g, g.GetComponent<RouletteScript>(), "RollRoulette");
				break;
			case GUIManager.GUIType.Result:
				var result = g.GetComponent<ResultScript>();
				result.m_resultDataPrefab = Item("ResultData", typeof(ResultDataScript));
				Buttons(Part(result, g, "m_shareObject"), result, "Share");
				break;
			case GUIManager.GUIType.Select_Friends:
				GameObject invite = Item("InviteData", typeof(FriendDataScript));
				invite.GetComponent<FriendDataScript>().m_isInvitableFriend = true;
				invite.GetComponent<FriendDataScript>().m_curToggle.gameObject.SetActive(false); // an invite row has its invite button (IniviteFriend), no toggle
				invite.GetComponent<FriendDataScript>().m_curToggle = null;
				Row(invite, "IniviteFriend");
				g.GetComponent<SelectFriendWithTypeScript>().m_playerDataPrefab = new[] { FriendRow(), invite };
				g.GetComponent<SelectFriendWithTypeScript>().m_nextButton = new[] { Button(g, g.GetComponent<SelectFriendWithTypeScript>(), "GoToConfirm") };
				break;
			case GUIManager.GUIType.Select_Friends_advanced:
				GameObject chosen = FriendRow(); // a chosen friend's close button takes the friend off
				Buttons(Part(chosen.GetComponent<FriendDataScript>(), chosen, "m_closeButton"), chosen.GetComponent<FriendDataScript>(), "DeletePlayerData");
				g.GetComponent<SelectFriendScript>().m_playerDataPrefab = chosen;
				g.GetComponent<SelectFriendScript>().m_nextButton = Button(g, g.GetComponent<SelectFriendScript>(), "GoToConfirm").gameObject;
				break;
			case GUIManager.GUIType.Challenge_Random:
				g.GetComponent<ChallengeRandomGUI>().m_playerDataPrefab = FriendRow();
				break;
			case GUIManager.GUIType.Options:
				var options = g.GetComponent<OptionsScript>();
				Placeholders.Put(options, Obj("ChangeLanguage", g), "m_changeLangLabel");
				options.m_loadProfile = true; // the profile screens show the player's name, e-mail and picture
				Buttons(Part(options, g, "m_facebookButtons[1]"), options, "LoginFacebook"); // 1 = log in
				Buttons(Part(options, g, "debugObjects[0]"), options, "DebugPanel", "ShowDebugAchievement", "DebugWaitOpp", "DebugAbout",
					"DebugSetLanguage", "DebugLevelUp", "DebugResetFaceAchievements");
				break;
			case GUIManager.GUIType.Perfil:
				g.GetComponent<PerfilScript>().m_loadProfile = true;
				break;
			case GUIManager.GUIType.Perfil_Player:
				g.GetComponent<PerfilPlayerScript>().m_loadProfile = true;
				break;
			case GUIManager.GUIType.SendGiro:
				GameObject send = FriendRow();
				var relay = send.AddComponent<SendListToggle>();
				relay.m_row = send.GetComponent<FriendDataScript>();
				relay.m_row.m_curToggle.onChange = new System.Collections.Generic.List<EventDelegate> { new EventDelegate(relay, "Changed") };
				var gifts = g.GetComponent<SendGiroFriendsScript>();
				gifts.m_playerDataPrefab = new[] { send, Row(Item("AskData", typeof(AskGiroDataScript)), "AnswerRequest", "DeleteRequest") };
				gifts.m_tabs = new[] { 0, 1 }.Select(n => Button(g, gifts, "Tab" + n).gameObject.AddComponent<UISprite>()).ToArray();
				gifts.m_nextButton = Button(g, gifts, "SendGiros");
				break;
			case GUIManager.GUIType.Shop:
				Buttons(Part(g.GetComponent<ShopScript>(), g, "m_checkTransactions"), g.GetComponent<ShopScript>(), "CheckPurchases"); // gone when nothing is pending
				break;
			case GUIManager.GUIType.Popup_NoCoin: // the coin packs (after a refused button, or on their own), or the spin packs
				var noCoin = g.GetComponent<PopupNoCoinScript>();
				foreach (int n in new[] { 0, 1 }) Buttons(Part(noCoin, g, "m_containerList[" + n + "]"), noCoin, "BuyCoins1", "BuyCoins2", "BuyCoins3");
				Buttons(Part(noCoin, g, "m_containerList[2]"), noCoin, "BuySpin1", "BuySpin2", "BuySpin3");
				break;
			case GUIManager.GUIType.Achievement:
				GameObject row = Item("AchievementSession", typeof(AchievementSessionScript), typeof(UISprite));
				Obj("Collider", row, typeof(BoxCollider));
				g.GetComponent<AchievementScript>().m_achievementSession = row;
				break;
			case GUIManager.GUIType.About:
			case GUIManager.GUIType.AboutFinished:
				var back = Obj("BackButton", g, typeof(UIButton), typeof(BackButton)).GetComponent<BackButton>();
				back.m_screen = g.GetComponent<GUIScript>();
				back.GetComponent<UIButton>().onClick.Add(new EventDelegate(back, "OnClick"));
				break;
		}
	}

	// The roulette: six categories on a wheel (m_rouletteRotate) with BoxColliders, each placed so that it lies under the
	// pointer (m_targetPoint) when the wheel stands at that category's angle (RouletteScript.ConvertAngle); the scrolled
	// list of categories (m_curContent) lies aside, out of the pointer's ray.
	static void Wheel(RouletteScript r, GameObject g)
	{
		float[] angle = { 240f, 60f, 300f, 0f, 180f, 120f };
		int[] pivot = { 3, 0, 2, 1, 4, 5 };
		GameObject wheel = Obj("m_rouletteRotate", g);
		r.m_rouletteRotate = wheel.transform;
		r.m_rotate = wheel.AddComponent<NGUIRotate>();
		r.m_centralPivot = Obj("m_centralPivot", g).transform;
		r.m_targetPoint = Obj("m_targetPoint", g).transform;
		r.m_targetPoint.localPosition = new Vector3(0f, 100f, 0f);
		r.m_categoryPivot = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject seg = Obj("Category" + i, wheel, typeof(RouletteCategory), typeof(BoxCollider));
			double a = angle[i] * Math.PI / 180;
			seg.transform.localPosition = new Vector3(100f * (float)Math.Sin(a), 100f * (float)Math.Cos(a), 0f);
			seg.GetComponent<BoxCollider>().size = new Vector3(60f, 60f, 10f);
			seg.GetComponent<RouletteCategory>().m_category = (CategoryManager.CategoryType)i;
			seg.GetComponent<RouletteCategory>().m_panelRoot = g.transform;
			r.m_categoryPivot[pivot[i]] = seg.transform;
		}
		GameObject scroll = Obj("m_scroll", g, typeof(UIScrollView));
		scroll.transform.localPosition = new Vector3(5000f, 0f, 0f);
		r.m_scroll = scroll.GetComponent<UIScrollView>();
		r.m_curContent = Obj("m_curContent", scroll, typeof(UIWrapContent)).GetComponent<UIWrapContent>();
		GameObject item = Item("RouletteCategory", typeof(RouletteCategory), typeof(BoxCollider), typeof(UIDragScrollView));
		var cat = item.GetComponent<RouletteCategory>();
		cat.m_bgSprite.gameObject.AddComponent<UIDragScrollView>();
		cat.m_text.gameObject.AddComponent<UIDragScrollView>();
		r.m_categorySessionPrefab = item;
	}

	// The object of owner's field (or "field[i]"), a placeholder made under parent when unset: a part of the prefab that holds buttons.
	static GameObject Part(Component owner, GameObject parent, string spec)
	{
		if (!(Placeholders.Value(owner, spec) is UnityEngine.Object o && o)) Placeholders.Put(owner, parent, spec);
		object v = Placeholders.Value(owner, spec);
		return v as GameObject ?? ((Component)v).gameObject;
	}

	// Buttons under parent whose onClick calls these methods of target, as the inspector wired them.
	static void Buttons(GameObject parent, MonoBehaviour target, params string[] methods)
	{
		foreach (string m in methods) Button(parent, target, m);
	}

	static UIButton Button(GameObject parent, MonoBehaviour target, string method)
	{
		var b = Obj(method, parent, typeof(UIButton)).GetComponent<UIButton>();
		b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	// A list-item prefab with buttons that call its own script.
	static GameObject Row(GameObject item, params string[] methods)
	{
		Buttons(item, item.GetComponents<MonoBehaviour>().First(b => b.GetType().Assembly == typeof(GUIManager).Assembly), methods);
		return item;
	}

	// A friend row whose toggle adds/removes the friend (FriendDataScript.AddRemovePlayer).
	static GameObject FriendRow()
	{
		GameObject g = Item("FriendData", typeof(FriendDataScript));
		var row = g.GetComponent<FriendDataScript>();
		row.m_curToggle.onChange.Add(new EventDelegate(row, "AddRemovePlayer"));
		return g;
	}

	// A list-item prefab, its fields filled.
	static GameObject Item(string name, params Type[] components)
	{
		GameObject g = UnityHost.NewPrefab(name);
		foreach (Type t in components) g.AddComponent(t);
		Placeholders.Fill(g);
		return g;
	}

	static GameObject Obj(string name, GameObject parent, params Type[] components)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		foreach (Type t in components) g.AddComponent(t);
		return g;
	}
}

// The back button of the screens without a script of their own (About 12, AboutFinished 17): back to the main menu.
public class BackButton : MonoBehaviour
{
	public GUIScript m_screen;

	public void OnClick()
	{
		m_screen.CurGUIManager.DestroyGUI(m_screen.m_curType);
		m_screen.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.MainMenu);
	}
}

// The send-spins friend row's toggle: adds or removes the friend from the list of the open SendGiroFriendsScript.
public class SendListToggle : MonoBehaviour
{
	public FriendDataScript m_row;

	public void Changed()
	{
		var screen = FindObjectOfType<SendGiroFriendsScript>();
		if (screen != null) screen.AddToList(m_row);
	}
}
