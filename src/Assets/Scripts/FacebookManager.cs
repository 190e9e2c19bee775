using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using Newtonsoft.Json.Linq;
using UnityEngine;

// The game's layer over the Facebook SDK: sign-in, the player's own user, friends, pictures, app requests and sharing.
// Lives in the init scene and is kept across scenes.
public class FacebookManager : MonoBehaviour
{
	public delegate void LoadPictureCallback(Texture texture);
	public delegate void ErrorPictureCallback(string message);

	public static FacebookManager instance;

	const string PERMISSIONS = "public_profile,email,user_friends,publish_actions";

	private FacebookUser m_userMe;

	public bool Initialized { get { return FB.IsInitialized; } }

	// The logged in user (with e-mail), null when nobody is logged in.
	public FacebookUser UserMe
	{
		get
		{
			if (FB.IsLoggedIn && (m_userMe == null || m_userMe.UserId != FB.UserId))
			{
				LoadUserMe();
			}
			return FB.IsLoggedIn ? m_userMe : null;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Init(Action onInitComplete)
	{
		StartCoroutine(InitRoutine(onInitComplete));
	}

	// The SDK answers on a later frame: callers start waiting for it right after calling Init.
	private IEnumerator InitRoutine(Action onInitComplete)
	{
		yield return null;
		if (!FB.IsInitialized)
		{
			FB.Init(() => { });
		}
		while (!FB.IsInitialized)
		{
			yield return null;
		}
		if (FB.IsLoggedIn)
		{
			LoadUserMe();
		}
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public void Login(Action onCancel)
	{
		FB.Login(PERMISSIONS, delegate(FBResult result)
		{
			if (FB.IsLoggedIn)
			{
				LoadUserMe();
			}
			else
			{
				Debug.Log("Facebook login: " + result.Error);
				if (onCancel != null)
				{
					onCancel();
				}
			}
		});
	}

	public void Logout()
	{
		FB.Logout();
		m_userMe = null;
	}

	private void LoadUserMe()
	{
		FB.API("/me?fields=id,name,email", HttpMethod.GET, delegate(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				JObject me = JObject.Parse(result.Text);
				m_userMe = new FacebookUser((string)me["id"], (string)me["name"], (string)me["email"]);
				LoadFriends();
			}
			else
			{
				Debug.LogError("Facebook /me: " + result.Error);
			}
		});
	}

	// The friends who play (as match players, their Facebook id as player id) and the friends to invite, for the screens.
	private void LoadFriends()
	{
		GetFriends(20, users => GameConstants.friendList = users.Select(u => MatchPlayer.Create(u.UserId, u.UserId, u.Name)).ToList(), false);
		GetFriends(20, users => GameConstants.inviteList = users, true);
	}

	public void GetFriends(int limit, Action<FacebookUser[]> callback, bool invitable)
	{
		FB.API("/me/" + (invitable ? "invitable_friends" : "friends") + "?fields=id,name,picture&limit=" + limit, HttpMethod.GET, delegate(FBResult result)
		{
			FacebookUser[] users = new FacebookUser[0];
			if (string.IsNullOrEmpty(result.Error))
			{
				users = JObject.Parse(result.Text)["data"].Select(f => new FacebookUser((string)f["id"], (string)f["name"], null)).ToArray();
			}
			else
			{
				Debug.Log("Facebook friends: " + result.Error);
			}
			if (callback != null)
			{
				callback(users);
			}
		});
	}

	// The picture of any user; the texture is a placeholder (pictures are not downloaded).
	public void LoadPictureAPI(string facebookId, LoadPictureCallback callback, ErrorPictureCallback errorCallback)
	{
		FB.API("/" + facebookId + "/picture?type=square&redirect=false", HttpMethod.GET, delegate(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				if (callback != null)
				{
					callback(new Texture());
				}
			}
			else if (errorCallback != null)
			{
				errorCallback(result.Error);
			}
		});
	}

	// An invitation to the app: callback when the dialog closes, sentCallback after it when the request went out.
	public void DirectAppRequest(string to, string title, string message, Action callback, Action sentCallback)
	{
		FB.AppRequest(message, new string[] { to }, null, null, null, string.Empty, title, delegate(FBResult result)
		{
			if (callback != null)
			{
				callback();
			}
			if (Sent(result) && sentCallback != null)
			{
				sentCallback();
			}
		});
	}

	// A request about an object (a spin, a life) to one or more friends, ids separated by commas.
	public void ObjectAppRequest(string to, string title, string message, string objectId, OGActionType actionType, string data, Action callback, Action cancelCallback)
	{
		FB.AppRequest(message, actionType, objectId, to.Split(','), data, title, delegate(FBResult result)
		{
			if (Sent(result))
			{
				if (callback != null)
				{
					callback();
				}
			}
			else if (cancelCallback != null)
			{
				cancelCallback();
			}
		});
	}

	private bool Sent(FBResult result)
	{
		return string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text) && JObject.Parse(result.Text)["request"] != null;
	}

	// The requests that friends sent this user for that object and action (an empty list when there are none or on error).
	public void CheckRequests(string objectId, OGActionType actionType, Action<List<FacebookRequest>> callback)
	{
		FB.API("/me/apprequests?fields=id,from,object,action_type,data", HttpMethod.GET, delegate(FBResult result)
		{
			List<FacebookRequest> requests = new List<FacebookRequest>();
			if (string.IsNullOrEmpty(result.Error))
			{
				foreach (JToken r in JObject.Parse(result.Text)["data"])
				{
					if (r["object"] != null && (string)r["object"]["id"] == objectId && string.Equals((string)r["action_type"], actionType.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						requests.Add(new FacebookRequest((string)r["id"], (string)r["from"]["id"], (string)r["from"]["name"], objectId));
					}
				}
			}
			else
			{
				Debug.Log("Facebook requests: " + result.Error);
			}
			if (callback != null)
			{
				callback(requests);
			}
		});
	}

	// A post on the player's feed: callback when it is shared, errorCallback when it failed or was cancelled.
	public void Share(string title, string link, string linkCaption, string linkDescription, string picture, Action callback, Action errorCallback)
	{
		FB.Feed(string.Empty, link, title, linkCaption, linkDescription, picture, delegate(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error) && result.Text.Contains("post_id"))
			{
				if (callback != null)
				{
					callback();
				}
			}
			else if (errorCallback != null)
			{
				errorCallback();
			}
		});
	}
}
