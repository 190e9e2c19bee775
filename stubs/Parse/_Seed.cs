// SEED (temporary): throwaway signatures to be replaced by the real stand-in and then deleted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Parse
{
    public class ParseObject
    {
        public ParseObject(string className) { }
        public object this[string key] { get { throw null; } set { } }
        public T Get<T>(string key) { throw null; }
        public bool ContainsKey(string key) { throw null; }
        public void AddUniqueToList(string key, object value) { }
        public Task SaveAsync() { throw null; }
        public static ParseQuery<ParseObject> GetQuery(string className) { throw null; }
    }
    public class ParseUser : ParseObject
    {
        public ParseUser() : base("_User") { }
        public string Username { get { throw null; } set { } }
        public string Email { get { throw null; } set { } }
        public static ParseUser CurrentUser { get { throw null; } }
        public static ParseQuery<ParseUser> Query { get { throw null; } }
        public static void LogOut() { }
        public static Task RequestPasswordResetAsync(string email) { throw null; }
    }
    public class ParseQuery<T> where T : ParseObject
    {
        public ParseQuery<T> WhereEqualTo(string key, object value) { throw null; }
        public ParseQuery<T> WhereNotEqualTo(string key, object value) { throw null; }
        public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { throw null; }
        public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value) { throw null; }
        public ParseQuery<T> OrderByDescending(string key) { throw null; }
        public ParseQuery<T> Include(string key) { throw null; }
        public ParseQuery<T> Limit(int count) { throw null; }
        public Task<IEnumerable<T>> FindAsync() { throw null; }
    }
    public static class ParseFacebookUtils
    {
        public static bool IsLinked(ParseUser user) { throw null; }
        public static Task LinkAsync(ParseUser user, string facebookId, string accessToken, DateTime expiration) { throw null; }
        public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration) { throw null; }
        public static Task UnlinkAsync(ParseUser user) { throw null; }
    }
    public static class ParseAnalytics
    {
        public static Task TrackAppOpenedAsync() { throw null; }
        public static Task TrackEventAsync(string name, IDictionary<string, string> dimensions) { throw null; }
    }
    public class ParseInstallation : ParseObject
    {
        public ParseInstallation() : base("_Installation") { }
        public static ParseInstallation CurrentInstallation { get { throw null; } }
        public IList<string> Channels { get { throw null; } set { } }
    }
    public class ParsePushNotificationEventArgs : EventArgs
    {
        public string StringPayload { get { throw null; } }
    }
    public static class ParsePush
    {
        public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived { add { } remove { } }
    }
}

