// Stand-in for the Parse Unity SDK's ParseQuery<T>: immutable queries run on the in-process store with Parse's rules:
// equal on a list field means "contains", not-equal "does not contain"; comparisons on numbers, dates and strings;
// descending order (missing values lowest), limit (100 unless set). Every pointer comes back with its data (as if included).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		List<Func<JObject, bool>> filters = new List<Func<JObject, bool>>();
		string descending; // the key OrderByDescending sorts on
		int limit = 100;

		public ParseQuery(string className) { this.className = className; }

		ParseQuery<T> Copy(Action<ParseQuery<T>> change)
		{
			ParseQuery<T> q = (ParseQuery<T>)MemberwiseClone();
			q.filters = new List<Func<JObject, bool>>(filters);
			change(q);
			return q;
		}

		ParseQuery<T> Where(Func<JObject, bool> f) { return Copy(q => q.filters.Add(f)); }

		ParseQuery<T> Where(string key, object value, Func<int, bool> test)
		{
			JToken v = ParseStore.Encode(value);
			return Where(r => r[key] != null && r[key].Type != JTokenType.Null && test(ParseStore.Compare(r[key], v)));
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			JToken v = ParseStore.Encode(value);
			return Where(r => ParseStore.Matches(r[key], v));
		}

		public ParseQuery<T> WhereNotEqualTo(string key, object value)
		{
			JToken v = ParseStore.Encode(value);
			return Where(r => !ParseStore.Matches(r[key], v));
		}

		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { return Where(key, value, c => c >= 0); }
		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value) { return Where(key, value, c => c <= 0); }

		public ParseQuery<T> OrderByDescending(string key) { return Copy(q => q.descending = key); }
		public ParseQuery<T> Limit(int count) { return Copy(q => q.limit = count); }
		// Pointed-to objects always come back with their data.
		public ParseQuery<T> Include(string key) { return this; }

		List<JObject> Matching()
		{
			return ParseStore.Records(className).Where(r => filters.All(f => f(r))).ToList();
		}

		List<T> Run(int max)
		{
			IEnumerable<JObject> found = Matching();
			if (descending != null) // a stable sort: ties keep the order of creation
				found = found.OrderBy(r => r, Comparer<JObject>.Create((a, b) => -ParseStore.Compare(a[descending], b[descending])));
			Dictionary<string, ParseObject> seen = new Dictionary<string, ParseObject>();
			return found.Take(Math.Min(limit, max))
				.Select(r => (T)ParseStore.Hydrate(className, (string)r["objectId"], seen)).ToList();
		}

		static Task<TR> Try<TR>(Func<TR> f)
		{
			try { return Task.FromResult(f()); }
			catch (Exception e) { return Task.FromException<TR>(e); }
		}

		public Task<IEnumerable<T>> FindAsync() { return Try<IEnumerable<T>>(() => Run(int.MaxValue)); }
	}
}
