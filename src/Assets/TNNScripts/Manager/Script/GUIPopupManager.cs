/*
 * Drives one shared popup panel that switches between several layouts: waiting, message,
 * OK/cancel, level-up, gifts, license purchase, achievement, login prompt, finished matches,
 * sprite message and about. Every Show call first hides all containers and buttons and brings the
 * panel forward at full alpha. It then enables one container and fills its labels by fixed array
 * index. The Show overloads and helper methods store confirm and cancel callbacks; Action or
 * CancelAction hides the popup, runs one of them and then clears both. A waiting popup can carry a
 * timeout coroutine that turns it into a connection error, unless Hide or another Show clears
 * m_timeout first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIPopupManager : GUIScript
{
	public delegate void FunctionToCall();
	public enum Type
	{
		Aguarde,
		Message,
		OkCancel,
		Levelup,
		Gifts,
		BuyLicense,
		Achievement,
		FacebookLogin,
		NewFinishedMatchs,
		SpritedMessage,
		About
	}
	public GameObject[] Containers;
	public UILabel[] Title;
	public UILabel[] Message;
	public GameObject OkButton;
	public GameObject OkCancelButton;

	public GameObject GiftDataPrefab;
	public UIGrid GiftGrid;
	
	/// <summary>
	/// These callbacks persist across later Show calls until Action or CancelAction clears them.
	/// </summary>
	FunctionToCall m_confirmFunction;
	FunctionToCall m_cancelFunction;

	UIPlaySoundList m_sound;

	Type m_myType;

	/// <summary>
	/// True only while a waiting popup's timeout is armed; clearing it lets TimeOutDelay end
	/// without showing an error.
	/// </summary>
	bool m_timeout = false;

	UIPlaySound [] m_allpopupSound;

	public Type MyType
	{
		get { return m_myType; }
	}

	void Start()
	{
		UpdateLabelByConstant();
		m_allpopupSound = GetComponentsInChildren<UIPlaySound>();
		m_sound = GetComponent<UIPlaySoundList>();
	}

	public override void UpdateLabelByConstant()
	{
		// Slots 0 to 2 hold the fixed button captions; Show writes slots 3 to 5, so the array
		// needs at least six labels.
		m_labelUpdatableByConstants[0].text = Localization.Get("POPUP_OK");
		m_labelUpdatableByConstants[1].text = Localization.Get("POPUP_YES");
		m_labelUpdatableByConstants[2].text = Localization.Get("POPUP_NO");
	}

	public static GUIPopupManager GetInstance()
	{
		// Searches the scene on every call instead of caching the result, and returns null if no
		// popup manager is present.
		return FindObjectOfType<GUIPopupManager>();
	}

	public void Show(Type type, string text1 = "", string text2 = "", string title = "")
	{
		m_myType = type;

		// Clearing every container first ensures only the layout chosen below is visible, whatever
		// was showing before.
		HideGameObjects();

		// Depth 15 and alpha 1 bring the panel forward and make it visible; Hide reverses this
		// with depth -10 and alpha 0 instead of deactivating the object.
		m_panelGUI.depth = 15;
		m_panelGUI.alpha = 1f;
		m_timeout = false;
		IsShow = true;
		// Each case uses fixed indices: Containers 0 to 9, Title 0 to 4 and Message 0 to 6.
		// Message and OkCancel share container 0 and differ only in which button is enabled.
		switch (type)
		{
			case Type.Aguarde:
				Containers[1].SetActive(true);
				Title[3].text = title;
				break;
			case Type.Message:
				Containers[0].SetActive(true);
				Title[0].text = title;
				Message[0].text = text1;
				OkButton.SetActive(true);
				break;
			case Type.OkCancel:
				Containers[0].SetActive(true);
				Title[0].text = title;
				Message[0].text = text1;
				OkCancelButton.SetActive(true);
				break;
			case Type.Levelup:
				Containers[2].SetActive(true);
				Title[1].text = title;
				Message[1].text = text1;
				Message[2].text = text2;
				m_sound.Play(0, false);
				break;
			case Type.Gifts:
				Containers[3].SetActive(true);
				break;
			case Type.BuyLicense:
				// UpdateAnchors is called right after each text change, before the container is
				// activated.
				Title[2].text = title;
				Title[2].UpdateAnchors();
				Message[3].text = text1;
				Message[3].UpdateAnchors();
				m_labelUpdatableByConstants[3].text = Localization.Get("POPUP_BUY_BUTTON");
				m_labelUpdatableByConstants[3].UpdateAnchors();
				Containers[4].SetActive(true);
				break;
			case Type.Achievement:
				Title[4].text = title;
				Title[4].UpdateAnchors();
				Message[4].text = text1;
				Message[4].UpdateAnchors();
				Containers[5].SetActive(true);
				m_sound.Play(0, false);
				break;
			case Type.FacebookLogin:
				Message[5].text = text1;
				Message[5].UpdateAnchors();
				m_labelUpdatableByConstants[4].text = Localization.Get("POPUP_FACEBOOK_LOGIN_BUTTON");
				Containers[6].SetActive(true);
				break;
			case Type.NewFinishedMatchs:
				Containers[7].SetActive(true);
				break;
			case Type.SpritedMessage:
				Containers[8].SetActive(true);
				Message[6].text = text1;
				break;
			case Type.About:
				// Fills the about text with a fixed version string, followed by F for the free
				// build or P otherwise.
				m_labelUpdatableByConstants[5].text = string.Format(Localization.Get("GENERAL_ABOUTTEXT"), "1.0.0", (GameConstants.GAME_VERSION == GameConstants.GAME_VERSIONS.FREE ? "F" : "P"));
				Containers[9].SetActive(true);
				// Scrolls the about text back to its start each time it opens.
				Containers[9].GetComponentInChildren<UIScrollView>().ResetPosition();
				break;
		}
	}

	/// <summary>
	/// This shorthand passes no second text, and any callbacks stored by an earlier call stay in
	/// place.
	/// </summary>
	public void Show(Type type, string text, string title)
	{
		Show(type, text, string.Empty, title);
	}

	/// <summary>
	/// The callbacks are stored before Show runs, because Show itself never touches them.
	/// </summary>
	public void Show(Type type, string text, string title, FunctionToCall confirmFunction, FunctionToCall cancelFunction = null)
	{
		m_confirmFunction = confirmFunction;
		m_cancelFunction = cancelFunction;

		Show(type, text, string.Empty, title);
	}

	/// <summary>
	/// Only the cancel callback is set; closing a level-up popup through CancelAction also runs
	/// VerifyPopupPowerUp.
	/// </summary>
	public void ShowLevelup(string text1, string text2, string title, FunctionToCall cancelFunction = null)
	{
		m_cancelFunction = cancelFunction;

		Show(Type.Levelup, text1, text2, title);
	}

	public void ShowAbout()
	{
		Show(Type.About, string.Empty, string.Empty);
	}

	public void ShowGift (List<GiftUser> list)
	{
		// Removes every current entry, then adds one GiftDataScript row per gift user; an empty
		// list leaves the grid empty but still opens the gifts popup.
		List<Transform> childList = GiftGrid.GetChildList();

		int totalSize = childList.Count;
		for (int i = 0; i < totalSize; ++i)
		{
			Destroy(GiftGrid.GetChild(i).gameObject);
		}

		totalSize = list.Count;
		for (int i = 0; i < totalSize; ++i)
		{
			GameObject newComponent = Instantiate(GiftDataPrefab) as GameObject;
			newComponent.transform.parent = GiftGrid.transform;
			newComponent.transform.localPosition = Vector3.zero;
			newComponent.transform.localScale = Vector3.one;
			GiftUser currentUser = list[i];
			newComponent.GetComponent<GiftDataScript>().Init(currentUser.name, currentUser.userID, currentUser.giros, currentUser.lives);
		}
		// The grid is flagged to lay out the new rows instead of positioning them here.
		GiftGrid.repositionNow = true;

		Show(Type.Gifts,string.Empty, string.Empty, string.Empty);
	}

	public void ShowNewFinishedMatchs(Match[] matchs)
	{
		// The finished-matches view is filled before Show enables container 7.
		Containers[7].GetComponent<NewFinishedGui>().Init(matchs);
		Show(Type.NewFinishedMatchs,string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// A delay of zero or less shows the waiting popup with no timeout; a delay of 5 arms m_timeout
	/// and starts TimeOutDelay.
	/// </summary>
	public void ShowWaiting(float timeOutDelay = 0, string title = "")
	{
		if (string.IsNullOrEmpty(title))
			title = Localization.Get("POPUP_WAITING");
		Show(Type.Aguarde, string.Empty, string.Empty, title);
		if (timeOutDelay > 0)
		{
			m_timeout = true;
			StartCoroutine(TimeOutDelay(timeOutDelay));
		}
	}

	public void ShowWaitOpponent()
	{
		Show(Type.SpritedMessage, Localization.Get("POPUP_WAIT_PLAYER_MESSAGE"), string.Empty);
	}

	public void ShowSpritedMessage(string text)
	{
		Show(Type.SpritedMessage, text, string.Empty);
	}

	public void ShowError()
	{
		Show(Type.Message, Localization.Get("POPUP_CONECTION_ERROR_MESSAGE"), string.Empty, Localization.Get("POPUP_CONECTION_ERROR_TITLE"));
	}

	/// <summary>
	/// Adds each frame's Time.deltaTime until the delay passes or m_timeout is cleared; a delay of
	/// 5 at 60 frames per second takes about 300 frames. The error is shown only if the popup is
	/// still waiting at the end.
	/// </summary>
	IEnumerator TimeOutDelay(float delay)
	{
		float time = 0f;
		while (time < delay && m_timeout)
		{
			time += Time.deltaTime;
			yield return null;
		}

		if (m_timeout)
		{
			ShowError();
		}
	}

	/// <summary>
	/// Hide runs first so the callback can open a new popup; ResetAction runs last and so also
	/// clears any callback that such a nested Show stored.
	/// </summary>
	public void Action()
	{
		Hide();
		if (m_confirmFunction != null)
		{
			m_confirmFunction();
		}
		ResetAction();
	}

	public void CancelAction()
	{
		Hide();
		if (m_cancelFunction != null)
		{
			m_cancelFunction();
		}

		// When a level-up popup is closed, any pending power-up offers are shown next.
		if (m_myType == Type.Levelup)
		{
			VerifyPopupPowerUp();
		}

		ResetAction();
	}

	public void ShareLevelUp()
	{
		// The waiting popup stays up until the share call reports back through one of two
		// callbacks: the first only hides the popup, the second replaces it with a message.
		GetInstance().ShowWaiting();
		string description = string.Format(Localization.Get("SHARE_LEVELUP_LINK_DESCRIPTION"), GameConstants.mainUser.Level);
		FacebookManager.instance.Share(Localization.Get("SHARE_LEVELUP_TITLE"), "https://apps.facebook.com/trivia_ninja", Localization.Get("SHARE_LEVELUP_LINK_CAPTION"),
			description,
			"http://app-host.example/Achievements/defaultPicture.png",
			() => {
				GetInstance().Hide();
			},
			() => {
				GetInstance().Show(Type.Message, Localization.Get("SHARE_LEVELUP_RESPONSE_SUCESSES"), Localization.Get("SHARE_LEVELUP_RESPONSE_TITLE"));
			});
	}

	/// <summary>
	/// Clears both callbacks so a later popup cannot run them again.
	/// </summary>
	void ResetAction()
	{
		m_confirmFunction = null;
		m_cancelFunction = null;
		StopCoroutine(TimeOutDelay(0));
	}

	public void Hide()
	{
		m_panelGUI.depth = -10;
		m_panelGUI.alpha = 0;
		// Clearing m_timeout here makes a running TimeOutDelay finish without showing the error.
		IsShow = m_timeout = false;
		HideGameObjects();
	}

	private void HideGameObjects()
	{
		// Every Containers entry must be assigned, since each one is deactivated without a null
		// check.
		int size = Containers.Length;
		for (int i = 0; i < size; ++i)
		{
			Containers[i].SetActive(false);
		}
		OkCancelButton.SetActive(false);
		OkButton.SetActive(false);
	}

	public void ShowSendGift()
	{
		// Hides the popup before asking the manager to create the send screen; this needs
		// CurGUIManager, which the manager sets when it instantiates this popup.
		Hide();
		CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.SendGiro, true);
	}

	/// <summary>
	/// The three flags are checked one by one, and all of them target the single Popup_PowerUp
	/// slot. InstantiateNewGUI returns early once that slot exists, so when several flags are true
	/// the same instance is reused: its type is overwritten and its fade restarts each time. With
	/// both skip_question and correct_answer set, the popup ends on correct_answer.
	/// </summary>
	void VerifyPopupPowerUp()
	{
		if (GameConstants.showSkipQuestionPopup)
		{
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_PowerUp, false);
			GUIHelper popupPowerUpGui = CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_PowerUp);
			((PopupPowerupScript)popupPowerUpGui.m_scriptReference).m_curPowerUpType = PopupPowerupScript.PowerUpSelectionType.skip_question;
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_PowerUp, true);
		}
		if (GameConstants.showEliminate2Popup)
		{
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_PowerUp, false);
			GUIHelper popupPowerUpGui = CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_PowerUp);
			((PopupPowerupScript)popupPowerUpGui.m_scriptReference).m_curPowerUpType = PopupPowerupScript.PowerUpSelectionType.eliminate_2;
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_PowerUp, true);
		}
		if (GameConstants.showCorrectAnswerPopup)
		{
			CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_PowerUp, false);
			GUIHelper popupPowerUpGui = CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Popup_PowerUp);
			((PopupPowerupScript)popupPowerUpGui.m_scriptReference).m_curPowerUpType = PopupPowerupScript.PowerUpSelectionType.correct_answer;
			CurGUIManager.ShowGUI((int)GUIManager.GUIType.Popup_PowerUp, true);
		}
	}


	public void ShowBuyLicense(string text, string title , FunctionToCall confirmFunction, FunctionToCall cancelFunction = null)
	{
		Show(Type.BuyLicense, text, title, confirmFunction, cancelFunction);
	}

	public void ShowAchievementPopup(string title = "", string coins = "", FunctionToCall confirmFunction = null, FunctionToCall cancelFunction = null)
	{
		// The coins text goes into the message label of container 5, and the title into its title
		// label.
		m_confirmFunction = confirmFunction;
		m_cancelFunction = cancelFunction;
		Show(Type.Achievement, coins, title);
	}

	public void ShowFacebookLoginPopup(string message = "", FunctionToCall confirmFunction = null, FunctionToCall cancelFunction = null)
	{
		m_confirmFunction = confirmFunction;
		m_cancelFunction = cancelFunction;
		// Only the message is passed in; Show sets the button caption from localization.
		Show(Type.FacebookLogin, message, string.Empty);
	}

}
