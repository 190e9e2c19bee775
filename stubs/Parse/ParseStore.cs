// Stand-in for the Parse server itself (no SDK type): every class's objects as JSON records kept in
// <data folder>/Parse.json, the device session (current user, installation) in ParseSession.json. Re-read when
// StubData.Folder changes (tests) or when another run rewrote the file. Values are stored in Parse's JSON form:
// dates {"__type":"Date","iso"}, objects {"__type":"Pointer","className","objectId"}, lists as arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
	internal static class ParseStore
	{
		internal class SessionData { public string CurrentUser; public string Installation; }

		static string folder;
		static DateTime stamp;
		static Dictionary<string, Dictionary<string, JObject>> classes;
		static SessionData session;
		static ParseUser currentUser;
		static ParseInstallation installation;
		static readonly Random random = new Random();
		const string StoreFile = "Parse.json", SessionFile = "ParseSession.json";

		static string PathOf { get { return Path.Combine(StubData.Folder, StoreFile); } }

		static void Sync()
		{
			if (folder != StubData.Folder)
			{
				folder = StubData.Folder;
				classes = null; session = null; currentUser = null; installation = null;
			}
			DateTime t = File.Exists(PathOf) ? File.GetLastWriteTimeUtc(PathOf) : DateTime.MinValue;
			if (classes != null && t == stamp)
				return;
			classes = t == DateTime.MinValue ? new Dictionary<string, Dictionary<string, JObject>>()
				: JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, JObject>>>(File.ReadAllText(PathOf),
					new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
			stamp = t;
		}

		internal static IEnumerable<JObject> Records(string className)
		{
			Sync();
			Dictionary<string, JObject> cls;
			return classes.TryGetValue(className, out cls) ? cls.Values.ToList() : new List<JObject>();
		}

		internal static JObject Record(string className, string objectId)
		{
			Sync();
			Dictionary<string, JObject> cls;
			JObject rec;
			return objectId != null && classes.TryGetValue(className, out cls) && cls.TryGetValue(objectId, out rec) ? rec : null;
		}

		internal static void Put(string className, JObject rec)
		{
			Sync();
			if (!classes.ContainsKey(className))
				classes[className] = new Dictionary<string, JObject>();
			classes[className][(string)rec["objectId"]] = rec;
		}

		internal static void Write()
		{
			StubData.Save(StoreFile, classes);
			stamp = File.GetLastWriteTimeUtc(PathOf);
		}

		internal static string NewId(int length = 10)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, length).Select(i => chars[random.Next(chars.Length)]).ToArray());
		}

		// An object read from the store; objects it points to are read too (every pointer is resolved, as if included).
		internal static ParseObject Hydrate(string className, string objectId, Dictionary<string, ParseObject> seen)
		{
			ParseObject known;
			if (seen.TryGetValue(className + ":" + objectId, out known))
				return known;
			ParseObject obj = ParseObject.Make(className);
			obj.ObjectId = objectId;
			seen[className + ":" + objectId] = obj;
			JObject rec = Record(className, objectId);
			if (rec != null)
				obj.Load(rec, seen);
			return obj;
		}

		// Session (this device): read once per data folder.
		static SessionData Session
		{
			get
			{
				Sync();
				if (session == null)
					session = StubData.Load<SessionData>(SessionFile);
				return session;
			}
		}

		internal static ParseUser CurrentUser
		{
			get
			{
				if (Session.CurrentUser != null && currentUser == null && Record("_User", session.CurrentUser) != null)
					currentUser = (ParseUser)Hydrate("_User", session.CurrentUser, new Dictionary<string, ParseObject>());
				return currentUser;
			}
			set
			{
				Session.CurrentUser = value == null ? null : value.ObjectId;
				currentUser = value;
				StubData.Save(SessionFile, session);
			}
		}

		internal static ParseInstallation Installation
		{
			get
			{
				Sync();
				if (installation != null)
					return installation;
				if (Record("_Installation", Session.Installation) != null)
					return installation = (ParseInstallation)Hydrate("_Installation", session.Installation, new Dictionary<string, ParseObject>());
				// first start on this device: the installation registers itself, with no channel yet
				installation = new ParseInstallation();
				installation["installationId"] = Guid.NewGuid().ToString();
				installation["deviceType"] = "android";
				installation.Channels = new List<string>();
				installation.SaveAsync();
				session.Installation = installation.ObjectId;
				StubData.Save(SessionFile, session);
				return installation;
			}
		}

		// ---- Parse's JSON form ----
		internal static JToken Encode(object v)
		{
			if (v == null) return JValue.CreateNull();
			if (v is string || v is bool) return new JValue(v);
			if (v is Enum) return new JValue(Convert.ToInt64(v));
			if (v is float || v is double || v is decimal) return new JValue(Convert.ToDouble(v));
			if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong) return new JValue(Convert.ToInt64(v));
			if (v is DateTime)
			{
				DateTime d = (DateTime)v;
				return new JObject { ["__type"] = "Date", ["iso"] = (d.Kind == DateTimeKind.Local ? d.ToUniversalTime() : d).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'") };
			}
			ParseObject o = v as ParseObject;
			if (o != null)
			{
				if (o.ObjectId == null) throw new InvalidOperationException("Cannot point to an unsaved " + o.ClassName);
				return new JObject { ["__type"] = "Pointer", ["className"] = o.ClassName, ["objectId"] = o.ObjectId };
			}
			IDictionary dict = v as IDictionary;
			if (dict != null)
			{
				JObject j = new JObject();
				foreach (DictionaryEntry e in dict) j[e.Key.ToString()] = Encode(e.Value);
				return j;
			}
			IEnumerable list = v as IEnumerable;
			if (list != null) return new JArray(list.Cast<object>().Select(Encode));
			throw new ArgumentException("Parse cannot store a value of type " + v.GetType().Name);
		}

		internal static object Decode(JToken t, Dictionary<string, ParseObject> seen)
		{
			switch (t.Type)
			{
				case JTokenType.Null: return null;
				case JTokenType.Integer: return (long)t;
				case JTokenType.Float: return (double)t;
				case JTokenType.Boolean: return (bool)t;
				case JTokenType.String: return (string)t;
				case JTokenType.Array: return t.Select(x => Decode(x, seen)).ToList();
			}
			JObject j = (JObject)t;
			string type = (string)j["__type"];
			if (type == "Date") return ToDate(j);
			if (type == "Pointer") return Hydrate((string)j["className"], (string)j["objectId"], seen);
			return j.Properties().ToDictionary(p => p.Name, p => Decode(p.Value, seen));
		}

		internal static DateTime ToDate(JToken j)
		{
			return DateTime.Parse((string)j["iso"], System.Globalization.CultureInfo.InvariantCulture,
				System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
		}

		// Parse's comparisons: numbers by value, dates by time, strings ordinal; a missing value is the lowest.
		internal static int Compare(JToken a, JToken b)
		{
			bool an = a == null || a.Type == JTokenType.Null, bn = b == null || b.Type == JTokenType.Null;
			if (an || bn) return an == bn ? 0 : an ? -1 : 1;
			if (IsNumber(a) && IsNumber(b)) return ((double)a).CompareTo((double)b);
			if (a is JObject && b is JObject && (string)a["__type"] == "Date" && (string)b["__type"] == "Date") return ToDate(a).CompareTo(ToDate(b));
			if (a.Type == JTokenType.String && b.Type == JTokenType.String) return string.CompareOrdinal((string)a, (string)b);
			if (a.Type == JTokenType.Boolean && b.Type == JTokenType.Boolean) return ((bool)a).CompareTo((bool)b);
			return JToken.DeepEquals(a, b) ? 0 : string.CompareOrdinal(a.ToString(), b.ToString());
		}

		internal static bool Same(JToken a, JToken b)
		{
			bool an = a == null || a.Type == JTokenType.Null, bn = b == null || b.Type == JTokenType.Null;
			if (an || bn) return an && bn;
			return IsNumber(a) && IsNumber(b) ? (double)a == (double)b : JToken.DeepEquals(a, b);
		}

		static bool IsNumber(JToken t) { return t.Type == JTokenType.Integer || t.Type == JTokenType.Float; }

		// Equal on a list field means "the list contains the value".
		internal static bool Matches(JToken field, JToken value)
		{
			JArray list = field as JArray;
			if (list != null && !(value is JArray))
				return list.Any(x => Same(x, value));
			return Same(field, value);
		}
	}
}
