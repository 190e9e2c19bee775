// Stand-in for the Parse Unity SDK's ParseObject: an object of a class, its fields,
// Get<T> converting stored values, saved (with the objects it points to) in the in-process store (ParseStore).
// Saving writes only the fields that changed since the object was read, as Parse does. Tasks complete at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseObject
	{
		internal readonly Dictionary<string, object> data = new Dictionary<string, object>();
		internal JObject saved; // the fields as last read or saved (null: never saved)

		public ParseObject(string className) { ClassName = className; }

		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		internal static ParseObject Make(string className)
		{
			return className == "_User" ? new ParseUser() : className == "_Installation" ? new ParseInstallation() : new ParseObject(className);
		}

		public object this[string key]
		{
			get
			{
				object v;
				if (!data.TryGetValue(key, out v)) throw new KeyNotFoundException("Key '" + key + "' not found in " + ClassName + ".");
				return v;
			}
			set { data[key] = value; }
		}

		public bool ContainsKey(string key) { return data.ContainsKey(key); }

		public T Get<T>(string key)
		{
			object v = this[key];
			T r = (T)ConvertTo(v, typeof(T));
			if (!ReferenceEquals(r, v) && (r is IList || r is IDictionary) && !(r is Array))
				data[key] = r; // later changes to the returned list are saved
			return r;
		}

		public void AddUniqueToList(string key, object value)
		{
			List<object> list = data.ContainsKey(key) && data[key] != null ? ((IEnumerable)data[key]).Cast<object>().ToList() : new List<object>();
			if (!list.Any(x => ParseStore.Same(ParseStore.Encode(x), ParseStore.Encode(value)))) list.Add(value);
			data[key] = list;
		}

		internal static object ConvertTo(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(v)) return v;
			if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
			if (t == typeof(DateTime) && v is string) return DateTime.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture);
			if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
			Type[] args = t.IsGenericType ? t.GetGenericArguments() : new Type[0];
			IDictionary dict = v as IDictionary;
			if (dict != null && args.Length == 2)
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
				foreach (DictionaryEntry e in dict) d[e.Key.ToString()] = ConvertTo(e.Value, args[1]);
				if (t.IsInstanceOfType(d)) return d;
			}
			IEnumerable items = v as IEnumerable;
			if (items != null && dict == null && !(v is string))
			{
				Type e = t.IsArray ? t.GetElementType() : args.Length == 1 ? args[0] : typeof(object);
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
				foreach (object x in items) list.Add(ConvertTo(x, e));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(e, list.Count);
					list.CopyTo(a, 0);
					return a;
				}
				if (t.IsInstanceOfType(list)) return list;
			}
			throw new InvalidCastException("Cannot convert a " + v.GetType().Name + " to " + t.Name + ".");
		}

		// ---- reading and saving ----
		internal void Load(JObject rec, Dictionary<string, ParseObject> seen)
		{
			data.Clear();
			saved = new JObject();
			foreach (JProperty p in rec.Properties())
			{
				if (p.Name == "objectId" || (p.Name == "password" && this is ParseUser))
					continue;
				data[p.Name] = ParseStore.Decode(p.Value, seen);
				saved[p.Name] = p.Value.DeepClone();
			}
			ObjectId = (string)rec["objectId"];
		}

		internal virtual void Validate() { }

		internal virtual void Write(JObject rec) { }

		public Task SaveAsync()
		{
			return Run(() => SaveAll(new[] { this }));
		}

		internal static Task Run(Action action)
		{
			try { action(); return Task.CompletedTask; }
			catch (Exception e) { return Task.FromException(e); }
		}

		// Saves the objects and every object they point to (children first), in one write.
		internal static void SaveAll(IEnumerable<ParseObject> roots)
		{
			List<ParseObject> order = new List<ParseObject>();
			HashSet<ParseObject> visited = new HashSet<ParseObject>(ReferenceEqualityComparer.Instance);
			foreach (ParseObject o in roots) Collect(o, order, visited);
			foreach (ParseObject o in order) o.Validate();
			foreach (ParseObject o in order.Where(o => o.ObjectId == null)) o.ObjectId = ParseStore.NewId();
			foreach (ParseObject o in order)
			{
				JObject rec = ParseStore.Record(o.ClassName, o.ObjectId) ?? new JObject { ["objectId"] = o.ObjectId };
				JObject fields = new JObject();
				foreach (KeyValuePair<string, object> kv in o.data) fields[kv.Key] = ParseStore.Encode(kv.Value);
				foreach (JProperty p in fields.Properties())
					if (o.saved == null || !JToken.DeepEquals(o.saved[p.Name], p.Value))
						rec[p.Name] = p.Value.DeepClone();
				if (o.saved != null)
					foreach (JProperty p in o.saved.Properties())
						if (fields[p.Name] == null) rec.Remove(p.Name);
				o.Write(rec);
				ParseStore.Put(o.ClassName, rec);
				o.saved = fields;
			}
			ParseStore.Write();
		}

		static void Collect(object v, List<ParseObject> order, HashSet<ParseObject> visited)
		{
			ParseObject o = v as ParseObject;
			if (o != null)
			{
				if (!visited.Add(o)) return;
				foreach (object x in o.data.Values) Collect(x, order, visited);
				order.Add(o);
			}
			else if (v is IDictionary)
				foreach (object x in ((IDictionary)v).Values) Collect(x, order, visited);
			else if (v is IEnumerable && !(v is string))
				foreach (object x in (IEnumerable)v) Collect(x, order, visited);
		}
	}
}
