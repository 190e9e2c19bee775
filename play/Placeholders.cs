// The start (play/): does the host's part in place of Unity's editor. Every object field of the game's scripts that the
// scene and prefab table leaves unset gets a blank placeholder of its type, as a child named after the field, as if the
// prefab had been filled in the editor; arrays are as long as the scripts index them. Missing art is a blank Texture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Placeholders
{
	// Array lengths: the highest index each script uses + 1 ("Type.field", or ".field" for any script); others get Default.
	const int Default = 6;
	static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
	{
		{ "GUIPopupManager.Containers", 10 }, { "GUIPopupManager.Title", 5 }, { "GUIPopupManager.Message", 7 },
		{ "GUIPopupManager.m_labelUpdatableByConstants", 6 }, { "PopupPromotialCodeScript.m_labelUpdatableByConstants", 4 },
		{ "PerfilScript.m_labelUpdatableByConstants", 1 }, { "PopupNoLifeScript.m_labelUpdatableByConstants", 3 },
		{ "PopupPowerupScript.m_labelUpdatableByConstants", 7 }, { "PerfilPlayerScript.m_labelUpdatableByConstants", 11 },
		{ "PopupNoCoinScript.m_labelUpdatableByConstants", 2 }, { "HelpScript.m_labelUpdatableByConstants", 27 },
		{ "CategoryScript.m_labelUpdatableByConstants", 2 }, { "ChallengeRandomGUI.m_labelUpdatableByConstants", 3 },
		{ "SendGiroFriendsScript.m_labelUpdatableByConstants", 4 }, { "RouletteScript.m_labelUpdatableByConstants", 2 },
		{ "SelectFriendScript.m_labelUpdatableByConstants", 6 }, { "ShopScript.m_labelUpdatableByConstants", 16 },
		{ "AchievementScript.m_labelUpdatableByConstants", 3 }, { "SelectFriendWithTypeScript.m_labelUpdatableByConstants", 5 },
		{ "ResultScript.m_labelUpdatableByConstants", 4 }, { ".m_labelUpdatableByConstants", 0 }, { ".m_fadeComponents", 0 },
		{ "AnswerButton.m_buttonColors", 4 }, { "AnswerButton.m_textColors", 3 }, { "CategoryScript.m_spriteList", 4 },
		{ "CategoryScript.m_shadowColors", 2 }, { "GiftDataScript.m_giftLabel", 2 }, { "MainMenuScript.m_powerUpsLabels", 4 },
		{ "MatchDataScript.m_winCounter", 1 }, { "MatchDataScript.m_loseCounter", 1 }, { ".m_sessionColors", 5 },
		{ "OptionsScript.m_facebookButtons", 2 }, { "OptionsScript.m_allSlider", 4 }, { "OptionsScript.m_allSliderBg", 4 },
		{ "PerfilPlayerScript.m_WinLoseAbandon", 3 }, { "PopupNoCoinScript.m_containerList", 3 }, { "PopupPowerupScript.m_butonsSprites", 4 },
		{ "PopupPowerupScript.m_powerUpIcon", 4 }, { "ResultScript.m_circle", 2 }, { "ResultScript.m_iconPosition", 2 },
		{ "ResultScript.m_colorBg", 2 }, { "ResultScript.m_iconSize", 2 }, { "ResultScript.m_textPosition", 2 },
		{ "ResultScript.m_ProfilePics", 2 }, { "ResultScript.m_tempProfilePics", 2 }, { "ResultSimulationScript.m_colorList", 2 },
		{ "ResultSimulationScript.m_iconSize", 2 }, { "RouletteScript.PerfilsName", 2 }, { "RouletteScript.Perfils", 2 },
		{ "RouletteScript.m_loadingImages", 2 }, { "SelectFriendWithTypeScript.m_nextButton", 1 }, { ".m_playerGrid", 2 },
		{ ".m_playerDataPrefab", 2 }, { "SendGiroFriendsScript.m_tabs", 2 }, { "InGameScript.m_optionButtons", 4 },
		{ ".m_answerList", 4 }, { "InGameScript.m_timerComponents", 1 }, { "OptionsScript.m_debugSlider", 0 },
		{ "OptionsScript.m_debugSliderBg", 0 },
	};

	static readonly Assembly Game = typeof(GUIManager).Assembly;

	// Fills every unset field of the game's scripts under these roots (one scene, or one prefab). A field of a game script
	// type is pointed at the one that the roots hold, as the editor would wire it; none there: left unset (set at run time).
	public static void Fill(params GameObject[] roots)
	{
		foreach (GameObject root in roots)
			foreach (Component c in Tree(root).SelectMany(g => g.GetComponents<Component>()).ToList())
				FillFields(c, roots, 0);
	}

	// Makes the placeholders of these fields (or "field[i]" elements) of owner as children of parent.
	public static void Put(Component owner, GameObject parent, params string[] fields)
	{
		foreach (string spec in fields)
		{
			string name = spec.Split('[')[0];
			FieldInfo f = Field(owner.GetType(), name);
			if (!spec.Contains('[')) { f.SetValue(owner, Make(f.FieldType, name, parent, null, 0, null)); continue; }
			int i = int.Parse(spec.Split('[', ']')[1]);
			var a = (Array)f.GetValue(owner) ?? Array.CreateInstance(f.FieldType.GetElementType(), Length(owner.GetType(), name));
			f.SetValue(owner, a);
			a.SetValue(Make(f.FieldType.GetElementType(), spec, parent, null, 0, null), i);
		}
	}

	// The value of owner's field, or of its element i for "field[i]" (null where the array is unset).
	public static object Value(Component owner, string spec)
	{
		object v = Field(owner.GetType(), spec.Split('[')[0]).GetValue(owner);
		return v == null || !spec.Contains('[') ? v : ((IList)v)[int.Parse(spec.Split('[', ']')[1])];
	}

	public static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new ArgumentException("no field " + name);
	}

	public static IEnumerable<GameObject> Tree(GameObject g)
	{
		yield return g;
		foreach (Transform t in g.transform)
			foreach (GameObject x in Tree(t.gameObject)) yield return x;
	}

	static int Length(Type owner, string field)
	{
		for (Type t = owner; t != null; t = t.BaseType)
			if (Lengths.TryGetValue(t.Name + "." + field, out int n)) return n;
		return Lengths.TryGetValue("." + field, out int m) ? m : Default;
	}

	// Serialized fields (public or [SerializeField]) of the game's own script classes.
	static IEnumerable<FieldInfo> Serialized(Type type)
	{
		for (Type t = type; t != null && t.Assembly == Game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))) yield return f;
	}

	static void FillFields(Component c, GameObject[] roots, int depth)
	{
		if (depth > 3 || c.GetType().Assembly != Game) return;
		foreach (FieldInfo f in Serialized(c.GetType()))
		{
			Type t = f.FieldType;
			object v = f.GetValue(c);
			if (t == typeof(string)) { if (v == null) f.SetValue(c, ""); continue; }
			if (t.IsArray && t.GetArrayRank() == 1 && Fillable(t.GetElementType()))
			{
				Type e = t.GetElementType();
				var a = (Array)v ?? Array.CreateInstance(e, Length(c.GetType(), f.Name));
				for (int i = 0; i < a.Length; i++)
				{
					object x = a.GetValue(i);
					if (e.IsValueType) { if (v == null && e == typeof(Color)) a.SetValue(Color.white, i); }
					else if (x == null || (x is UnityEngine.Object o && !o))
						a.SetValue(Make(e, f.Name + "[" + i + "]", c.gameObject, roots, depth, null), i);
				}
				f.SetValue(c, a);
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(t.GetGenericArguments()[0]))
			{ if (v == null) f.SetValue(c, Activator.CreateInstance(t)); }
			else if (typeof(UnityEngine.Object).IsAssignableFrom(t) && (v == null || !(UnityEngine.Object)v))
				f.SetValue(c, Make(t, f.Name, c.gameObject, roots, depth, c));
		}
	}

	static bool Fillable(Type e) { return typeof(UnityEngine.Object).IsAssignableFrom(e) || e == typeof(Color) || e == typeof(Vector2) || e == typeof(Vector3); }

	// A blank object of type t under parent. A single field of a game script type is the one the roots hold (else null);
	// arrays of them, and plain GUIScripts, get blank ones.
	static object Make(Type t, string name, GameObject parent, GameObject[] roots, int depth, Component owner)
	{
		if (t == typeof(GameObject)) return Child(name, parent);
		if (t == typeof(Transform)) return Child(name, parent).transform;
		if (typeof(Texture).IsAssignableFrom(t)) return new Texture2D();
		if (!typeof(Component).IsAssignableFrom(t)) return null;
		if (t.Assembly == Game && owner != null && t != typeof(GUIScript))
			return roots.SelectMany(r => Tree(r)).Select(g => g.GetComponent(t)).FirstOrDefault(x => x != null && x != owner);
		Type concrete = t.IsAbstract ? t.Assembly.GetTypes().First(x => t.IsAssignableFrom(x) && !x.IsAbstract) : t;
		GameObject g = Child(name, parent);
		Component made = g.AddComponent(concrete);
		if (roots != null) FillFields(made, roots, depth + 1);
		return made;
	}

	static GameObject Child(string name, GameObject parent)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}
}
