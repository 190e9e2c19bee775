/*
 * One entry in the friend-selection list, working in one of two modes set by m_isInvitableFriend.
 * A game friend (m_currentFriend[0]) can be added to or removed from the shared
 * GameConstants.opponentList. An invitable Facebook friend (m_invitableFriend[0]) can only be sent
 * an invite. Each action returns early when called in the wrong mode. Start finds the
 * SelectFriendScript, presets the toggle from opponentList membership, and loads the profile
 * picture.
 */
using UnityEngine;
using Parse;

public class FriendDataScript : FriendInterface {
	
	private bool m_isMainPlayer;
	
	[SerializeField]
	private SelectFriendScript m_guiReference;
	public GameObject m_closeButton;
	public UIToggle m_curToggle;
	
	public bool m_isInvitableFriend;

	public GameObject m_loadingImage;

	public void SetMainPlayer()
	{
		m_isMainPlayer = true;
		m_closeButton.SetActive(false);
	}
	
	public void AddRemovePlayer()
	{
		if(m_isInvitableFriend)
		{
			return;
		}

		if(m_curToggle.value)
		{
			// A friend already in the list is never added twice.
			if(!GameConstants.opponentList.Contains(m_currentFriend[0]))
			{
				// The list holds at most maxPlayerPerMatch - 1 opponents, which leaves a slot for
				// the main player. For example, with a maximum of 4, a fourth opponent's toggle is
				// switched back off.
				if(GameConstants.opponentList.Count < GameConstants.maxPlayerPerMatch - 1)
				{
					GameConstants.opponentList.Add(m_currentFriend[0]);
				}
				else
				{
					m_curToggle.value = false;
				}
			}
			

		}
		else
		{
			GameConstants.opponentList.Remove(m_currentFriend[0]);
		}
		
	}
	
	/// <summary>
	/// Adds without the duplicate or cap checks, and destroys the close button so the entry cannot
	/// be removed through it.
	/// </summary>
	public void AddPlayer()
	{
		if(m_isInvitableFriend)
		{
			return;
		}

        GameConstants.opponentList.Add(m_currentFriend[0]);
		
		Destroy(m_closeButton);
	}
	
	public void DeletePlayerData()
	{
		if(m_isInvitableFriend)
		{
			return;
		}

        GameConstants.opponentList.Remove(m_currentFriend[0]);

        // SelectFriendScript removes the entry's GameObject after the friend has left
        // opponentList.
        m_guiReference.DeletePlayerData(this.gameObject);
    }
	
	public void IniviteFriend()
	{
		if(!m_isInvitableFriend)
		{
			return;
		}
		
		
		// Shows a waiting popup. Of the two callbacks passed to DirectAppRequest, one hides it and
		// the other shows the invite-sent message.
		GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Aguarde, string.Empty, string.Empty, string.Empty);
		FacebookManager.instance.DirectAppRequest (
			m_invitableFriend[0].UserId,
			Localization.Get("INVITE_DIRECTREQUEST_TITLE"),
			Localization.Get("INVITE_DIRECTREQUEST_MESSAGE"),
            ()=>
            {
                GUIPopupManager.GetInstance().Hide();
            },
			() => GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("INVITE_DIRECTREQUEST_SENT_MESSAGE"), Localization.Get("INVITE_DIRECTREQUEST_SENT_TITLE")));
		
	}

	void Start ()
    {
		m_guiReference = GameObject.FindObjectOfType<SelectFriendScript>();

		if(m_curToggle != null)
		{
			// Toggle começa ligado caso pertença a lista
			m_curToggle.startsActive = GameConstants.opponentList.Contains(m_currentFriend[0]);
		}

		SetProfileImage();
	}

	private void SetProfileImage()
	{
		// Verifica se a foto é direto da API do Facebook
		if(!m_isInvitableFriend)
		{
			// The main player's entry is recognised by FacebookId matching the main user's
			// Username, which GUIHelper sets to the Facebook user id after linking. If the account
			// is not linked, only the loading image is hidden.
			if(m_currentFriend[0].FacebookId == GameConstants.mainUser.Username)
			{
				if(ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser))
				{
					StartCoroutine (FacebookManager.instance.UserMe.WaitPicDownload (SetTex));
				}
				else
				{
					m_loadingImage.SetActive(false);
				}

			}
			else
			{
				FacebookManager.instance.LoadPictureAPI(m_currentFriend[0].FacebookId, SetTex, ErrorImage);
			}
		}
		else
		{
			StartCoroutine(m_invitableFriend[0].WaitPicDownload(SetTex));
		}
	}

	/// <summary>
	/// A null texture only hides the loading image and leaves the placeholder sprite showing.
	/// </summary>
	public void SetTex(Texture tex)
	{
		if(tex != null)
		{
			if(m_textureFriend == null || m_spriteFriend == null)
			{
				return;
			}
			
			m_textureFriend.mainTexture = tex;
			m_spriteFriend.gameObject.SetActive(false);
			m_textureFriend.gameObject.SetActive(true);
		}
		else
		{
			m_loadingImage.SetActive(false);
		}
	}
    
    void ErrorImage (string message)
    {
        m_loadingImage.SetActive (false);
    }
}
