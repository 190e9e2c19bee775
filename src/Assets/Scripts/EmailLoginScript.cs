/*
 * Drives the e-mail login, sign-up and password-reset screen against Parse. Login first checks the
 * two login fields, then looks up Parse users whose e-mail matches and branches on how many it
 * finds. With exactly one match it logs in with that username, and LoginCallback either enters the
 * game or keeps a Facebook-linked account on this screen. Sign-up builds a username from the
 * e-mail and signs it up, and SignUpCallback starts a fresh profile. Login and sign-up both
 * replace the shared GameConstants.mainUser before any network call, and both store the username
 * and session token in PlayerPrefs before loading the "inGame" scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;

public class EmailLoginScript : MonoBehaviour
{

	/// <summary>
	/// The two panels are switched as a pair: ShowEmailSignup shows m_emailSignup (the login
	/// fields) and OnEnable shows m_emailNewUser (the sign-up fields), so one is active after
	/// either call.
	/// </summary>
	public GameObject m_emailSignup;
	public GameObject m_emailNewUser;
	
	public UILabel m_emailSignupLabel;
	public UIInput m_passwordSignupLabel;
	public UILabel m_messageErrorLabel;
	
	public UILabel m_emailNewUserLabel;
	public UIInput m_passwordNewUserLabel;
	public UIInput m_confirmPasswordNewUserLabel;
	public UILabel m_newUserErrorMessage;
	
	public UILabel m_resetPassword;
	
	public GameObject m_loginEmailGUI;
	public Init m_initScript;
	
	private float timeElpased = 0.0f;
	private float timeOut = 160.0f;
	
	void Start()
	{
		m_resetPassword.text = Localization.Get("EMAIL_LOGIN_FACEBOOK_RESET_LOGIN");
	}
	
	void Update()
	{
		// Validation runs every frame, so the empty-field message appears and clears as the player
		// types.
		VerifyErrorMessage();
	}
	
	public void ShowEmailSignup()
	{
		m_newUserErrorMessage.text = string.Empty;
		
		m_emailSignup.SetActive(true);
		m_emailNewUser.SetActive(false);
	}
	
	public void Login()
	{
		if (VerifyErrorMessage())
		{
			// A fresh User is created before the lookup so that GetUsernameResult later calls
			// Login on a clean object.
			GameConstants.mainUser = new User();
			StartCoroutine(GetUsernameUsingEmail(m_emailSignupLabel.text, GetUsernameResult));
		}
	}
	
	private void LoginCallback(User.Result result)
	{
		
		if (!result.sucess)
		{
			// Hides the waiting popup that GetUsernameUsingEmail opened and that stayed up through
			// the login call.
			GUIPopupManager.GetInstance().Hide();
			m_messageErrorLabel.text = Localization.Get("EMAIL_LOGIN_ERROR_DATA");
		}
		else
		{
			Profile.instance.LoadInventory();
			GameConstants.mainUser.parseUser.SaveAsync();
			GUIPopupManager.GetInstance().Hide();
			// A Facebook-linked account gets no stored credentials and stays on this screen with a
			// message instead of entering the game.
			if (!ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser))
			{
				PlayerPrefs.SetString("emailData", GameConstants.mainUser.Username);
				PlayerPrefs.SetString("sessionData", GameConstants.mainUser.parseUser.SessionToken);
				GoToInGameScene();
			}
			else
			{
				GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("EMAIL_LOGIN_FACEBOOK_LINKED_MESSAGE"),
					Localization.Get("EMAIL_LOGIN_FACEBOOK_LINKED"));
			}
		}
	}
	
	/// <summary>
	/// Returns true only when both login fields are filled. It clears the error label, but keeps
	/// the two login-result errors because Update calls this every frame.
	/// </summary>
	private bool VerifyErrorMessage()
	{
		if (string.IsNullOrEmpty(m_emailSignupLabel.text) || string.IsNullOrEmpty(m_passwordSignupLabel.value))
		{
			m_messageErrorLabel.text = Localization.Get("EMAIL_LOGIN_EMPTY_DATA");
		}
		else
		{
			
			// Without this check, a "not found" message set by GetUsernameResult would be wiped
			// one frame later, since the fields are still filled.
			if(!m_messageErrorLabel.text.Equals(Localization.Get("EMAIL_LOGIN_ERROR_DATA")) && 
				!m_messageErrorLabel.text.Equals(Localization.Get("EMAIL_LOGIN_EMAIL_NOT_FOUND")))
			{
				m_messageErrorLabel.text = string.Empty;
			}

			return true;
		}
		
		return false;
	}
	
	public void Signup()
	{
		if (string.IsNullOrEmpty(m_emailNewUserLabel.text) || string.IsNullOrEmpty(m_passwordNewUserLabel.value) ||
		    string.IsNullOrEmpty(m_confirmPasswordNewUserLabel.value))
		{
			m_newUserErrorMessage.text = Localization.Get("EMAIL_LOGIN_EMPTY_DATA");
		}
		else
		{
			m_newUserErrorMessage.text = string.Empty;
			if (m_passwordNewUserLabel.value.Equals(m_confirmPasswordNewUserLabel.value))
			{
				// Length is checked only after the two passwords match; for example, "abc12" (5
				// characters) is rejected.
				if (m_passwordNewUserLabel.value.Length < 6)
				{
					m_newUserErrorMessage.text = Localization.Get("EMAIL_LOGIN_SHORT_PASSWORD");
				}
				else
				{
					GUIPopupManager.GetInstance().ShowWaiting(0.0f, string.Empty);
					GameConstants.mainUser = new User();
					string[] split = m_emailNewUserLabel.text.Split('@');
					string auxUserName = split[0] + string.Format("{0:0000}", UnityEngine.Random.Range(0, 9999));
					GameConstants.mainUser.Create(auxUserName, 
					                              m_passwordNewUserLabel.value, 
					                              m_emailNewUserLabel.text, 
					                              auxUserName, 
					                              false);
					
					StartCoroutine(GameConstants.mainUser.SignUp(SignUpCallback));
				}
			}
			else
			{
				m_newUserErrorMessage.text = Localization.Get("EMAIL_LOGIN_ERROR_PASSWORD");
			}
		}
	}
	
	private void SignUpCallback(User.Result result)
	{
		if (result.sucess)
		{
			GUIPopupManager.GetInstance().Hide();
			// Create player profile
			GameConstants.lifeTimer = GameConstants.emptyDate;				
			Profile.instance.ResetInventory();
			
			StartCoroutine(GameConstants.mainUser.Save());
			PlayerPrefs.SetString("emailData", GameConstants.mainUser.Username);
			PlayerPrefs.SetString("sessionData", GameConstants.mainUser.parseUser.SessionToken);
			GoToInGameScene();				
		}
		else
		{
			GUIPopupManager.GetInstance().Hide();
			// Every sign-up failure is shown as the duplicate-e-mail message, whatever the cause.
			m_newUserErrorMessage.text = Localization.Get("EMAIL_LOGIN_EMAIL_DUPLICATE");
		}
	}
	
	private void GoToInGameScene()
	{		
		PlayerPrefs.SetString("isLogin", true.ToString());
		Application.LoadLevelAsync("inGame");
		Debug.Log("Loading Level GAME");
	}
	
	public void CloseLoginEmailGUI()
	{
		m_initScript.ResetBackButton();
		m_loginEmailGUI.SetActive(false);
		m_newUserErrorMessage.text = string.Empty;
	}
	
	private void OnEnable()
	{
		// Each time this GUI is enabled, the back button is pointed at CloseLoginEmailGUI and the
		// sign-up panel is shown first.
		BackButtonHandler.instance.SetButtonFunction(CloseLoginEmailGUI);
		m_emailSignup.SetActive(false);
		m_emailNewUser.SetActive(true);
	}
	
	#region GET_USERNAME
	/// <summary>
	/// Polls the Parse query once per frame. On a fault it shows the error popup and returns
	/// without calling the callback.
	/// </summary>
	public IEnumerator GetUsernameUsingEmail(string curEmail, Action<string[]> callback)
	{
		GUIPopupManager.GetInstance().ShowWaiting(0.0f, string.Empty);
		var usernameQuery = ParseUser.Query.WhereEqualTo("email", curEmail);

		var usernameTask = usernameQuery.FindAsync();
		while (!usernameTask.IsCompleted)
		{
			yield return null;
		}	
		if (usernameTask.IsFaulted)
		{
			GUIPopupManager.GetInstance().ShowError();
			yield break;
		}
		if(callback != null)
		{
			callback(InitUsernames(usernameTask.Result));
		}
	}
	
	/// <summary>
	/// Walks the result twice, once to size the array and once to fill it with usernames.
	/// </summary>
	private string[] InitUsernames(IEnumerable<ParseUser> objs)
	{
		int count = 0;
		foreach(ParseUser u in objs)
		{
			count++;
		}
		
		string[] usernames = new string[count];
		int i = 0;
		foreach(ParseUser u in objs)
		{
			usernames[i] = u.Username;
			i++;
		}
		
		return usernames;
	}
	
	private void GetUsernameResult(string[] result)
	{
		// No match shows "not found" and more than one match shows "duplicate". With exactly one,
		// the waiting popup stays up while Login runs, and LoginCallback hides it.
		if(result.Length < 1)
		{
			GUIPopupManager.GetInstance().Hide();
			m_messageErrorLabel.text = Localization.Get("EMAIL_LOGIN_EMAIL_NOT_FOUND");
		}
		else if(result.Length > 1)
		{
			m_messageErrorLabel.text = Localization.Get("EMAIL_LOGIN_EMAIL_DUPLICATE");
			GUIPopupManager.GetInstance().Hide();
		}
		else
		{
			StartCoroutine(GameConstants.mainUser.Login(result[0], m_passwordSignupLabel.value, LoginCallback));
		}
	}
	
	#endregion
	
	#region RESETTING_PASSOWORD
	public void ResettingPassword()
	{
			GUIPopupManager.GetInstance().ShowWaiting(0.0f, string.Empty);
			timeElpased = 0.0f;
			// With an empty e-mail field, the waiting popup just opened is hidden and the player
			// is asked to type an e-mail.
			if(string.IsNullOrEmpty(m_emailSignupLabel.text))
			{
				GUIPopupManager.GetInstance().Hide();
				GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("EMAIL_LOGIN_FACEBOOK_INSERT_EMAIL"),
					string.Empty);
			}
			else
			{
				StartCoroutine(ResetPasswordProcedure());
			}
	}
	
	private IEnumerator ResetPasswordProcedure()
	{
		// Polls the reset request each frame. Once it completes, the waiting popup is replaced by
		// a failure or a success message.
		var requestPasswordTask = ParseUser.RequestPasswordResetAsync(m_emailSignupLabel.text);
		while(!requestPasswordTask.IsCompleted)
		{
			yield return null;
		}
		GUIPopupManager.GetInstance().Hide();
		if(requestPasswordTask.IsFaulted)
		{
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("EMAIL_LOGIN_FAULT_RESET_MESSAGE"),
				string.Empty);
		}
		else
		{
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("EMAIL_LOGIN_FACEBOOK_RESET_MESSAGE"),
				string.Empty);
		}
	}
	#endregion
}
