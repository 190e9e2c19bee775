// Stand-in for the Facebook Unity SDK (6.x surface: FB, FBResult, Facebook.HttpMethod, OGActionType, FacebookDelegate)
// and the Graph API behind it. Plain sign-in service: a few stand-in accounts; $FB_USER (an id or a name, default the
// first) picks the one that logs in, without asking; the other players are its friends, the non-players its invitable
// friends. App requests, achievements, scores and posts live in StubData.Folder/Facebook.json, so what one account
// sends the other receives on its next run. Callbacks are answered at once. No network.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
	public enum OGActionType { Send, AskFor }
	public delegate void FacebookDelegate(FBResult result);
}

public delegate void InitDelegate();

public class FBResult
{
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Error { get; private set; }
	public string Text { get; private set; }
}

public sealed class FB
{
	public class Account { public string id, name, email; public bool player; }

	// The stand-in accounts: the first four play (friends of each other), the last two are invitable friends.
	public static readonly Account[] Accounts =
	{
		new Account { id = "100001", name = "Ana Souza", email = "ana@example.com", player = true },
		new Account { id = "100002", name = "Bruno Lima", email = "bruno@example.com", player = true },
		new Account { id = "100003", name = "Carla Dias", email = "carla@example.com", player = true },
		new Account { id = "100004", name = "Diego Rocha", email = "diego@example.com", player = true },
		new Account { id = "100005", name = "Elisa Martins", email = "elisa@example.com" },
		new Account { id = "100006", name = "Fabio Costa", email = "fabio@example.com" },
	};

	public const string AppId = "YOUR_FACEBOOK_APP_ID";
	// The app's achievements as registered on the developer dashboard: id FB_ACHIEVEMENT_ID_nn, page <name>.html.
	const string AchievementPages = "NovatoCiencias NovatoGeografia NovatoEsportes NovatoEntretenimento NovatoArtes NovatoHistoria " +
		"ProfissionalCiencias ProfissionalGeografia ProfissionalEsportes ProfissionalEntretenimento ProfissionalArtes ProfissionalHistoria " +
		"MestreCiencias MestreGeografia MestreEsportes MestreEntretenimento MestreArtes MestreHistoria owned payback perfectWarrior " +
		"persistent promising skilledNinjaQuickGame thewayofthewarrior unbeatable unbeatableWarrior unbeatableWarriorQuickGame undefeated " +
		"usedToWin accurate comeagain confident consistent dontgiveup goodFight greatWinner hangofit inaroll invincible ninjamaster " +
		"firstwinsChallenge firstwinsQuickgame";
	const string AchievementHost = "http://achievements.example/Achievements/";
	const int AchievementPoints = 10;

	class Request { public string id, from, to, message, title, data, actionType, objectId; public DateTime created; }
	class Store
	{
		public List<string> sessions = new List<string>();
		public long nextId = 5000000001;
		public List<Request> requests = new List<Request>();
		public Dictionary<string, List<string>> achievements = new Dictionary<string, List<string>>();
		public Dictionary<string, int> scores = new Dictionary<string, int>();
		public List<Dictionary<string, string>> posts = new List<Dictionary<string, string>>();
	}
	const string File = "Facebook.json";

	static string folder;
	static bool initialized;
	static Account me;
	static DateTime expires;

	// Memory state belongs to one data folder: a new folder (a test) starts uninitialized and logged out.
	static void Sync()
	{
		if (folder == StubData.Folder)
			return;
		folder = StubData.Folder;
		initialized = false;
		me = null;
	}

	public static bool IsInitialized { get { Sync(); return initialized; } }
	public static bool IsLoggedIn { get { Sync(); return me != null; } }
	public static string UserId { get { Sync(); return me == null ? "" : me.id; } }
	public static string AccessToken { get { Sync(); return me == null ? "" : "standin-token-" + me.id; } }
	public static DateTime AccessTokenExpiresAt { get { Sync(); return me == null ? DateTime.MinValue : expires; } }

	// The account $FB_USER names (id, full or first name), else the first.
	public static Account Chosen()
	{
		string pick = Environment.GetEnvironmentVariable("FB_USER");
		if (!string.IsNullOrEmpty(pick))
			foreach (Account a in Accounts)
				if (a.id == pick || a.name.Equals(pick, StringComparison.OrdinalIgnoreCase) || a.name.Split(' ')[0].Equals(pick, StringComparison.OrdinalIgnoreCase))
					return a;
		return Accounts[0];
	}

	static Account Find(string id) { return Accounts.FirstOrDefault(a => a.id == id); }

