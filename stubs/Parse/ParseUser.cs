// Stand-in for the Parse Unity SDK's ParseUser and ParseFacebookUtils: users of the in-process store ("_User").
// Sign up refuses a taken username or e-mail, log in checks the password (kept hashed), the current user is kept
// in ParseSession.json (the next start is logged in), a password reset fails for an unknown e-mail. Sign up and log in
// open a session ("_Session"): its token logs the user in again (BecomeAsync).
// Facebook: the user linked to a Facebook id is found by authData.facebook.id; the first log in with an id
// creates that user (random username, as Parse does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		string password;
		string sessionToken;

		public ParseUser() : base("_User") { }

		public string SessionToken { get { return sessionToken; } }

		public string Username
		{
			get { return ContainsKey("username") ? this["username"] as string : null; }
			set { this["username"] = value; }
		}

		public string Email
		{
			get { return ContainsKey("email") ? this["email"] as string : null; }
			set { this["email"] = value; }
		}

		public string Password { set { password = value; } }

		public static ParseUser CurrentUser { get { return ParseStore.CurrentUser; } }
		public static ParseQuery<ParseUser> Query { get { return new ParseQuery<ParseUser>("_User"); } }

		static string Hash(string text)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
		}

		internal override void Validate()
		{
			foreach (JObject u in ParseStore.Records("_User").Where(r => (string)r["objectId"] != ObjectId))
			{
				if (Username != null && (string)u["username"] == Username)
					throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
				if (!string.IsNullOrEmpty(Email) && (string)u["email"] == Email)
					throw new ParseException(ParseException.ErrorCode.EmailTaken, "Account already exists for this email address.");
			}
		}

		internal override void Write(JObject rec)
		{
			if (password != null)
				rec["password"] = Hash(password);
			password = null;
		}

		public Task SignUpAsync()
		{
			return Run(() =>
			{
				if (string.IsNullOrEmpty(Username)) throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name.");
				if (string.IsNullOrEmpty(password)) throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password.");
				if (ObjectId != null) throw new ParseException(ParseException.ErrorCode.OtherCause, "Cannot sign up a user that already exists.");
				SaveAll(new[] { this });
				ParseStore.CurrentUser = this;
				StartSession();
			});
		}

		void StartSession()
		{
			ParseObject session = new ParseObject("_Session");
			session["sessionToken"] = sessionToken = "r:" + ParseStore.NewId(32);
			session["user"] = this;
			SaveAll(new[] { session });
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			JObject rec = ParseStore.Records("_User").FirstOrDefault(r => username != null && (string)r["username"] == username
				&& password != null && (string)r["password"] == Hash(password));
			if (rec == null)
				return Task.FromException<ParseUser>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password."));
			ParseUser user = ParseStore.CurrentUser = Load((string)rec["objectId"]);
			user.StartSession();
			return Task.FromResult(user);
		}

		public static Task<ParseUser> BecomeAsync(string sessionToken)
		{
			JObject rec = ParseStore.Records("_Session").FirstOrDefault(r => sessionToken != null && (string)r["sessionToken"] == sessionToken);
			if (rec == null)
				return Task.FromException<ParseUser>(new ParseException(ParseException.ErrorCode.InvalidSessionToken, "Invalid session token."));
			ParseUser user = ParseStore.CurrentUser = Load((string)rec["user"]["objectId"]);
			user.sessionToken = sessionToken;
			return Task.FromResult(user);
		}

		internal static ParseUser Load(string objectId)
		{
			return (ParseUser)ParseStore.Hydrate("_User", objectId, new Dictionary<string, ParseObject>());
		}

		public static void LogOut() { ParseStore.CurrentUser = null; }

		public static Task RequestPasswordResetAsync(string email)
		{
			if (string.IsNullOrEmpty(email) || !ParseStore.Records("_User").Any(r => (string)r["email"] == email))
				return Task.FromException(new ParseException(ParseException.ErrorCode.EmailNotFound, "No user found with email " + email + "."));
			UnityEngine.Debug.Log("Parse: password reset e-mail sent to " + email);
			return Task.CompletedTask;
		}
	}

	public static class ParseFacebookUtils
	{
		static JObject FindLinked(string facebookId)
		{
			return ParseStore.Records("_User").FirstOrDefault(r => (string)r.SelectToken("authData.facebook.id") == facebookId);
		}

		static void SetAuth(ParseUser user, string facebookId, string accessToken, DateTime expiration)
		{
			Dictionary<string, object> auth = user.ContainsKey("authData") && user["authData"] is IDictionary
				? user.Get<Dictionary<string, object>>("authData") : new Dictionary<string, object>();
			if (facebookId == null) auth.Remove("facebook");
			else auth["facebook"] = new Dictionary<string, object> { { "id", facebookId }, { "access_token", accessToken }, { "expiration_date", expiration } };
			user["authData"] = auth;
		}

		public static bool IsLinked(ParseUser user)
		{
			IDictionary auth = user != null && user.ContainsKey("authData") ? user["authData"] as IDictionary : null;
			return auth != null && auth.Contains("facebook") && auth["facebook"] != null;
		}

		public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration)
		{
			if (string.IsNullOrEmpty(facebookId))
				return Task.FromException<ParseUser>(new ParseException(ParseException.ErrorCode.OtherCause, "Facebook id is missing."));
			JObject rec = FindLinked(facebookId);
			ParseUser user = rec != null ? ParseUser.Load((string)rec["objectId"]) : new ParseUser { Username = ParseStore.NewId(25) };
			SetAuth(user, facebookId, accessToken, expiration);
			Task save = user.SaveAsync();
			if (save.IsFaulted)
				return Task.FromException<ParseUser>(save.Exception.InnerException);
			ParseStore.CurrentUser = user;
			return Task.FromResult(user);
		}

		public static Task LinkAsync(ParseUser user, string facebookId, string accessToken, DateTime expiration)
		{
			JObject rec = FindLinked(facebookId);
			if (string.IsNullOrEmpty(facebookId) || (rec != null && (string)rec["objectId"] != user.ObjectId))
				return Task.FromException(new ParseException(ParseException.ErrorCode.AccountAlreadyLinked, "This Facebook account is already linked to another user."));
			SetAuth(user, facebookId, accessToken, expiration);
			return user.SaveAsync();
		}

		public static Task UnlinkAsync(ParseUser user)
		{
			SetAuth(user, null, null, DateTime.MinValue);
			return user.SaveAsync();
		}
	}
}
