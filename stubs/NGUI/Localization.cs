// Stand-in for NGUI (Tasharen): the text tables — Localization and UILocalize.
// The table is the CSV at Application.dataPath/Resources/Localization.csv: a header `KEY,<language>,<language>...`, then a row
// per key (quoted fields may hold commas, doubled quotes and line breaks; a literal \n becomes a line break).
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string mLanguage;
	static Dictionary<string, string> mTable;

	// Setting the language reloads the table and refreshes every live UILocalize.
	public static string language
	{
		get { if (mTable == null) Load(mLanguage); return mLanguage; }
		set { Load(value); UILocalize.RefreshAll(); }
	}

	// The text of the key in the current language, or the key itself when it has none.
	public static string Get(string key)
	{
		if (mTable == null) Load(mLanguage);
		string text;
		return key != null && mTable.TryGetValue(key, out text) && !string.IsNullOrEmpty(text) ? text : key;
	}

	static void Load(string lang)
	{
		mTable = new Dictionary<string, string>();
		mLanguage = lang;
		string path = Path.Combine(Application.dataPath, "Resources", "Localization.csv");
		if (!File.Exists(path)) { Debug.LogWarning("Localization: no table at " + path); return; }
		List<List<string>> rows = ReadCsv(File.ReadAllText(path));
		if (rows.Count == 0) return;
		int col = rows[0].IndexOf(lang ?? "");
		if (col < 1) { col = 1; mLanguage = rows[0].Count > 1 ? rows[0][1] : lang; }
		for (int r = 1; r < rows.Count; r++)
			if (rows[r].Count > 0 && rows[r][0].Length > 0)
				mTable[rows[r][0]] = col < rows[r].Count ? rows[r][col].Replace("\\n", "\n") : "";
	}

	static List<List<string>> ReadCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString()); field.Length = 0;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;
	static readonly List<UILocalize> mLive = new List<UILocalize>();

	void OnEnable() { if (!mLive.Contains(this)) mLive.Add(this); if (mStarted) OnLocalize(); }
	void OnDisable() { mLive.Remove(this); }
	void OnDestroy() { mLive.Remove(this); }
	void Start() { mStarted = true; OnLocalize(); }

	// Shows the key's text on the UILabel of this object (an empty key takes the label's text as key, as NGUI does).
	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}

	internal static void RefreshAll()
	{
		mLive.RemoveAll(l => l == null);
		foreach (UILocalize l in mLive.ToArray()) if (l.mStarted) l.OnLocalize();
	}
}
