// The start (play/): does the host's part in place of Unity's player. Loads the "init" scene, runs frames at a fixed
// step and reads commands, one a line, from standard input (a person typing or a file piped in); after each command it
// runs a second of game time and prints the screen. Player is also the way tests drive the game as a person would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Console.Write(Player.Start());
		string line;
		while (!Player.Ended && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line.Trim());
			Console.Write(Player.Execute(line));
		}
	}
}

public static class Player
{
	public const string Help = "commands: show | click <Script>[#n].<Method> | type <Script>[#n].<field> <text> | " +
		"toggle <Script>[#n].<field> | key <KeyCode> | wait <seconds> | quit";
	static bool s_quit;
	public static bool Ended { get { return s_quit || UnityHost.QuitRequested; } }

	// Registers the scenes, loads "init" and lets a second pass; returns the screen.
	public static string Start()
	{
		s_quit = false;
		Scenes.Register();
		UnityHost.LoadScene("init");
		UnityHost.RunSeconds(1f);
		return Screen();
	}

	// Runs one command line, then a second of game time; returns the screen and the errors the game newly recorded.
	public static string Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return "";
		int errors = UnityHost.Errors.Count;
		string[] w = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = w[0].ToLowerInvariant(), rest = line.Substring(w[0].Length).Trim();
		try
		{
			switch (verb)
			{
				case "show": return Screen();
				case "quit": s_quit = true; return "";
				case "help": return Help + "\n";
				case "key": UnityHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
				case "wait": UnityHost.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return Screen() + Errors(errors);
				case "click": Click(rest); break;
				case "type": Type(w[1], w.Length > 2 ? w[2] : ""); break;
				case "toggle": Toggle(w[1]); break;
				default: return "unknown command '" + verb + "'. " + Help + "\n";
			}
		}
		catch (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			return "error: " + e.Message + "\n";
		}
		UnityHost.RunSeconds(1f);
		return Screen() + Errors(errors);
	}

	static string Errors(int from)
	{
		var sb = new StringBuilder();
		foreach (string e in UnityHost.Errors.Skip(from))
			sb.Append("! ").Append(e.Length > 240 ? e.Substring(0, 240) + "..." : e).Append('\n');
		return sb.ToString();
	}

	// click: presses the active button whose onClick calls that method of the n-th active object with that script (as the
	// scene and prefabs wired it). The press runs inside a frame (destroys and level loads wait for its end).
	static void Click(string target)
	{
		Component c = Find(target, out string method);
		UIButton button = UnityHost.ActiveObjects().Select(g => g.GetComponent<UIButton>())
			.FirstOrDefault(b => b != null && b.onClick.Any(d => d.target == c && d.methodName == method));
		if (button == null) throw new Exception("there is no button " + target + " on the screen");
		if (!button.isEnabled) throw new Exception("the button " + target + " is disabled");
		if (Behind(button.gameObject)) throw new Exception("the popup is in front of the button " + target);
		InFrame(button, button.OnClick);
	}

	// type: sets that UIInput's value, or that label's text (and the input on it).
	static void Type(string target, string text)
	{
		object o = Member(target);
		if (o is UIInput input) input.value = text;
		else if (o is UILabel label)
		{
			label.text = text;
			UIInput on = label.GetComponent<UIInput>();
			if (on != null) on.value = text;
		}
		else throw new Exception(target + " is not a UIInput or UILabel");
	}

	// toggle: flips that UIToggle or UISlider; its onChange handlers run with `current` set.
	static void Toggle(string target)
	{
		object o = Member(target);
		if (o is UIToggle t) InFrame(t, () => t.value = !t.value);
		else if (o is UIProgressBar s) InFrame(s, () => s.value = s.value >= 0.5f ? 0f : 1f);
		else throw new Exception(target + " is not a UIToggle or UISlider");
	}

	// The value of <Script>[#n].<field>[[i]].
	static object Member(string target)
	{
		Component c = Find(target, out string field);
		object v = Placeholders.Value(c, field);
		if (v == null || (v is UnityEngine.Object u && !u)) throw new Exception(target + " is not set");
		return v;
	}

	// <Script>[#n].<member>: the script on the n-th (from 1) active object that has it.
	static Component Find(string target, out string member)
	{
		int dot = target.IndexOf('.');
		if (dot < 0) throw new Exception("expected <Script>[#n].<member>, got '" + target + "'");
		member = target.Substring(dot + 1);
		string[] s = target.Substring(0, dot).Split('#');
		int n = s.Length > 1 ? int.Parse(s[1]) : 1;
		System.Type type = ScriptType(s[0]) ?? throw new Exception("no script " + s[0]);
		List<Component> found = UnityHost.ActiveObjects().Select(g => g.GetComponent(type)).Where(x => x != null).ToList();
		if (n < 1 || n > found.Count) throw new Exception("no active " + s[0] + "#" + n + " (" + found.Count + " active)");
		return found[n - 1];
	}

	static System.Type ScriptType(string name)
	{
		foreach (Assembly a in new[] { typeof(GUIManager).Assembly, typeof(UILabel).Assembly, typeof(Player).Assembly })
		{
			System.Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
			if (t != null) return t;
		}
		return null;
	}

	// A shown popup lies in front of every other button.
	static bool Behind(GameObject g)
	{
		GUIPopupManager popup = GUIPopupManager.GetInstance();
		return popup != null && popup.IsShow && !g.transform.IsChildOf(popup.transform);
	}

	// Runs the action inside a frame (as the engine runs a coroutine's step) on that active component; script exceptions
	// are caught and recorded as Unity does.
	static void InFrame(MonoBehaviour host, Action action)
	{
		host.StartCoroutine(Step(action));
	}

	static IEnumerator Step(Action action)
	{
		try { action(); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		yield break;
	}

	// The screen: each shown GUI of GUIManager, the popup when shown, the login screens of "init", the debug overlay.
	public static string Screen()
	{
		var sb = new StringBuilder();
		List<GameObject> active = UnityHost.ActiveObjects();
		var order = new Dictionary<Component, string>();
		foreach (var group in active.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.GetType().Assembly != typeof(UILabel).Assembly).GroupBy(b => b.GetType()))
		{
			int i = 0;
			foreach (MonoBehaviour b in group) order[b] = group.Key.Name + "#" + ++i;
		}
		GUIManager manager = UnityEngine.Object.FindObjectOfType<GUIManager>();
		if (manager != null)
			for (int i = 0; i < 27; i++)
			{
				UIPanel p = manager.GetGUI(i);
				if (p != null && p.gameObject.activeInHierarchy) Block(sb, i + " " + (GUIManager.GUIType)i, p.gameObject, order);
			}
		GUIPopupManager popup = GUIPopupManager.GetInstance();
		if (popup != null && popup.IsShow) Block(sb, "popup " + popup.MyType, popup.gameObject, order);
		if (UnityEngine.Object.FindObjectOfType<PlayServicesMenu>() is PlayServicesMenu play) Block(sb, "Play Games", play.gameObject, order);
		EmailLoginScript login = UnityEngine.Object.FindObjectOfType<EmailLoginScript>();
		if (login != null) Block(sb, "e-mail login", login.gameObject, order);
		else if (UnityEngine.Object.FindObjectOfType<Init>() is Init init) Block(sb, "init (log in: click Init.Initialize = Facebook, click Init.ShowLoginEmailGUI = e-mail)", init.gameObject, order);
		if (UnityHost.GuiLabels.Count > 0) sb.Append("== debug overlay ==\n").Append(string.Join("\n", UnityHost.GuiLabels.Select(l => "  " + l))).Append('\n');
		return sb.ToString();
	}

	static void Block(StringBuilder sb, string title, GameObject root, Dictionary<Component, string> order)
	{
		var scripts = root.GetComponents<MonoBehaviour>().Where(b => b.GetType().Assembly == typeof(GUIManager).Assembly).ToList();
		sb.Append("== ").Append(title).Append(" [").Append(string.Join(", ", scripts.Select(s => s.GetType().Name))).Append("] ==\n");
		foreach (GameObject g in Placeholders.Tree(root).Where(x => x.activeInHierarchy))
		{
			string text = null, kind = "";
			if (g.GetComponent<UIInput>() is UIInput input) { text = input.value; kind = " [input]"; }
			else if (g.GetComponent<UILabel>() is UILabel label && !string.IsNullOrEmpty(label.text)) text = label.text;
			else if (g.GetComponent<UIToggle>() is UIToggle t) { text = t.value ? "on" : "off"; kind = " [toggle]"; }
			else if (g.GetComponent<UIProgressBar>() is UIProgressBar s && !(s is UIScrollBar)) { text = s.value.ToString("0.##"); kind = " [slider]"; }
			if (text == null) continue;
			string owner = "";
			for (Transform t = g.transform; t != null && t.gameObject != root; t = t.parent)
			{
				Component row = t.GetComponents<MonoBehaviour>().FirstOrDefault(order.ContainsKey);
				if (row != null) { owner = order[row] + " "; break; }
			}
			sb.Append("  ").Append(owner).Append(g.name).Append(kind).Append(": ").Append(text.Replace("\n", " / ")).Append('\n');
		}
		// the wired buttons: Script.Method, Script#n.Method where several objects have that script; (off) when disabled
		var buttons = Placeholders.Tree(root).Where(x => x.activeInHierarchy).Select(x => x.GetComponent<UIButton>()).Where(b => b != null)
			.SelectMany(b => b.onClick.Where(d => d.target && order.ContainsKey(d.target)).Select(d =>
				(order.Keys.Count(k => k.GetType() == d.target.GetType()) > 1 ? order[d.target] : d.target.GetType().Name) + "." + d.methodName + (b.isEnabled ? "" : "(off)")));
		sb.Append("  buttons: ").Append(Behind(root) ? "(behind the popup)" : string.Join(" ", buttons.Distinct())).Append('\n');
	}
}
