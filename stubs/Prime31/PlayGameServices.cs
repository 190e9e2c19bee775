// Stand-in for Prime31's Play Game Services plug-in (PlayGameServices, GPGManager, GPGAchievementMetadata): a plain
// sign-in that always succeeds (raising GPGManager.authenticationSucceededEvent), no achievement metadata.
using System;
using System.Collections.Generic;

public class GPGAchievementMetadata
{
	public string achievementId;
}

public class GPGManager
{
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string, string> incrementAchievementFailedEvent;

	internal static void OnSignedIn(string playerId)
	{
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
	}
}

public class PlayGameServices
{
	static bool signedIn;

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
		UnityEngine.Debug.Log("Play Game Services: init " + clientId);
	}

	public static void attemptSilentAuthentication() { authenticate(); }

	public static void authenticate()
	{
		signedIn = true;
		GPGManager.OnSignedIn("player");
	}

	public static void signOut() { signedIn = false; }
	public static bool isSignedIn() { return signedIn; }
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification = true) { UnityEngine.Debug.Log("Play Game Services: achievement unlocked " + achievementId); }
	public static void showAchievements() { UnityEngine.Debug.Log("Play Game Services: achievements screen"); }
	public static void loadAllEvents() { UnityEngine.Debug.Log("Play Game Services: events loaded (none)"); }
	public static List<GPGAchievementMetadata> getAllAchievementMetadata() { return new List<GPGAchievementMetadata>(); }
}
