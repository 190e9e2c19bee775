/*
 * Shows one group of objects when the player is signed in to Google Play Games and another group
 * when not. It follows sign-in success through GPGManager events, lets the player sign in or
 * confirm a sign-out in a popup, and caches achievement metadata by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayServicesMenu : MonoBehaviour
{

	public static PlayServicesMenu instance;

	public Dictionary<string,GPGAchievementMetadata> m_achieveMeta;

	[SerializeField]
	private GameObject[] m_logedObjects;
	[SerializeField]
	private GameObject[] m_notLogedObjects;
	[SerializeField]
	private GameObject m_debugObjects;
	
	void Awake()
	{
		// Only the first instance is stored and hides the debug objects; later instances are not
		// destroyed.
		if( instance == null )
		{
			instance = this;
			
			m_debugObjects.SetActive(false);
		}
	}
	
	void Start()
	{
		// check log status
		SetActiveObjects(PlayGameServices.isSignedIn());
	}

	void OnEnable()
	{
		// These subscriptions are removed in OnDisable, so a disabled menu gets no sign-in events.
		GPGManager.authenticationFailedEvent += onSignInFail;
		GPGManager.authenticationSucceededEvent += onSignInSuccess;
		GPGManager.incrementAchievementFailedEvent += onIncrementFail;
	}
	
	void OnDisable()
	{
		GPGManager.authenticationFailedEvent -= onSignInFail;
		GPGManager.authenticationSucceededEvent -= onSignInSuccess;
		GPGManager.incrementAchievementFailedEvent -= onIncrementFail;
	}

	void OnDestroy()
	{
		if( instance == this )
			instance = null;
	}

	void onSignInFail( string r )
	{
	}
	
	void onSignInSuccess( string r )
	{
		// After sign-in the objects are refreshed, events are loaded, and a MainMenuScript in the
		// scene, if one exists, checks achievements again.
		SetActiveObjects(PlayGameServices.isSignedIn());

		PlayGameServices.loadAllEvents();

		// verify achievements
		MainMenuScript mms = FindObjectOfType<MainMenuScript>() ;
		if( mms != null )
		{
			mms.VerifyAchievements(true);
		}

	}
	
	void onIncrementFail( string t1, string t2 )
	{

	}

	#region USER INTERFACE
	public void Login()
	{
		if (!PlayGameServices.isSignedIn())
		{
			// login with only GPG
			PlayGameServices.authenticate();

		}else{
			// When already signed in, the player must confirm in an OK/Cancel popup. Only OK signs
			// out and switches to the signed-out objects.
			GUIPopupManager.GetInstance().Show( GUIPopupManager.Type.OkCancel,
			                                   Localization.Get("PLAY_LOGOUT_MESSAGE"),
			                                   Localization.Get("PLAY_LOGOUT_TITLE"),
											   ()=>{
				
				PlayGameServices.signOut();
				SetActiveObjects(false);
				
			}, null );
		}
	}

	public void ShowAchievements()
	{
		if(PlayGameServices.isSignedIn())
			PlayGameServices.showAchievements();
	}
	#endregion

	public void PrintMetaData()
	{
	}
	
	public void GetAchievementMeta()
	{
		if( !PlayGameServices.isSignedIn() )
			return;
		
		// The metadata is built once, and it is built only after sign-in. Two entries with the
		// same id would make Dictionary.Add throw.
		if( m_achieveMeta != null ) return ;
		
		m_achieveMeta = new Dictionary<string, GPGAchievementMetadata>();
		
		List<GPGAchievementMetadata> metaList = PlayGameServices.getAllAchievementMetadata();
		int count = metaList.Count;
		for( int i=0; i < count; i++ )
		{
			m_achieveMeta.Add(metaList[i].achievementId,metaList[i]);
		}
	}

	/// <summary>
	/// The two groups are always set opposite to each other.
	/// </summary>
	private void SetActiveObjects( bool loged )
	{
		int size = m_logedObjects.Length;
		for( int i=0; i < size; i++ )
		{
			m_logedObjects[i].SetActive( loged );
		}
		
		size = m_notLogedObjects.Length;
		for( int i=0; i < size; i++ )
		{
			m_notLogedObjects[i].SetActive( !loged );
		}
	}
}
