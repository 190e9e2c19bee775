/*
 * Runs the options screen: sound and push-notification sliders, profile name and e-mail, Facebook
 * link or login buttons, language switching and sign-out. Awake sets the sliders from the current
 * audio and push state before it attaches their handlers. Start, Facebook login and ForceReinitGUI
 * all route through InitStart to refresh the profile. Closing fades out, and FinishFade then hands
 * the back button to the profile screen and destroys this GUI.
 */
using UnityEngine;
using System.Collections;
using System;
using FacebookHelper;
using System.Collections.Generic;

public class OptionsScript : GUIScript
{
	public UISprite[] m_allSliderBg;
	public UISlider[] m_allSlider;
	
	public Color m_enableSliderColor;
	public Color m_disableSliderColor;
	
	public bool m_loadProfile = false;
	
	public UILabel m_nameLabel;
	public UILabel m_emailLabel;
	
	private UIPlaySound sound;

	public UISlider[] m_debugSlider;
	public UISprite[] m_debugSliderBg;

	public UISprite[] m_facebookButtons; //0 = linkar, 1 = login
	public UISprite loadingImage;

	public GameObject[] debugObjects;
	public GameObject debugPanel;

	[SerializeField] private UILabel m_changeLangLabel;
	
	/// <summary>
	/// The values index m_allSlider and m_allSliderBg, so the enum order must match the order of
	/// both arrays.
	/// </summary>
	public enum SliderType
	{
		Sound,
		Notification,
		Email,
		Facebook
	}

	private void Awake()
	{
		// Hides the language button and every debug object at startup.
		m_changeLangLabel.transform.parent.gameObject.SetActive( false );

		foreach( GameObject obj in debugObjects )
		{
			obj.SetActive( false );
		}

		// The value is set before the onChange handler is added, so the initial state does not
		// trigger UpdateSound. No sound plays, since this is not a user change.
		m_allSlider[ (int)SliderType.Sound ].value = !AudioListener.pause ? 1 : 0;
		UpdateSliderBackground( SliderType.Sound, !AudioListener.pause, false );
		m_allSlider[ (int)SliderType.Sound ].onChange.Add( new EventDelegate( UpdateSound ) );
		
		bool pushNotificationEnabled = Parse.ParsePushNotification.instance.pushEnabled;
		m_allSlider[ (int)SliderType.Notification ].value = pushNotificationEnabled ? 1 : 0;
		UpdateSliderBackground( SliderType.Notification, pushNotificationEnabled, false );
		m_allSlider[ (int)SliderType.Notification ].onChange.Add( new EventDelegate( UpdateNotification ) );
	}
	
	void Start()
	{
		InitStart();
	}

	/// <summary>
	/// When the user's Parse account is linked to Facebook, it shows the cached picture and starts
	/// a coroutine that sets it again after the download. Otherwise it hides the loading image and
	/// shows both Facebook buttons.
	/// </summary>
	private void InitStart()
	{
		sound = GetComponent< UIPlaySound >();
		
		UpdateLabelByConstant();
		
		if( GameConstants.mainUser != null && Parse.ParseFacebookUtils.IsLinked( GameConstants.mainUser.parseUser ) )
		{
			if( m_loadProfile && m_profilePic != null)
			{
				SetTex( FacebookManager.instance.UserMe.profilePicture );
				StartCoroutine( FacebookManager.instance.UserMe.WaitPicDownload( SetTex ) );
				UpdateLabelByConstant();
			}
			
			m_facebookButtons[ 0 ].gameObject.SetActive( true );
			m_facebookButtons[ 1 ].gameObject.SetActive( false );
		} else // Se nao estiver logado
		{
			//deixa o status da foto como esta
			loadingImage.gameObject.SetActive( false );
			m_facebookButtons[ 0 ].gameObject.SetActive( true );
			m_facebookButtons[ 1 ].gameObject.SetActive( true );
		}
		
		SetBackButton();
	}

