// Stand-in for Unity (UnityEngine): engine services. Application (levels, paths, language, quit), Time, Input and KeyCode,
// Screen, PlayerPrefs (JSON in the data folder), Debug, GUI (labels kept for the host), Physics.RaycastAll over
// BoxColliders, WWW (local files, real HTTP; the promo-code hosts are answered by PromoCodeServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		static string s_dataPath;

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// English unless $TRIVIA_LANGUAGE names another SystemLanguage.
		public static SystemLanguage systemLanguage
		{
			get { return Enum.TryParse(Environment.GetEnvironmentVariable("TRIVIA_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English; }
		}

		// The game's src/Assets: $TRIVIA_ASSETS, else found walking up from the program's and the current folder.
		public static string dataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("TRIVIA_ASSETS");
				if (!string.IsNullOrEmpty(env)) return env;
				if (s_dataPath == null)
					foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
						for (DirectoryInfo d = new DirectoryInfo(start); d != null && s_dataPath == null; d = d.Parent)
							if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets"))) s_dataPath = Path.Combine(d.FullName, "src", "Assets");
				return s_dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
			}
		}

		public static void Quit() { UnityHost.QuitRequested = true; }
		public static void OpenURL(string url) { Console.Error.WriteLine("[OpenURL] " + url); }

		// Destroys every object not kept by DontDestroyOnLoad, then runs the scene's builder; at the end of the frame
		// when called during one.
		public static void LoadLevel(string name)
		{
			if (Engine.Depth > 0) Engine.PendingLevel = name;
			else Engine.Call(() => Engine.LoadNow(name));
		}
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation();
			Engine.PendingOp = op;
			LoadLevel(levelName);
			return op;
		}
	}

	public static class Time
	{
		internal static double m_time;
		static int s_frame;

		public static float deltaTime { get { return UnityHost.FixedStep; } }
		public static float fixedDeltaTime { get { return UnityHost.FixedStep; } }
		public static int frameCount { get { return s_frame; } }

		internal static void Advance() { s_frame++; m_time += deltaTime; }
		internal static void Reset() { s_frame = 0; m_time = 0; }
	}

	public enum KeyCode
	{
		Escape = 27, Alpha1 = 49, A = 97, RightArrow = 275, LeftArrow = 276, F1 = 282, Menu = 319
	}

	public static class Input
	{
		internal static HashSet<KeyCode> m_now = new HashSet<KeyCode>(), m_next = new HashSet<KeyCode>();
		public static bool multiTouchEnabled { get; set; }
		public static bool GetKeyDown(KeyCode key) { return m_now.Contains(key); }
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
	}

	// Kept in the data folder as PlayerPrefs.json; every change is written at once.
	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.json";
		sealed class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}
		static Store s_store;
		static string s_folder;

		static Store S
		{
			get
			{
				if (s_store == null || s_folder != StubData.Folder) { s_folder = StubData.Folder; s_store = StubData.Load<Store>(File); }
				return s_store;
			}
		}
		internal static void Forget() { s_store = null; }

		static void Set<T>(Dictionary<string, T> into, string key, T value) { DeleteKey(key, false); into[key] = value; Save(); }
		static T Get<T>(Dictionary<string, T> from, string key, T defaultValue) { return from.TryGetValue(key, out T v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Set(S.Ints, key, value); }
		public static void SetString(string key, string value) { Set(S.Strings, key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(S.Ints, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(S.Strings, key, defaultValue); }
		public static bool HasKey(string key) { return S.Ints.ContainsKey(key) || S.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { DeleteKey(key, true); }
		static void DeleteKey(string key, bool save) { S.Ints.Remove(key); S.Strings.Remove(key); if (save) Save(); }
		public static void Save() { StubData.Save(File, S); }
	}

	// Log and LogWarning go to stderr when $TRIVIA_LOG is set; errors always, and into UnityHost.Errors.
	public static class Debug
	{
		static bool Verbose { get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TRIVIA_LOG")); } }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { if (Verbose) Console.Error.WriteLine(Text(message)); }
		public static void LogWarning(object message) { if (Verbose) Console.Error.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { UnityHost.Errors.Add(Text(message)); Console.Error.WriteLine("Error: " + Text(message)); }
		public static void Break() { }
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		// The texts of the frame's labels are kept in UnityHost.GuiLabels (cleared before each frame's OnGUI).
		public static void Label(Rect position, string text) { UnityHost.GuiLabels.Add(text); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider?.transform; } }
	}

	public static class Physics
	{
		// The enabled BoxColliders of active objects whose world box (center, size, through the transforms) the ray crosses,
		// nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 dir = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (GameObject g in UnityHost.ActiveObjects())
				foreach (BoxCollider box in g.m_components.OfType<BoxCollider>().Where(b => b.enabled && !b.m_destroyed))
				{
					Transform t = box.transform;
					Vector3 s = t.lossyScale;
					if (s.x == 0 || s.y == 0 || s.z == 0) continue;
					// The transform is affine, so the ray's parameter (world distance along dir) is kept in local space.
					Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformPoint(origin + dir) - o;
					Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
					double near = 0, far = maxDistance;
					bool miss = false;
					for (int i = 0; i < 3 && !miss; i++)
					{
						double oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
						double lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
						if (Math.Abs(di) < 1e-12) { miss = oi < lo || oi > hi; continue; }
						double t1 = (lo - oi) / di, t2 = (hi - oi) / di;
						near = Math.Max(near, Math.Min(t1, t2));
						far = Math.Min(far, Math.Max(t1, t2));
						miss = near > far;
					}
					if (!miss) hits.Add(new RaycastHit { collider = box, distance = (float)near, point = origin + dir * (float)near });
				}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	// Reads local files (plain paths and file://) at once; http(s) is fetched in the background (isDone when over),
	// except the promo-code hosts, which PromoCodeServer answers (always a refusal).
	public class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool m_done;
		byte[] m_bytes;
		string m_error;

		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					var uri = new Uri(url);
					if (PromoCodeServer.Handles(uri)) Done(Encoding.UTF8.GetBytes(PromoCodeServer.Answer(uri)), null);
					else Task.Run(() => Fetch(uri));
					return;
				}
				string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
				if (!System.IO.File.Exists(path)) Done(null, "Couldn't open file " + path);
				else Done(System.IO.File.ReadAllBytes(path), null);
			}
			catch (Exception e) { Done(null, e.Message); }
		}

		async Task Fetch(Uri uri)
		{
			try
			{
				using (HttpResponseMessage r = await s_http.GetAsync(uri))
					Done(await r.Content.ReadAsByteArrayAsync(), r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e) { Done(null, e.InnerException?.Message ?? e.Message); }
		}

		void Done(byte[] bytes, string error) { m_bytes = bytes; m_error = error; m_done = true; }

		public bool isDone { get { return m_done; } }
		public string error { get { return m_done ? m_error : null; } }
		public string text
		{
			get
			{
				if (!m_done || m_bytes == null) return "";
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public void Dispose() { }

		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
