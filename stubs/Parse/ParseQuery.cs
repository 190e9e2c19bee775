// Stand-in for the Parse Unity SDK's ParseQuery<T>: immutable queries run on the in-process store with Parse's rules:
// equal on a list field means "contains", not-equal "does not contain"; comparisons on numbers, dates and strings;
// order (missing values lowest), skip, limit (100 unless set). Every pointer comes back with its data (as if included).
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
		List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>>(); // key, descending
		List<string> includes = new List<string>();
		int limit = 100, skip;

		public ParseQuery(string className) { this.className = className; }

		ParseQuery<T> Copy(Action<ParseQuery<T>> change)
		{
			ParseQuery<T> q = (ParseQuery<T>)MemberwiseClone();
			q.filters = new List<Func<JObject, bool>>(filters);
			q.order = new List<KeyValuePair<string, bool>>(order);
			q.includes = new List<string>(includes);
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

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<JToken> vs = values.Select(x => ParseStore.Encode(x)).ToList();
			return Where(r => vs.Any(v => ParseStore.Matches(r[key], v)));
		}

		public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<JToken> vs = values.Select(x => ParseStore.Encode(x)).ToList();
			return Where(r => !vs.Any(v => ParseStore.Matches(r[key], v)));
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value) { return Where(key, value, c => c > 0); }
		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { return Where(key, value, c => c >= 0); }
		public ParseQuery<T> WhereLessThan(string key, object value) { return Where(key, value, c => c < 0); }
		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value) { return Where(key, value, c => c <= 0); }
		public ParseQuery<T> WhereExists(string key) { return Where(r => r[key] != null); }
		public ParseQuery<T> WhereDoesNotExist(string key) { return Where(r => r[key] == null); }

		public ParseQuery<T> OrderBy(string key) { return Copy(q => { q.order.Clear(); q.order.Add(new KeyValuePair<string, bool>(key, false)); }); }
		public ParseQuery<T> OrderByDescending(string key) { return Copy(q => { q.order.Clear(); q.order.Add(new KeyValuePair<string, bool>(key, true)); }); }
		public ParseQuery<T> ThenBy(string key) { return Copy(q => q.order.Add(new KeyValuePair<string, bool>(key, false))); }
		public ParseQuery<T> ThenByDescending(string key) { return Copy(q => q.order.Add(new KeyValuePair<string, bool>(key, true))); }
		public ParseQuery<T> Limit(int count) { return Copy(q => q.limit = count); }
		public ParseQuery<T> Skip(int count) { return Copy(q => q.skip = count); }
		// Pointed-to objects always come back with their data; the included keys are kept for the record.
		public ParseQuery<T> Include(string key) { return Copy(q => q.includes.Add(key)); }

		List<JObject> Matching()
		{
			return ParseStore.Records(className).Where(r => filters.All(f => f(r))).ToList();
		}

		List<T> Run(int max)
		{
			IEnumerable<JObject> found = Matching().OrderBy(r => r, Comparer<JObject>.Create((a, b) =>
			{
				foreach (KeyValuePair<string, bool> o in order)
				{
					int c = ParseStore.Compare(a[o.Key], b[o.Key]);
					if (c != 0) return o.Value ? -c : c;
				}
				return 0;
			})); // a stable sort: ties keep the order of creation
			Dictionary<string, ParseObject> seen = new Dictionary<string, ParseObject>();
			return found.Skip(skip).Take(Math.Min(limit, max))
				.Select(r => (T)ParseStore.Hydrate(className, (string)r["objectId"], seen)).ToList();
		}

		static Task<TR> Try<TR>(Func<TR> f)
		{
			try { return Task.FromResult(f()); }
			catch (Exception e) { return Task.FromException<TR>(e); }
		}

		public Task<IEnumerable<T>> FindAsync() { return Try<IEnumerable<T>>(() => Run(int.MaxValue)); }
		public Task<int> CountAsync() { return Try(() => Matching().Count); }
		public Task<T> FirstOrDefaultAsync() { return Try(() => Run(1).FirstOrDefault()); }

		public Task<T> FirstAsync()
		{
			return Try(() =>
			{
				T first = Run(1).FirstOrDefault();
				if (first == null) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
				return first;
			});
		}

		public Task<T> GetAsync(string objectId) { return WhereEqualTo("objectId", objectId).FirstAsync(); }
	}
}