	// Init restores the chosen account's session when it logged in before and did not log out (as the SDK keeps its token).
	public static void Init(InitDelegate onInitComplete)
	{
		Sync();
		initialized = true;
		Account chosen = Chosen();
		me = StubData.Load<Store>(File).sessions.Contains(chosen.id) ? chosen : null;
		expires = DateTime.UtcNow.AddDays(60);
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		Sync();
		if (!initialized)
		{
			Answer(callback, null, "FB.Login called before FB.Init");
			return;
		}
		me = Chosen();
		expires = DateTime.UtcNow.AddDays(60);
		Change(s => { if (!s.sessions.Contains(me.id)) s.sessions.Add(me.id); });
		Answer(callback, new { is_logged_in = true, user_id = me.id, access_token = AccessToken }, null);
	}

	public static void Logout()
	{
		Sync();
		if (me != null)
		{
			string id = me.id;
			Change(s => s.sessions.Remove(id));
		}
		me = null;
	}

	// Request dialog for an Open Graph object (send / ask for): answered as sent to every recipient.
	public static void AppRequest(string message, Facebook.OGActionType actionType, string objectId, string[] to, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		SendRequest(message, actionType.ToString().ToLowerInvariant(), objectId, to, data, title, callback);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		SendRequest(message, null, null, to, data, title, callback);
	}

	static void SendRequest(string message, string actionType, string objectId, string[] to, string data, string title, Facebook.FacebookDelegate callback)
	{
		Sync();
		string[] ids = (to ?? new string[0]).Select(t => t.Trim()).Where(t => t.Length > 0).ToArray();
		if (me == null || ids.Length == 0 || ids.Any(t => Find(t) == null))
		{
			Answer(callback, null, me == null ? "An active access token must be used" : "Invalid recipients: " + string.Join(",", to ?? new string[0]));
			return;
		}
		string requestId = null;
		Change(s =>
		{
			requestId = (s.nextId++).ToString();
			foreach (string t in ids)
				s.requests.Add(new Request { id = requestId + "_" + t, from = me.id, to = t, message = message, title = title, data = data, actionType = actionType, objectId = objectId, created = DateTime.UtcNow });
		});
		Answer(callback, new { request = requestId, to = ids }, null);
	}

	// Feed dialog: the post is kept and answered as published.
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", Facebook.FacebookDelegate callback = null)
	{
		Sync();
		if (me == null)
		{
			Answer(callback, null, "An active access token must be used");
			return;
		}
		string postId = null;
		Change(s =>
		{
			postId = me.id + "_" + s.nextId++;
			s.posts.Add(new Dictionary<string, string> { { "id", postId }, { "from", me.id }, { "to", string.IsNullOrEmpty(toId) ? me.id : toId }, { "link", link }, { "name", linkName }, { "caption", linkCaption }, { "description", linkDescription }, { "picture", picture } });
		});
		Answer(callback, new { post_id = postId }, null);
	}

