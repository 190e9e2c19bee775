// Stand-in for Unity (UnityEngine): the player loop and the host side. UnityHost is for play/ and tests only (src/ never
// calls it): it registers scene builders, runs frames at a fixed step, presses keys and lists objects. Engine (internal)
// sends the messages by reflection in Unity's order, destroys at the end of the frame and loads levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		public static float FixedStep = 0.05f;                    // game seconds per frame (Time.deltaTime)
		public static List<string> GuiLabels = new List<string>(); // GUI.Label texts of the last frame
		public static List<string> Errors = new List<string>();    // exceptions and Debug.LogError(s) caught from scripts
		public static bool QuitRequested;                          // set by Application.Quit()

		// The builder creates the scene's objects; their Awake/OnEnable run once it returns.
		public static void RegisterScene(string name, Action build) { Engine.Scenes[name] = build; }

		// As Application.LoadLevel; done at once when called from outside a frame.
		public static void LoadScene(string name) { Application.LoadLevel(name); }

		// Each frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, then destroys and level loads.
		public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Engine.Frame(); }
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FixedStep - 1e-4)); }

		// Input.GetKeyDown(key) is true during the next frame.
		public static void PressKey(KeyCode key) { Input.m_next.Add(key); }

		public static List<GameObject> ActiveObjects() { return Engine.Live.Where(g => !g.m_destroyed && g.activeInHierarchy).ToList(); }

		// An asset object: no messages, not in the scene, survives loads. Objects parented under it are part of it.
		// Instantiate makes live clones.
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		// Destroys every object (DontDestroyOnLoad ones too); clears keys, time, errors, GUI labels, the quit flag and
		// the cached PlayerPrefs (they are read again from the data folder).
		public static void Reset()
		{
			Engine.Call(() => { foreach (GameObject g in Engine.Live.Where(g => g.transform.m_parent == null).ToList()) Engine.DestroyNow(g); });
			Engine.Live.Clear();
			Engine.DestroyQueue.Clear();
			Engine.PendingLevel = null;
			Coroutines.All.Clear();
			Input.m_now.Clear();
			Input.m_next.Clear();
			Time.Reset();
			PlayerPrefs.Forget();
			Errors.Clear();
			GuiLabels.Clear();
			QuitRequested = false;
		}
	}

	static class Engine
	{
		internal static readonly List<GameObject> Live = new List<GameObject>();  // scene objects, in creation order
		internal static readonly List<Object> DestroyQueue = new List<Object>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static int Depth;   // > 0 while scripts run (a frame or a host call): Destroy and LoadLevel wait for its end
		internal static int Defer;   // > 0 while a scene is built or a clone made: Awake/OnEnable wait for its end
		internal static string PendingLevel;
		internal static AsyncOperation PendingOp;
		static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void Call(Action action)
		{
			Depth++;
			try { action(); }
			finally { Depth--; }
			if (Depth == 0) EndOfFrame();
		}

		internal static void Frame()
		{
			Time.Advance();
			Input.m_now = Input.m_next;
			Input.m_next = new HashSet<KeyCode>();
			Depth++;
			try
			{
				foreach (MonoBehaviour b in Running(false)) { b.m_started = true; Message(b, "Start"); }
				foreach (MonoBehaviour b in Running(true)) Message(b, "FixedUpdate");
				foreach (MonoBehaviour b in Running(true)) Message(b, "Update");
				Coroutines.Resume();
				foreach (MonoBehaviour b in Running(true)) Message(b, "LateUpdate");
				UnityHost.GuiLabels.Clear();
				foreach (MonoBehaviour b in Running(true)) Message(b, "OnGUI");
			}
			finally { Depth--; }
			EndOfFrame();
		}

		// Enabled behaviours of active objects, started or not yet; each is checked again when its turn comes.
		static IEnumerable<MonoBehaviour> Running(bool started)
		{
			foreach (GameObject g in Live.ToList())
				foreach (MonoBehaviour b in g.m_components.OfType<MonoBehaviour>().ToList())
					if (b.m_on && !b.m_destroyed && b.m_started == started && !g.m_asset && g.activeInHierarchy) yield return b;
		}

		static void EndOfFrame()
		{
			Depth++;
			try
			{
				while (true)
				{
					if (DestroyQueue.Count > 0)
					{
						var queue = DestroyQueue.ToList();
						DestroyQueue.Clear();
						foreach (Object o in queue) DestroyNow(o);
					}
					else if (PendingLevel != null)
					{
						string level = PendingLevel;
						PendingLevel = null;
						LoadNow(level);
					}
					else break;
				}
			}
			finally { Depth--; }
		}

		internal static void LoadNow(string name)
		{
			AsyncOperation op = PendingOp;
			PendingOp = null;
			if (!Scenes.TryGetValue(name, out Action build))
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else
			{
				foreach (GameObject g in Live.Where(g => g.transform.m_parent == null && !g.m_keep).ToList()) DestroyNow(g);
				Defer++;
				try { build(); }
				catch (Exception e) { Report(e); }
				finally { Defer--; }
				Flush();
			}
			if (op != null) op.isDone = true;
		}

		// Awake/OnEnable/OnDisable as the object's state asks (nothing while deferred: Flush does it after).
		internal static void Refresh(Component c)
		{
			if (Defer > 0 || !(c is MonoBehaviour b) || b.m_destroyed) return;
			GameObject g = b.m_gameObject;
			if (g == null || g.m_asset || g.m_destroyed) return;
			if (Depth == 0) { Call(() => Refresh(c)); return; }
			if (!g.activeInHierarchy) Coroutines.Stop(co => co.m_owner == b);
			if (g.activeInHierarchy && !b.m_awoken)
			{
				b.m_awoken = true;
				Message(b, "Awake");
				if (b.m_destroyed) return;
			}
			bool on = b.m_awoken && b.m_enabled && g.activeInHierarchy;
			if (on && !b.m_on) { b.m_on = true; Message(b, "OnEnable"); }
			else if (!on && b.m_on) { b.m_on = false; Message(b, "OnDisable"); }
		}

		internal static void RefreshTree(GameObject g)
		{
			if (Defer > 0 || g.m_asset) return;
			Call(() => { foreach (GameObject o in g.Tree()) foreach (Component c in o.m_components.ToList()) Refresh(c); });
		}

		internal static void Flush()
		{
			if (Defer > 0) return;
			Call(() => { foreach (GameObject o in Live.ToList()) foreach (Component c in o.m_components.ToList()) Refresh(c); });
		}

		// A parent change: under an asset the object becomes part of it; under a scene object, live.
		internal static void Reparented(GameObject g)
		{
			Transform p = g.transform.m_parent;
			bool asset = p != null && p.m_gameObject.m_asset;
			if (asset != g.m_asset)
				foreach (GameObject o in g.Tree())
				{
					o.m_asset = asset;
					if (asset) Live.RemoveRef(o); else Live.Add(o);
				}
			RefreshTree(g);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				List<GameObject> tree = g.Tree();
				var all = tree.SelectMany(x => x.m_components).OfType<MonoBehaviour>().ToList();
				foreach (MonoBehaviour b in all) Disable(b);
				foreach (MonoBehaviour b in all) if (b.m_awoken && !b.m_destroyed) Message(b, "OnDestroy");
				foreach (GameObject x in tree)
				{
					foreach (Component c in x.m_components) c.m_destroyed = true;
					x.m_destroyed = true;
					Live.RemoveRef(x);
				}
				g.transform.m_parent?.m_children.RemoveRef(g.transform);
			}
			else if (o is Transform) Debug.LogWarning("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					Disable(b);
					if (b.m_awoken) Message(b, "OnDestroy");
				}
				c.m_destroyed = true;
				c.m_gameObject.m_components.RemoveRef(c);
			}
			else o.m_destroyed = true;
		}

		static void Disable(MonoBehaviour b)
		{
			Coroutines.Stop(co => co.m_owner == b);
			if (b.m_on) { b.m_on = false; Message(b, "OnDisable"); }
		}

		// Calls a parameterless message whatever its visibility; an IEnumerator result runs as a coroutine.
		internal static void Message(MonoBehaviour b, string name)
		{
			if (b.m_destroyed) return;
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m == null) return;
			try
			{
				if (m.Invoke(b, null) is IEnumerator e) Coroutines.Start(b, e, null);
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (Methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
			return Methods[key] = found;
		}

		// By reference: Object.Equals, as Unity's, holds any two destroyed objects equal.
		internal static void RemoveRef<T>(this List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		// As Unity: a script's exception is logged and the game goes on.
		internal static void Report(Exception e)
		{
			string[] stack = (e.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd()).Where(l => l.Length > 0 && !l.Contains(" System.Reflection.")).ToArray();
			UnityHost.Errors.Add(e.GetType().Name + ": " + e.Message + (stack.Length == 0 ? "" : " (" + stack[0].Trim() + ")"));
			Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + string.Join("\n", stack));
		}
	}
}
