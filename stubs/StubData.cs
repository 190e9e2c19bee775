// Stand-in support (not a Unity or SDK type): the folder where PlayerPrefs and the Parse and Facebook stand-ins
// keep their state as JSON files: $TRIVIA_DATA, else ~/.trivianinja. Tests set Folder to a fresh temporary folder.
using System;
using System.IO;
using Newtonsoft.Json;

public static class StubData
{
	static string folder;

	public static string Folder
	{
		get
		{
			if (folder == null)
			{
				string env = Environment.GetEnvironmentVariable("TRIVIA_DATA");
				folder = string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".trivianinja") : env;
			}
			return folder;
		}
		set { folder = value; }
	}

	public static T Load<T>(string file) where T : new()
	{
		string path = Path.Combine(Folder, file);
		if (!File.Exists(path))
			return new T();
		return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), Settings) ?? new T();
	}

	public static void Save(string file, object value)
	{
		Directory.CreateDirectory(Folder);
		File.WriteAllText(Path.Combine(Folder, file), JsonConvert.SerializeObject(value, Formatting.Indented, Settings));
	}

	static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
}
