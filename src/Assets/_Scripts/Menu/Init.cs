/*
 * Runs the start-up menu. Awake picks the localization language, updates the daily flags and
 * starts loading questions. Start initialises the Facebook, Parse, Play Games and Heyzap SDKs,
 * resumes a saved email session if one exists, and sets ad listeners that mute audio and grant the
 * video reward. WaitFacebookAndLogin handles Facebook sign-in, then Parse sign-in with a 20-second
 * timeout, then loads the inGame scene and fills the Parse user from the Facebook profile.
 * inLoginProcess blocks a second login and the quit dialog while a login runs; Reset clears it and
 * stops both named coroutines.
 */
#define GOOGLE_PLAY
using UnityEngine;
using System.Collections;
using System.Threading.Tasks;
using System;
using System.Threading;
using Heyzap;

public class Init : MonoBehaviour {
	
	private bool inLoginProcess;
	
	public UITweener guiButtonTween;
	public UITweener loadingTween;
    public GameObject m_UIRoot;
    public QuestionReaderWebPlayer m_readerWebPlayer;

    private bool m_enableVerificationGoToInGameWeb = false;
	
	void Awake () {
		
		// set language
		
		if(Application.systemLanguage == SystemLanguage.Portuguese)
			Localization.language = "Portugues";
		else
			Localization.language = "English";
		
		// set state initial
		
		inLoginProcess = false;
		Input.multiTouchEnabled = false;
		
		// reset send question statistics
		if(Utils.CheckForTomorrow(true)) {
			// When Utils.CheckForTomorrow(true) reports a new day, the send-question flag is
			// reset.
			PlayerPrefs.SetInt(GameConstants.resetSendKey, 1);
			GameConstants.showSend = true; // reset new send
		}
		Utils.CheckToday(true);
		
		// load questions
		managerRef = QuestionsManager.instance;
		
		// Skips starting the load a second time when a load is already running.
		if(!managerRef.questionsLoading)
			StartCoroutine(managerRef.LoadAllQuestions());
		
		guiButtonTween.ResetToBeginning();
    }

    void Update()
    {
    }

	void Start(){

        // -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on.
        Screen.sleepTimeout = -1;

        FacebookManager.instance.Init(InitCallback);
		// Started by name so that Reset can stop it with StopCoroutine(string).
		StartCoroutine("WaitFacebookInit");

		BackButtonHandler.instance.SetButtonFunction(Quit);

		//Parse
		Parse.ParseAnalytics.TrackAppOpenedAsync();
		Parse.ParsePushNotification.instance.Init(true);
		
		// A general_sound value of 0, which is also the default, pauses audio; any other value
		// unpauses it.
		AudioListener.pause = PlayerPrefs.GetInt("general_sound", 0) == 0 ? true : false;

        // play game services
        PlayGameServices.init("YOUR_GOOGLE_PLAY_CLIENT_ID"
            , true
            , true
            , true);

        // Needs isLogin stored as "True" and a non-empty emailData. Setting m_loginEmail makes
        // InitCallback return early, so the Facebook login buttons stay hidden while the saved
        // session resumes.
        if (bool.Parse(PlayerPrefs.GetString("isLogin", false.ToString())) && !string.IsNullOrEmpty(PlayerPrefs.GetString("emailData")))
        {
            GameConstants.mainUser = new User();
            StartCoroutine(GameConstants.mainUser.Become(PlayerPrefs.GetString("sessionData"), LoginCallback));
            m_loginEmail = true;
        }

        // Automatic fetching is off, so the listeners below fetch a new ad after each failure or
        // hide.
        HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
        HZIncentivizedAd.fetch();
        HZIncentivizedAd.setDisplayListener((string adState, string adTag) => {
            if (adState == "failed" || adState == "hide")
                HZIncentivizedAd.fetch();

            if (adState == "audio_starting")
                AudioListener.volume = 0;

            if (adState == "audio_finished")
                AudioListener.volume = 1;

            if (adState == "incentivized_result_complete")
            {
                // The popup and the coin grant both use GameConstants.VIDEO_REWARD.
                GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, string.Format(Localization.Get("REWARD_VIDEO_SUCCESS"), GameConstants.VIDEO_REWARD), Localization.Get("REWARD_VIDEO_TITLE"));
                Profile.instance.AddCoin(GameConstants.VIDEO_REWARD);
            }
        });

