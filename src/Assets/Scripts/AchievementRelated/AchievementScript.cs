/*
 * Builds the achievements screen from two Facebook Graph requests made in sequence. The player's
 * earned achievements are fetched first, and that callback always goes on to fetch the app's full
 * list, so the earned list is ready (or null) when rows are built. Each app achievement becomes a
 * row: fully complete, showing partial progress from the main menu's local achievement data
 * matched by URL, or dropped when neither applies. A waiting popup covers the screen until Update
 * repositions the table once more, five seconds after the rows are made. The JSON classes at the
 * end mirror the Graph response fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AchievementScript : GUIScript
{
	public GameObject m_achievementSession;
	public UITable m_achievementTable;
	public UIScrollView m_achievementScroll;
	/// <summary>
	/// Holds the deserialized app achievement list; each entry in its data list yields at most one
	/// row.
	/// </summary>
	public AchievementAppList m_allAchievements;

	/// <summary>
	/// Counts every processed app achievement, including rows that were destroyed, so row names can
	/// skip numbers.
	/// </summary>
	private int m_achievementIndex;
	private bool m_repositionTable;
	private float m_curTimer;
	private bool m_alternateReposition;

	private MainMenuScript m_mainMenuRef;

	void Start () 
	{
		InitStart();
	}

	private void InitStart()
	{
		// Without a linked Facebook account no requests are made; the login popup offers to log in
		// or to go back to the profile screen.
		if(Parse.ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser))
		{
			// m_mainMenuRef must be set before the callbacks run, because rows for unearned
			// achievements read its AllAchievements list.
			m_mainMenuRef = (MainMenuScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).m_scriptReference;
			GUIPopupManager.GetInstance().ShowWaiting(0,string.Empty);
			UpdateLabelByConstant();
			GetAchievementsCompleted();
		}
		else
		{
			GUIPopupManager.GetInstance().ShowFacebookLoginPopup(Localization.Get("POPUP_FACEBOOK_LOGIN_MESSAGE"),CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Achievement).FacebookLogin,GoToPerfil);
		}
		SetBackButton();
	}

	void Update () 
	{
		UpdateGUIScript();

		if(m_repositionTable)
		{
			// The timer only runs after the last row is built. Once it passes 5 seconds, the table
			// is laid out again, the waiting popup is hidden and the timer resets; it does not run
			// again until the flag is set anew.
			m_curTimer += Time.deltaTime;
			if(m_curTimer > 5f)
			{
				m_repositionTable = false;
				m_achievementTable.Reposition();
				GUIPopupManager.GetInstance().Hide();
				m_alternateReposition = true;
				m_curTimer = 0f;
			}
		}
	}

	public void SetBackButton()
	{
		BackButtonHandler.instance.SetButtonFunction(GoToPerfil);
	}

	public override void FinishFade ()
	{
		if(IsFadeIn)
		{
			IsShow = true;
			IsFadeIn = false;
			SetBackButton();
		}
		if(IsFadeOut)
		{
			IsShow = false;
			IsFadeOut = false;
			// On fade out the back button is handed back to the profile screen before this screen
			// is destroyed.
			CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference.GetComponent<PerfilScript>().SetBackButton();
			CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Achievement);
		}
	}

	public override void UpdateLabelByConstant ()
	{
		m_labelUpdatableByConstants[0].text = Localization.Get("PERFIL_ACHIEVEMENT");
		m_labelUpdatableByConstants[1].text = Localization.Get("ACHIEVEMENT_MAIN_MESSAGE");
		m_labelUpdatableByConstants[2].text = Localization.Get("ACHIEVEMENT_SECONDARY_MESSAGE");
	}

	public void GoToPerfil()
	{
		BackButtonHandler.instance.ResetButtonFunction();
		
		// The profile screen is created first, so it can be reinitialised before this screen
		// starts its fading close.
		CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Perfil,true,GUIManager.GUIType.None);
		
		if(CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil) != null)
		{
			((PerfilScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ReinitGUI();
		}
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Achievement,true);
	}

	public GameObject InstantiateAchievementSession()
	{
		GameObject newAchievement = Instantiate(m_achievementSession,Vector3.zero,Quaternion.identity) as GameObject;
		// Assigning transform.parent keeps the world transform, so the local scale is reset to 1
		// afterwards. The name uses three digits: index 7 gives "Achievement 007".
		newAchievement.transform.parent = m_achievementTable.transform;
		newAchievement.name = "Achievement " + string.Format("{0:000}", m_achievementIndex);
		newAchievement.transform.localScale = new Vector3(1,1,1);
		return newAchievement;
	}

	private void GetAllAchievements()
	{
		string application = "YOUR_FACEBOOK_APP_ID";
		FB.API(application + "/achievements?limit=100",Facebook.HttpMethod.GET,GetAchievementsCallBack);
	}

	private void GetAchievementsCallBack(FBResult result)
	{
		if(string.IsNullOrEmpty(result.Error))
		{
			m_allAchievements = JsonConvert.DeserializeObject<AchievementAppList>(result.Text);

			for(int i=0;i<m_allAchievements.data.Count;i++)
			{
				GameObject newAchievement = InstantiateAchievementSession();

				int curHave = 0;
				bool isCompleted = false;
				// Linear search of the earned list by achievement id; setting curHave to Count
				// ends the loop on the first match. If the earned request failed,
				// m_myAchievementCompleted may still be null and nothing counts as earned.
				while(m_myAchievementCompleted != null && curHave < m_myAchievementCompleted.data.Count)
				{
					if(m_myAchievementCompleted.data[curHave].data.achievement.id.Equals(m_allAchievements.data[i].id))
					{
						isCompleted = true;
						curHave = m_myAchievementCompleted.data.Count;
					}
					else
					{
						curHave++;
					}
				}

				if(isCompleted)
				{
					// For earned rows the progress argument i * 1f only feeds the first percent
					// text, which the session script overwrites with 100%. The reward is the Graph
					// points times GameConstants.achievementAward, e.g. 10 points with an award of
					// 5 gives +50.
					newAchievement.GetComponent<AchievementSessionScript>().InitSession(m_allAchievements.data[i].id,
					                                                                    i * 1f,
					                                                                    m_allAchievements.data[i].data.points * GameConstants.achievementAward,
					                                                                    isCompleted);
				}
				else
				{
					int curAchiev = 0;
					AchieveData curAchieveData = null;
					// Unearned achievements are matched to local progress data by URL, again
					// stopping at the first match.
					while(curAchiev < m_mainMenuRef.AllAchievements.Count)
					{
						if(m_mainMenuRef.AllAchievements[curAchiev].AchievementURL.Equals(m_allAchievements.data[i].url))
						{
							curAchieveData = m_mainMenuRef.AllAchievements[curAchiev];
							curAchiev = m_mainMenuRef.AllAchievements.Count;
						}
						else
						{
							curAchiev++;
						}
					}

					if(curAchieveData != null)
					{
						newAchievement.GetComponent<AchievementSessionScript>().InitSession(m_allAchievements.data[i].id,
						                                                                    Mathf.Clamp01((float)curAchieveData.VerifyPercentAchieve()),
						                                                                    m_allAchievements.data[i].data.points * GameConstants.achievementAward,
						                                                                    isCompleted);
					}
					else
					{
						Debug.Log("Not Found: " + m_allAchievements.data[i].url);
						// An app achievement with no local counterpart gets no row, though the
						// index still advances below.
						Destroy(newAchievement);
					}
				}

				m_achievementIndex++;
				m_achievementTable.Reposition();
			}

			// Starts the delayed relayout in Update, which also hides the waiting popup.
			m_repositionTable = true;
			
			m_achievementScroll.ResetPosition();
		}
		else
		{
			GUIPopupManager.GetInstance().ShowError();
		}
	}

	private void GetAchievementsCompleted()
	{
		FB.API("/me/achievements?limit=80",Facebook.HttpMethod.GET,GetAchievementsCompletedCallback);
	}

	Achievement m_myAchievementCompleted;

	private void GetAchievementsCompletedCallback(FBResult result)
	{
		if(string.IsNullOrEmpty(result.Error))
		{
			// On error the previous value (initially null) is kept, yet the app list is still
			// requested so the screen can be built without earned data.
			m_myAchievementCompleted = JsonConvert.DeserializeObject<Achievement>(result.Text);
		}
		GetAllAchievements();
	}

	public void ForceReinitGUI()
	{
		InitStart();
	}
}

public class AchievementAppList
{
	public List<AchievementByApplication> data {get;set;}
}

public class AchievementByApplication
{
	public string url {get;set;}
	public string type {get;set;}
	public string title {get;set;}
	public List<AchievementImage> image{get;set;}
	public string description {get;set;}
	public string updated_time {get;set;}

	public AchievementPoints data {get;set;}
	public string id {get;set;}
	public ApplicationKeyData application {get;set;}
	public ContextData context {get;set;}
}

public class AchievementImage
{
	public string url {get;set;}
	public int width {get;set;}
	public int height {get;set;}
}

public class AchievementPoints
{
	public int points {get;set;}
}

public class ApplicationKeyData
{
	public string name {get;set;}
	public string url {get;set;}
	public string id {get;set;}
}

public class ContextData
{
	public int display_order {get;set;}
}