	/// <summary>
	/// Falls back to localised placeholder text when no user is signed in.
	/// </summary>
	public override void UpdateLabelByConstant()
	{
		if( GameConstants.mainUser != null )
		{
			m_nameLabel.text = GameConstants.mainUser.Name;
			m_emailLabel.text = GameConstants.mainUser.Email;
		} else
		{
			m_nameLabel.text = Localization.Get( "UNKWON_PLAYER" );
			m_emailLabel.text = Localization.Get( "UNKWON_EMAIL" );
		}
		UpdateChangeLabel();
	}
	
	void Update()
	{
		UpdateGUIScript();
	}
	
	private void UpdateSliderBackground( SliderType curType, bool isEnabled, bool playSound = true )
	{
		//Mudar cor
		if( isEnabled )
		{
			m_allSliderBg[ (int)curType ].color = m_enableSliderColor;
		} else
		{
			m_allSliderBg[ (int)curType ].color = m_disableSliderColor;
		}
		
		if( sound != null && playSound )
		{
			sound.Play();
		}
	}
	
	public void UpdateSound()
	{
		// Only a value of exactly 0 pauses audio. The int cast stores 1 for a full slider and 0
		// for an empty one.
		AudioListener.pause = UIProgressBar.current.value == 0 ? true : false;
		UpdateSliderBackground( SliderType.Sound, !AudioListener.pause );
		PlayerPrefs.SetInt("general_sound",(int)UIProgressBar.current.value);
	}
	
	public void UpdateNotification()
	{
		// Push is enabled only when the slider is exactly 1.
		Parse.ParsePushNotification.instance.pushEnabled = UIProgressBar.current.value == 1 ? true : false;
		UpdateSliderBackground( SliderType.Notification, Parse.ParsePushNotification.instance.pushEnabled );
	}
	
	public void UpdateEmail()
	{
		if( m_allSlider[ (int)SliderType.Email ].value == 1 )
		{
			UpdateSliderBackground( SliderType.Email, true );
		} else
		{
			UpdateSliderBackground( SliderType.Email, false );
		}
	}
	
	public void UpdateFacebook()
	{
		if( m_allSlider[ (int)SliderType.Facebook ].value == 1 )
		{
			UpdateSliderBackground( SliderType.Facebook, true );
		} else
		{
			UpdateSliderBackground( SliderType.Facebook, false );
		}
	}
	
	public void SignOut()
	{
		GUIPopupManager.GetInstance().Show( GUIPopupManager.Type.OkCancel,
		                                    Localization.Get( "OPTIONS_SIGNOUT_POPUP_MESSAGE" ),
		                                    Localization.Get( "OPTIONS_SIGNOUT_POPUP_TITLE" ),
		                                    ( ) => StartCoroutine(SignOutRoutine()),
		                                    null );
	}
	
