/*
 * Helper attached to a GUI. It opens the roulette and runs the Facebook login, which links a
 * Facebook account to the current Parse user. FacebookLogin starts the Facebook init and
 * WaitFacebookInit, and the init callback leads through Initialize to the WaitFacebookAndLogin
 * coroutine. After a successful link, the Parse user is updated and GameConstants.mainUser is
 * rebuilt. The helper then loads friends and inventory, runs the action set by SetAction, and
 * refreshes any open GUIs. Coroutines are started by name so that Reset can stop them by name.
 */
using UnityEngine;
using System.Collections;
using Parse;

public class GUIHelper : MonoBehaviour
{		
	public GUIScript m_scriptReference;	
	/// <summary>
	/// Guards against running WaitFacebookAndLogin twice. It is cleared by Reset and on a failed
	/// link, and it is not cleared on the success path.
	/// </summary>
	private bool inLoginProcess = false;
	private float timeElpased = 0.0f;
	/// <summary>
	/// Seconds to wait for the Parse link, counted in frame time.
	/// </summary>
	private float timeOut = 20.0f;
	
	public delegate void FunctionToCall();
	
	private FunctionToCall m_action;
	
	/// <summary>
	/// Creates the roulette GUI the first time it is needed. Its flags are set before
	/// InitCategorySession so that the session setup can read them, and the GUI is shown last.
	/// </summary>
	public void ShowRouletteGUI(bool isEnableVerification = false, bool isLearnMode = false, bool isAutoRoll = false, int[] correctList = null)
	{
		if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Roulette) == null)
		{
			m_scriptReference.CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Roulette, false, GUIManager.GUIType.None);
		}
		GameObject roulette = m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Roulette).gameObject;
		RouletteScript script = roulette.GetComponent<RouletteScript>();
		script.EnableVerification = isEnableVerification;
		script.LearnMode = isLearnMode;
		script.AutoRoll = isAutoRoll;
		script.InitCategorySession(correctList);
		
		m_scriptReference.CurGUIManager.ShowGUI((int)GUIManager.GUIType.Roulette, true);
	}
	
	public void FacebookLogin()
	{
		Debug.Log("Facebook Login");

		// Inicializa o Facebook
		FacebookManager.instance.Init(InitCallback);
		// Started by name so that Reset can stop it with StopCoroutine(string).
		StartCoroutine("WaitFacebookInit");
		if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.MainMenu) != null)
		{
			((MainMenuScript)m_scriptReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).m_scriptReference).ForceReinitGUI();
		}
		
		if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil) != null)
		{
			((PerfilScript)m_scriptReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ForceReinitGUI();
		}
		
	}
	
	public void SetAction(FunctionToCall curAction)
	{
		m_action = curAction;
	}
	
	private void InitCallback()
	{
		// When offline, shows the variant of the connection popup that has no OK handler.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			GUIPopupManager.GetInstance().Hide();
			
			//Inicializacao de procedimentos
			Initialize();
		}
		else
		{
			ShowConectionErrorPopup(true);
		}
	}
	
	private void Initialize()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			print("initialize");
			if (inLoginProcess)
			{
				return;
			}						
			inLoginProcess = true;			
			// Obtem o id do facebook
			StartCoroutine("WaitFacebookAndLogin");
		}
		else
		{
			ShowConectionErrorPopup(true);
		}
	}
	
	private IEnumerator WaitFacebookInit()
	{
		GUIPopupManager.GetInstance().ShowWaiting(0.0f, string.Empty);

		Debug.Log ("Waiting for Facebook Init (1)... ");
		
		// Waits until Facebook reports initialized, or stops early with the connection popup if
		// the device goes offline.
		while(!FacebookManager.instance.Initialized)
		{
			// Verifica se não esta conectado no facebook.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
		    	ShowConectionErrorPopup();
				break;
			}

			yield return null; 
		}

		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator WaitFacebookAndLogin()
	{
		timeElpased = 0.0f;
		
		// FacebookManager.Login receives Reset; when Reset runs, it stops both login coroutines
		// and clears the guard.
		if (!FB.IsLoggedIn)
		{
			FacebookManager.instance.Login(Reset);
		}
		
		Debug.Log ("Waiting for Facebook Login (2)... ");
		// Processo de login do Facebook
		while(!FB.IsLoggedIn)
		{

			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				ShowConectionErrorPopup();
				break;
			}
			
			yield return null;
		}
		// Reached when the device went offline while waiting for the Facebook login.
		if (!FB.IsLoggedIn)
		{
			yield break; // the connection popup lets the player try again
		}
		
		Debug.Log ("Login at Parse with Facebook (3)... ");
		//Efetua o login no Parse com o Facebook
		var logInTask = ParseFacebookUtils.LinkAsync(GameConstants.mainUser.parseUser, FB.UserId, FB.AccessToken, FB.AccessTokenExpiresAt);
		
		Debug.Log ("Waiting for Parse Login (4)... ");
		// Espera o processo de login do Parse finalizar
		timeElpased = 0.0f;
		// Gives up after timeOut (20 seconds) of accumulated frame time and shows the connection
		// popup.
		while(!logInTask.IsCompleted)
		{
			timeElpased += Time.deltaTime;
			if (timeElpased >= timeOut)
			{
				Debug.Log("Timeout");
		        ShowConectionErrorPopup();
				break;
			}
			yield return null;
		}

		if (!logInTask.IsCompleted || logInTask.Exception != null) // failed or timed out: the popup's OK undoes the link
		{
			// The guard is cleared so that the player can start the login again.
			inLoginProcess = false;
		    ShowConectionErrorPopup();					
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("LOGIN_ERROR_MESSAGE"),
                Localization.Get("POPUP_CONECTION_ERROR_TITLE1"), UnlinkProcedure);					
			yield return null;
		}
		else
		{		
			// The old username is captured before mainUser is replaced, so that the main menu can
			// update matches stored under it.
			string oldUserID = string.Empty;
			if(GameConstants.mainUser != null)
			{
				oldUserID = GameConstants.mainUser.Username;
			}
			Debug.Log("OldUser: " + oldUserID);
			
			Debug.Log("Completed Parse Login (5)... ");		
	        
			Debug.Log ("FB userId: " + FB.UserId);
			// Obtem o usuario da memoria inerna
			var user = GameConstants.mainUser.parseUser;
			FacebookUser fbUser = FacebookManager.instance.UserMe;
			
			Debug.Log("Completed Parse Login (6)... ");
			// Apenas faz a atualizacao dos dados, isso por que eh importante atualizar apenas quando o login eh completo
			user[User.FIELD_NAME] = fbUser.Name;
			user.Email = fbUser.Email;	
			// The username becomes the Facebook user id, which FriendDataScript compares against
			// each player's FacebookId.
			user.Username = fbUser.UserId;
			
			Debug.Log ("Completed Parse Login (7)... ");
			user.SaveAsync();
	        
			PlayerPrefs.SetString("isLogin", true.ToString());
			PlayerPrefs.SetString("emailData", string.Empty); // a linked user logs in with Facebook (EmailLoginScript keeps e-mail logins of unlinked users only)
			
			Debug.Log(PlayerPrefs.GetString("isLogin"));
			// Reset - atualiza o usuario
			GameConstants.mainUser = new User();									
			GameConstants.mainUser.Load();				

			// Loads 20 game friends into friendList and 20 invitable friends into inviteList.
			FacebookManager.instance.GetFriends(20, LoadFriendsCallback, false);
			FacebookManager.instance.GetFriends(20, LoadInviteCallback, true);
			Profile.instance.LoadInventory();
			// Load learn mode data
			if(UnityEngine.PlayerPrefs.HasKey(GameConstants.PP_LEARNMODE_TRIAL_DATA))
			{
				System.DateTime auxDate;
				System.DateTime.TryParse(UnityEngine.PlayerPrefs.GetString(GameConstants.PP_LEARNMODE_TRIAL_DATA), out auxDate);
				if(GameConstants.mainUser.LearnGameFirstAccess < auxDate)
				{
					GameConstants.mainUser.LearnGameFirstAccess = auxDate;
				}
			}
			// Load simulation mode data
			if(UnityEngine.PlayerPrefs.HasKey(GameConstants.PP_SIMULATION_TRIAL_DATA))
			{
				System.DateTime auxDate;
				System.DateTime.TryParse(UnityEngine.PlayerPrefs.GetString(GameConstants.PP_SIMULATION_TRIAL_DATA), out auxDate);
				if(GameConstants.mainUser.SimulationFirstAccess < auxDate)
				{
					GameConstants.mainUser.SimulationFirstAccess = auxDate;
				}
			}
			GUIPopupManager.GetInstance().Hide();
			
			// The action set by SetAction runs only after a successful link.
			if (m_action != null)
			{
				m_action();
			}
			
			UpdateGUIsAfterChangeUser(oldUserID);
		}
	}
	
	private void ShowConectionErrorPopup(bool typeNotInitialize = false)
	{
		// With typeNotInitialize set, the popup has no OK handler. Otherwise its OK runs
		// ConectionProblemHandler, which calls Reset.
		if (typeNotInitialize)
		{
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_CONECTION_ERROR_MESSAGE1"), Localization.Get("POPUP_CONECTION_ERROR_TITLE1"));
		}
		else
		{
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_CONECTION_ERROR_MESSAGE"), Localization.Get("POPUP_CONECTION_ERROR_TITLE"), ConectionProblemHandler);
		}
	}
	
	private void Reset()
	{
		inLoginProcess = false;			
		this.StopCoroutine("WaitFacebookAndLogin");
		this.StopCoroutine("WaitFacebookInit");
		GUIPopupManager.GetInstance().Hide();		
	}
	
	private void ConectionProblemHandler()
	{
		Reset();
	}
	
	private void LoadFriendsCallback(FacebookUser[] userList)
	{
		// The friend list is rebuilt from scratch, with each friend's Facebook user id passed as
		// both ids to MatchPlayer.Create.
		GameConstants.friendList.Clear();
		
		for(int i = 0 ; i < userList.Length ; ++i)
		{
			GameConstants.friendList.Add(MatchPlayer.Create(userList[i].UserId, userList[i].UserId, userList[i].Name));
		}
	}
	
	private void LoadInviteCallback(FacebookUser[] userList)
	{
		GameConstants.inviteList = userList;
	}
	
	public void UpdateGUIsAfterChangeUser(string oldID)
	{
		// The main menu is updated only when there was a previous user id; the other GUIs are
		// reinitialised whenever they exist.
		if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.MainMenu) != null  && !string.IsNullOrEmpty(oldID))
		{
			((MainMenuScript)m_scriptReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).m_scriptReference).UpdateMatchPlayers(oldID);
		}
		
		if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil) != null)
		{
			((PerfilScript)m_scriptReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ForceReinitGUI();
		}
		
		if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Options) != null)
		{
			((OptionsScript)m_scriptReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Options).m_scriptReference).ForceReinitGUI();
		}
		if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Achievement) != null)
		{
			((AchievementScript)m_scriptReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Achievement).m_scriptReference).ForceReinitGUI();
		}
        if(m_scriptReference.CurGUIManager.GetGUI((int)GUIManager.GUIType.Ranking) != null)
        {
            ((LeaderboardScript)m_scriptReference.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Ranking).m_scriptReference).ForceReinitGUI();
        }
		
	}
	
	private void UnlinkProcedure()
	{
		StartCoroutine(Unlink());
	}
	
	private IEnumerator Unlink()
	{
		GUIPopupManager.GetInstance().ShowWaiting(0.0f, string.Empty);
		// On failure, the unlink shows the connection popup whose OK runs Reset.
		var unlinkTask = ParseFacebookUtils.UnlinkAsync(GameConstants.mainUser.parseUser);
        while (!unlinkTask.IsCompleted)
        {
			yield return null;
		}
		GUIPopupManager.GetInstance().Hide();
		if (unlinkTask.IsFaulted)
		{
			ShowConectionErrorPopup();
		}
	}
}