	// The Graph API: the paths the game reads and writes.
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Sync();
		string error = null;
		object answer = null;
		try
		{
			answer = Graph(query ?? "", method, formData ?? new Dictionary<string, string>());
		}
		catch (GraphError e)
		{
			error = e.Message;
		}
		Answer(callback, answer, error);
	}

	class GraphError : Exception { public GraphError(string message) : base(message) { } }

	static object Graph(string query, Facebook.HttpMethod method, Dictionary<string, string> form)
	{
		string[] parts = query.Split(new[] { '?' }, 2);
		string path = parts[0].Trim('/');
		Dictionary<string, string> args = new Dictionary<string, string>(form);
		if (parts.Length > 1)
			foreach (string pair in parts[1].Split('&'))
			{
				string[] kv = pair.Split(new[] { '=' }, 2);
				args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
			}
		string[] seg = path.Split('/');
		if (seg[0] == "me")
		{
			if (me == null)
				throw new GraphError("An active access token must be used to query information about the current user.");
			seg[0] = me.id;
		}
		int limit;
		if (!args.ContainsKey("limit") || !int.TryParse(args["limit"], out limit))
			limit = 25;
		Store store = StubData.Load<Store>(File);
		Account user = Find(seg[0]);
		string what = seg.Length > 1 ? seg[1] : null;
		bool self = me != null && user == me;

		if (seg[0] == AppId && what == "achievements" && method == Facebook.HttpMethod.GET)
			return new { data = AppAchievements().Take(limit) };
		if (self && seg.Length == 1 && method == Facebook.HttpMethod.GET)
			return new { id = me.id, name = me.name, email = me.email };
		if (seg.Length == 1 && method == Facebook.HttpMethod.GET && AppAchievements().Any(a => (string)a["id"] == seg[0]))
			return AppAchievements().First(a => (string)a["id"] == seg[0]);
		if (seg.Length == 1 && method == Facebook.HttpMethod.DELETE && store.requests.Any(q => q.id == seg[0] && me != null && q.to == me.id))
		{
			Change(s => s.requests.RemoveAll(q => q.id == seg[0]));
			return new { success = true };
		}
		if (user != null && what == "picture" && method == Facebook.HttpMethod.GET)
			return new { data = new { url = "https://graph.facebook.example/" + user.id + "/picture.png", is_silhouette = true, width = 50, height = 50 } };
		if (self && what == "friends" && method == Facebook.HttpMethod.GET)
			return new { data = Accounts.Where(a => a.player && a != me).Take(limit).Select(Person) };
		if (self && what == "invitable_friends" && method == Facebook.HttpMethod.GET)
			return new { data = Accounts.Where(a => !a.player).Take(limit).Select(Person) };
		if (self && what == "apprequests" && method == Facebook.HttpMethod.GET)
			return new { data = store.requests.Where(q => q.to == me.id).Take(limit).Select(RequestJson) };
		if (self && what == "achievements")
			return Achievements(store, method, args);
		if (self && what == "scores" && method == Facebook.HttpMethod.POST)
		{
			int score;
			if (!args.ContainsKey("score") || !int.TryParse(args["score"], out score))
				throw new GraphError("(#100) Param score must be an integer");
			Change(s => s.scores[me.id] = score);
			return new { success = true };
		}
		if (self && what != null && what.Contains(":") && method == Facebook.HttpMethod.POST)
		{
			// An Open Graph action (namespace:action), kept as a post of the user.
			string postId = null;
			Change(s =>
			{
				postId = (s.nextId++).ToString();
				Dictionary<string, string> post = new Dictionary<string, string>(args) { { "id", postId }, { "from", me.id }, { "action", what } };
				s.posts.Add(post);
			});
			return new { id = postId };
		}
		throw new GraphError("(#803) Unsupported " + method + " request: " + query);
	}

	static object Achievements(Store store, Facebook.HttpMethod method, Dictionary<string, string> args)
	{
		List<string> mine = store.achievements.ContainsKey(me.id) ? store.achievements[me.id] : new List<string>();
		if (method == Facebook.HttpMethod.GET)
			return new { data = mine.Select(url => AppAchievements().FirstOrDefault(a => (string)a["url"] == url)).Where(a => a != null).Select(a => new { id = me.id + "_" + a["id"], from = Person(me), data = new { achievement = a } }) };
		string achievementUrl = args.ContainsKey("achievement") ? args["achievement"] : null;
		if (AppAchievements().All(a => (string)a["url"] != achievementUrl))
			throw new GraphError("(#3502) Object at achievement URL is not of type game.achievement");
		if (method == Facebook.HttpMethod.POST)
		{
			if (mine.Contains(achievementUrl))
				throw new GraphError("(#3501) User is already associated to the game.achievement object");
			Change(s => { if (!s.achievements.ContainsKey(me.id)) s.achievements[me.id] = new List<string>(); s.achievements[me.id].Add(achievementUrl); });
			return new { id = me.id + "_" + AppAchievements().First(a => (string)a["url"] == achievementUrl)["id"] };
		}
		Change(s => { if (s.achievements.ContainsKey(me.id)) s.achievements[me.id].Remove(achievementUrl); });
		return new { success = true };
	}

	static IEnumerable<JObject> AppAchievements()
	{
		string[] pages = AchievementPages.Split(' ');
		for (int i = 0; i < pages.Length; i++)
			yield return JObject.FromObject(new
			{
				id = "FB_ACHIEVEMENT_ID_" + (i + 1).ToString("00"),
				url = AchievementHost + pages[i] + ".html",
				type = "game.achievement",
				title = pages[i],
				description = pages[i],
				data = new { points = AchievementPoints },
				application = new { id = AppId, name = "Trivia Ninja" },
				context = new { display_order = i },
			});
	}

	static object Person(Account a)
	{
		return new { id = a.id, name = a.name, picture = new { data = new { url = "https://graph.facebook.example/" + a.id + "/picture.png", is_silhouette = true } } };
	}

	static object RequestJson(Request r)
	{
		Account from = Find(r.from), to = Find(r.to);
		return new
		{
			id = r.id,
			application = new { id = AppId, name = "Trivia Ninja" },
			from = new { id = from.id, name = from.name },
			to = new { id = to.id, name = to.name },
			message = r.message,
			data = r.data,
			action_type = r.actionType,
			@object = r.objectId == null ? null : new { id = r.objectId, title = r.objectId, type = "trivia_ninja:item" },
			created_time = r.created.ToString("yyyy-MM-dd'T'HH:mm:ss+0000"),
		};
	}

	static void Change(Action<Store> change)
	{
		Store store = StubData.Load<Store>(File);
		change(store);
		StubData.Save(File, store);
	}

	static void Answer(Facebook.FacebookDelegate callback, object answer, string error)
	{
		if (callback != null)
			callback(new FBResult(answer == null ? "" : JsonConvert.SerializeObject(answer, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), error));
	}
}
