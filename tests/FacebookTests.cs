using System;
using System.Collections.Generic;
using System.IO;
using Facebook;
using UnityEngine;
using Xunit;

// The rules of Facebook gifts (issue 9), through FacebookManager and the main menu's gift check, on the FB stand-in.
public class FacebookTests
{
	const string Ana = "100001", Bruno = "100002", Carla = "100003";

	// A new world with FB_USER logged in through FacebookManager; a fresh data folder unless it goes on with the last one.
	static FacebookManager LogIn(string fbUser, bool freshFolder)
	{
		if (freshFolder)
			StubData.Folder = Path.Combine(Path.GetTempPath(), "trivia-fb-" + Guid.NewGuid().ToString("N"));
		UnityHost.Reset();
		Environment.SetEnvironmentVariable("FB_USER", fbUser);
		FacebookManager fb = new GameObject("FacebookManager").AddComponent<FacebookManager>();
		fb.Init(null);
		UnityHost.RunFrames(1);
		fb.Login(null);
		Assert.Equal(fbUser, fb.UserMe.UserId);
		return fb;
	}

	static List<FacebookRequest> Requests(string objectId, OGActionType action)
	{
		List<FacebookRequest> found = null;
		FacebookManager.instance.CheckRequests(objectId, action, r => found = r);
		return found;
	}

	static void Send(string to, string objectId)
	{
		bool sent = false;
		FacebookManager.instance.ObjectAppRequest(to, "title", "message", objectId, OGActionType.Send, "SEND", () => sent = true, null);
		Assert.True(sent);
	}

	[Fact]
	public void RequestReachesEachRecipientUntilDeleted()
	{
		LogIn(Ana, true);
		Send(Bruno + "," + Carla, GameConstants.OBJECTID_GIRO);

		LogIn(Bruno, false);
		Assert.Empty(Requests(GameConstants.OBJECTID_GIRO, OGActionType.AskFor));
		Assert.Empty(Requests(GameConstants.OBJECTID_LIFE, OGActionType.Send));
		FacebookRequest gift = Assert.Single(Requests(GameConstants.OBJECTID_GIRO, OGActionType.Send));
		Assert.Equal(new[] { Ana, "Ana Souza", GameConstants.OBJECTID_GIRO }, new[] { gift.senderID, gift.senderName, gift.objectID });
		gift.DeleteRequest();
		Assert.Empty(Requests(GameConstants.OBJECTID_GIRO, OGActionType.Send));

		LogIn(Carla, false);
		Assert.Single(Requests(GameConstants.OBJECTID_GIRO, OGActionType.Send));
	}

	// Ana sends a spin and a life, Carla a life; Bruno, one life short of the maximum, checks twice.
	[Fact]
	public void GiftsCountOnceAndLivesStopAtTheMaximum()
	{
		LogIn(Ana, true);
		Send(Bruno, GameConstants.OBJECTID_GIRO);
		Send(Bruno, GameConstants.OBJECTID_LIFE);
		LogIn(Carla, false);
		Send(Bruno, GameConstants.OBJECTID_LIFE);

		LogIn(Bruno, false);
		MainMenuScript menu = MainMenu();
		GameConstants.showGifts = true;
		GameConstants.life = GameConstants.maxLife - 1;
		int giros = GameConstants.giros;
		Call(menu, "CheckForGiros");
		Call(menu, "CheckForGiros");
		Call(menu, "CheckForPendingGifts");

		Assert.Equal(giros + 1, GameConstants.giros);
		Assert.Equal(GameConstants.maxLife, GameConstants.life);
		Assert.Empty(Requests(GameConstants.OBJECTID_GIRO, OGActionType.Send));
		Assert.Single(Requests(GameConstants.OBJECTID_LIFE, OGActionType.Send));
	}

	// The main menu with the gift popup it shows (only the parts the gift check uses).
	static MainMenuScript MainMenu()
	{
		GUIPopupManager popup = new GameObject("Popup").AddComponent<GUIPopupManager>();
		popup.m_panelGUI = new GameObject("Panel").AddComponent<UIPanel>();
		popup.Containers = new[] { new GameObject("0"), new GameObject("1"), new GameObject("2"), new GameObject("3") };
		popup.OkButton = new GameObject("Ok");
		popup.OkCancelButton = new GameObject("OkCancel");
		popup.GiftGrid = new GameObject("Grid").AddComponent<UIGrid>();
		popup.GiftDataPrefab = UnityHost.NewPrefab("Gift");
		GiftDataScript gift = popup.GiftDataPrefab.AddComponent<GiftDataScript>();
		gift.m_giftLabel = new[] { popup.GiftDataPrefab.AddComponent<UILabel>(), popup.GiftDataPrefab.AddComponent<UILabel>() };
		gift.m_table = popup.GiftDataPrefab.AddComponent<UITable>();
		new GameObject("Perfil Image");
		return new GameObject("MainMenu").AddComponent<MainMenuScript>();
	}

	static void Call(object target, string method)
	{
		target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(target, null);
	}
}
