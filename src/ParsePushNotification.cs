using UnityEngine;
using System;
using System.Linq;

namespace Parse
{
	public class ParsePushNotification : MonoBehaviour 
	{
		public const string PP_PushEnabled = "PP_PushEnabled";

		private static ParsePushNotification m_instance;
		private string m_userId;
		
		[SerializeField]
		private bool m_pushEnabled = false;

		#region Public API
		public static ParsePushNotification instance
		{
			get 
			{	return m_instance;}
		}

		public bool pushEnabled
		{
			get { return m_pushEnabled; }
			set
			{
				m_pushEnabled = value;
				
				PlayerPrefs.SetInt(PP_PushEnabled, value ? 1 : 0);

				// get current installation
				var installation = ParseInstallation.CurrentInstallation;

				// add/remove the channel we use to send push
				if(value)
				{
					if(!installation.Channels.Contains("partida"))
						installation.Channels.Add("partida");
				}
				else
				{
					if(installation.Channels.Contains("partida"))
						installation.Channels.Remove("partida");
				}
				
				PlayerPrefs.Save();
				
				installation.SaveAsync();
			}
		}
		
		#endregion

		#region Private API
		void Awake()
		{
			if(m_instance == null)
			{
				DontDestroyOnLoad(gameObject);
				
				m_instance = this;
				
				ParsePush.ParsePushNotificationReceived += (sender, args) =>
				{
					#if UNITY_ANDROID && !UNITY_EDITOR
					// as of now (Jun 09, 2014), Android doesn't allow showing the push 
					// notification when the app is running in the foreground. It essentially ignores it.
					// Therefore, we manually forward it to the native code
					var pluginClass = new AndroidJavaClass("com.parse.ParsePushUnityHelper");

					var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

					pluginClass.CallStatic("handleParsePushNotificationReceived", activity, args.StringPayload);
					#endif
				};
			}
			else if(m_instance != this)
			{
				Destroy(gameObject);
				return;
			}
			
		}

		#endregion

		public void Init(bool enabledOnInstal = true)
		{
			m_pushEnabled = PlayerPrefs.GetInt(PP_PushEnabled, enabledOnInstal  ? 1 : 0) == 1 ? true : false;
		}
		
		public void Prepare(string userId)
		{
			m_userId = userId;

			UpdateInstallation();
		}

		private void UpdateInstallation()
		{
			var installation = ParseInstallation.CurrentInstallation;
			
			installation["username"] = m_userId;
			installation["language"] = Application.systemLanguage.ToString();
			
			if(installation.Channels == null)
				installation.Channels = new System.Collections.Generic.List<string>();
			
			// by default push is enabled
			pushEnabled = m_pushEnabled;
		}

		#region Debug
		static bool m_log = true;
		
		public static bool DisplayLog
		{
			set { m_log = value;}
		}
		#endregion
	}
}
