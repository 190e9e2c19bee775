// Stand-ins for the Parse Unity SDK's ParseInstallation (this device's installation, saved in the store with its
// channels), ParsePush (the "notification received" event: no other device sends pushes here, so it is not raised),
// ParseAnalytics (events appended to <data folder>/ParseAnalytics.json)
// and ParseException (the failure of a faulted task, with Parse's error code).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseInstallation : ParseObject
	{
		public ParseInstallation() : base("_Installation") { }

		public static ParseInstallation CurrentInstallation { get { return ParseStore.Installation; } }

		public IList<string> Channels
		{
			get { return ContainsKey("channels") ? Get<IList<string>>("channels") : null; }
			set { this["channels"] = value; }
		}
	}

	public class ParsePushNotificationEventArgs : EventArgs { }

	public static class ParsePush
	{
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;
	}

	public static class ParseAnalytics
	{
		internal class Event { public string name; public IDictionary<string, string> dimensions; public DateTime at; }

		public static Task TrackAppOpenedAsync() { return TrackEventAsync("AppOpened", null); }

		public static Task TrackEventAsync(string name, IDictionary<string, string> dimensions)
		{
			List<Event> events = StubData.Load<List<Event>>("ParseAnalytics.json");
			events.Add(new Event { name = name, dimensions = dimensions, at = DateTime.UtcNow });
			StubData.Save("ParseAnalytics.json", events);
			return Task.CompletedTask;
		}
	}

	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1, ObjectNotFound = 101, UsernameMissing = 200, PasswordMissing = 201, UsernameTaken = 202,
			EmailTaken = 203, EmailNotFound = 205, AccountAlreadyLinked = 208, InvalidSessionToken = 209
		}

		public ParseException(ErrorCode code, string message) : base(message) { Code = code; }
		public ErrorCode Code { get; }
	}
}