        HZInterstitialAd.fetch();
        HZInterstitialAd.setDisplayListener((string adState, string adTag) => {
            if (adState == "failed")
                HZInterstitialAd.fetch();

            if (adState == "audio_starting")
                AudioListener.volume = 0;

            if (adState == "audio_finished")
                AudioListener.volume = 1;

            // The interstitial is fetched again with the same tag once it closes.
            if (adState == "hide")
                HZInterstitialAd.fetch(adTag);
        });
    }
	
	/// <summary>
	/// When offline, shows the variant of the error popup that leads to quitting instead of
	/// retrying.
	/// </summary>
	public void Initialize(){
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
            if (inLoginProcess)
                return;

            inLoginProcess = true;
            StartCoroutine("WaitFacebookAndLogin");
        }
		else
			ShowConectionErrorPopup(true);
	}
	
	public void InitCallback()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (m_loginEmail)
                return;

            GUIPopupManager.GetInstance().Hide();
            guiButtonTween.PlayForward();
            loadingTween.PlayForward();

            // If Facebook already has a session, login continues without waiting for a button
            // press.
            if (FB.IsLoggedIn)
            {
                Debug.Log("OPSSSSSSSSS");
                Initialize();
            }
        }
        else {
            ShowConectionErrorPopup(true);
        }
	}
	
	/// <summary>
	/// Waits up to 20 seconds, counted from Time.deltaTime, for Facebook to initialise. Losing the
	/// connection or timing out shows the retry popup.
	/// </summary>
	private IEnumerator WaitFacebookInit(){
		
		const float timeOut = 20; //segundos
		Debug.Log("Waiting for Facebook Init (1)... ");
		
		float timeElpased = 0;
		while(!FacebookManager.instance.Initialized){
			if(Application.internetReachability == NetworkReachability.NotReachable){
                ShowConectionErrorPopup(false);
				break;
			}
			
			timeElpased += Time.deltaTime;
			if(timeElpased >= timeOut){ 
				ShowConectionErrorPopup(false);
				break;
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Shared by WaitFacebookAndLogin and reset to zero before its timed Parse wait.
	/// </summary>
	private float timeElpased = 0;
	private float timeOut = 20;
	
	private IEnumerator WaitFacebookAndLogin(){
		
		timeElpased = 0;
		
		guiButtonTween.PlayReverse();
		loadingTween.PlayReverse();
		
		// Reset is passed as the login callback.
		if(!FB.IsLoggedIn)
			FacebookManager.instance.Login(Reset);
		
		Debug.Log("Waiting for Facebook Login (2)... ");
		// This wait has no timeout; only loss of connection ends it early.
		while(!FB.IsLoggedIn){
			
			if(Application.internetReachability == NetworkReachability.NotReachable){
                ShowConectionErrorPopup(false);
				break;
			}
			
			yield return null;
		}
		if(!FB.IsLoggedIn)
			yield break; // the connection popup lets the player try again
		
		Debug.Log("Login at Parse with Facebook (3)... ");
		
		Task<Parse.ParseUser> logInTask = Parse.ParseFacebookUtils.LogInAsync(FB.UserId, FB.AccessToken, FB.AccessTokenExpiresAt);
		
		Debug.Log("Waiting for Parse Login (4)... ");
		
		timeElpased = 0;
		while(!logInTask.IsCompleted){
			timeElpased += Time.deltaTime;

			if(timeElpased >= timeOut){ 
				Debug.Log("Timeout");
				ShowConectionErrorPopup(false);
				break;
			}
			yield return null;
		}
		if(!logInTask.IsCompleted)
			yield break; // timed out: the connection popup lets the player try again

		if (logInTask.Exception != null)
        {
            ShowConectionErrorPopup(false);
            Debug.LogError("Parse Login Error: " + logInTask.Exception.Message);
            yield return null;
            yield break;
		}
		else
		{
			GameConstants.mainUser = null; // the menu takes up the Facebook user's session
			GoToInGameScene();
		
			m_enableVerificationGoToInGameWeb = true;
		}
        
        Debug.Log("Completed Parse Login (5)... ");
		
        Parse.ParseUser user = logInTask.Result;
		FacebookUser fbUser = FacebookManager.instance.UserMe;
		
        Debug.Log("Completed Parse Login (6)... ");

		// Runs after the scene load has been requested. SaveAsync is started but not awaited.
		user[User.FIELD_NAME] = fbUser.Name;
		user.Email = fbUser.Email;
		user.Username = fbUser.UserId;

		Debug.Log("Completed Parse Login (7)... ");

		user.SaveAsync();
		Parse.ParsePushNotification.instance.Prepare(fbUser.UserId);
        // Start's saved-session path also needs emailData, which this flow does not write.
        PlayerPrefs.SetString("isLogin", bool.TrueString);
    }
	
	#region Popup methods
	
	/// <summary>
	/// true leads to QuitTimeOut; false leads to ConectionProblemHandler, which resets the menu so
	/// the player can try again.
	/// </summary>
	private void ShowConectionErrorPopup(bool typeNotInitialize = false){
        if (typeNotInitialize)
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_CONECTION_ERROR_MESSAGE1"), Localization.Get("POPUP_CONECTION_ERROR_TITLE1"), QuitTimeOut);
        else
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_CONECTION_ERROR_MESSAGE"), Localization.Get("POPUP_CONECTION_ERROR_TITLE"), ConectionProblemHandler);
    }
	
	private void ConectionProblemHandler(){
		Reset();
	}
	
	/// <summary>
	/// StopCoroutine with a string stops only coroutines started by name, as both of these are.
	/// </summary>
	void Reset(){
		inLoginProcess = false;
		
		StopCoroutine("WaitFacebookAndLogin");
		StopCoroutine("WaitFacebookInit");
		
		GUIPopupManager.GetInstance().Hide();
		
		guiButtonTween.PlayForward();
		loadingTween.PlayForward();
	}

	void Quit(){
		
		// The quit dialog is ignored while a login is in progress.
		if(inLoginProcess)
			return;
		
		GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel, Localization.Get("INIT_POPUP_TEXT"), Localization.Get("INIT_POPUP_TITLE"), 			delegate() {
			print("Quit Confirm");
			Application.Quit();
		}, null);
		
	}
	
	void QuitTimeOut(){
		GUIPopupManager.GetInstance().Hide();
		// Waits one second before offering the quit dialog.
		StartCoroutine(PrepareToQuit());
	}
	
	IEnumerator PrepareToQuit(){
		yield return new WaitForSeconds(1f);
		Quit();
	}
	
	#endregion
	
	void GoToInGameScene(){
		
        PlayGameServices.attemptSilentAuthentication();
		Application.LoadLevel("inGame");
    }
	
	#region Login Email Menu
	
	public GameObject m_loginEmailGUI;
	
	public void ShowLoginEmailGUI(){
		m_loginEmailGUI.SetActive(true);
	}
	
	private bool m_loginEmail = false;

    /// <summary>
    /// A failure shows the default retry popup. A success loads the inventory, saves the Parse user
    /// and enters the game.
    /// </summary>
    void LoginCallback(User.Result result)
    {
        Debug.Log(result.sucess);
        if (!result.sucess)
        {
            GUIPopupManager.GetInstance().Hide();
            ShowConectionErrorPopup();
        }
        else
        {
            Profile.instance.LoadInventory();
            GameConstants.mainUser.parseUser.SaveAsync();
            GUIPopupManager.GetInstance().Hide();
            GoToInGameScene();
        }
    }
	
	#endregion
	
	private QuestionsManager managerRef;
	
	public void ResetBackButton(){
		BackButtonHandler.instance.SetButtonFunction(Quit);
	}
	
	public void AfterGUIButtonFadeIn(){
    }
}