	/// <summary>
	/// Waits until either Facebook or Parse reports logged out, then another half second. It then
	/// clears friends, the user, local values, achievement data and exam saves. It also deletes the
	/// read-matches key and the stored login data, then reloads the "init" scene.
	/// </summary>
	private IEnumerator SignOutRoutine()
	{
		GUIPopupManager.GetInstance().ShowWaiting();
		FacebookManager.instance.Logout();
		Parse.ParseUser.LogOut();

		while( FB.IsLoggedIn && Parse.ParseUser.CurrentUser != null )
		{
			yield return null;
		}
		yield return new WaitForSeconds( 0.5f );

		SendGiroFriendsScript.m_firstLogin = true;

		GameConstants.friendList.Clear();
		GameConstants.mainUser = null;
		GameConstants.ResetLocalValues();
		GameConstants.ResetLocalAchievementData();

		ExamMatchManager.DeleteAllSave();
		ExamMatchManager.m_gamePaused = null;
		
		( (MainMenuScript)CurGUIManager.GetGUIHelper( (int)GUIManager.GUIType.MainMenu ).m_scriptReference).ResetAchievementPopup();

		GUIPopupManager.GetInstance().Hide();

		LinkedPlayerPrefs.DeleteKey( "PP_NewMatchsFinished" );
		
		PlayerPrefs.SetString("isLogin",false.ToString());
		PlayerPrefs.SetString("emailData",string.Empty);
		PlayerPrefs.SetString("sessionData",string.Empty);
		
		Application.LoadLevel( "init" );
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A finished fade-in marks the screen as shown. A finished fade-out gives the back button back
	/// to the profile screen, destroys this GUI and saves the preferences.
	/// </summary>
	public override void FinishFade()
	{
		if( IsFadeIn )
		{
			IsShow = true;
			IsFadeIn = false;
		}
		
		if( IsFadeOut )
		{
			IsShow = false;
			IsFadeOut = false;
			
			CurGUIManager.GetGUIHelper( (int)GUIManager.GUIType.Perfil ).m_scriptReference.GetComponent< PerfilScript >().SetBackButton();
			CurGUIManager.DestroyGUI( (int)GUIManager.GUIType.Options );
			PlayerPrefs.Save();
		}
	}
	
	public void SetBackButton()
	{
		BackButtonHandler.instance.SetButtonFunction( GoToPerfil );
	}
	
	/// <summary>
	/// The profile screen is reinitialised even when a fade is in progress; only the close is
	/// skipped then.
	/// </summary>
	public void GoToPerfil()
	{
		( (PerfilScript)CurGUIManager.GetGUIHelper( (int)GUIManager.GUIType.Perfil ).m_scriptReference ).ReinitGUI();
		if( IsFadeIn || IsFadeOut)
		{
			return;
		}
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Options,true);
	}

	public void DebugPanel()
	{
	}

	public void ShowDebugAchievement()
	{
	}
	
	public void DebugWaitOpp()
	{
	}
	
	public void DebugAbout()
	{
	}

	public void DebugSetLanguage()
	{
	}

	public void DebugLevelUp()
	{
	}

	public void DebugResetFaceAchievements()
	{
	}

	private void DeleteAllAchievements()
	{
		GetAchievementsCompleted();
	}

	private void GetAchievementsCompleted()
	{
		FB.API( "/me/achievements?limit=80", Facebook.HttpMethod.GET, GetAchievementsCompletedCallback );
	}
	
	/// <summary>
	/// On a reply with no error, it sends one DELETE request for each achievement URL listed.
	/// </summary>
	private void GetAchievementsCompletedCallback( FBResult result )
	{
		if( string.IsNullOrEmpty( result.Error ) )
		{
			Achievement d = Newtonsoft.Json.JsonConvert.DeserializeObject< Achievement >( result.Text );

			for( int i = 0; i < d.data.Count; i++ )
			{
				FB.API( "/me/achievements?achievement=" + d.data[i].data.achievement.url, Facebook.HttpMethod.DELETE, DeleteAchievementCallbak );
			}
		}
	}

	private void DeleteAchievementCallbak( FBResult result )
	{
	}

	/// <summary>
	/// Registers InitStart with the options helper before showing the login popup, so a login can
	/// refresh this screen.
	/// </summary>
	public void LoginFacebook()
	{
		CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Options).SetAction( InitStart );

		GUIPopupManager.GetInstance().ShowFacebookLoginPopup( Localization.Get("POPUP_FACEBOOK_LOGIN_MESSAGE"),
		                                                                  CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Options).FacebookLogin, null );
	}
	
	/// <summary>
	/// Shows the loading image and hides the picture before rebuilding, so the picture only shows
	/// again once InitStart sets it.
	/// </summary>
	public void ForceReinitGUI()
	{
		loadingImage.transform.parent.gameObject.SetActive( true );
		loadingImage.gameObject.SetActive( true );
		m_profilePic.gameObject.SetActive( false );
		
		InitStart();
	}

	void UpdateChangeLabel()
	{
	}

	public void ChangeLanguage()
	{
		// Any language other than "Portugues" switches to "Portugues". Questions are reloaded in
		// the new language afterwards.
		if( Localization.language == "Portugues" )
		{
			Localization.language = "English";
		} else
		{
			Localization.language = "Portugues";
		}

		UpdateChangeLabel();
		StartCoroutine( QuestionsManager.instance.LoadAllQuestions() );
	}
}
