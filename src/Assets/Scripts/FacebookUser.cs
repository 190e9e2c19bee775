using System.Collections;
using UnityEngine;

// A Facebook user as the game shows it: id, name, e-mail (the player's own) and profile picture.
public class FacebookUser
{
	public delegate void WaitDownload(Texture texture);

	private string m_userId;
	private string m_name;
	private string m_email;
	private Texture m_profilePicture;
	private bool m_loadingPicture;

	public FacebookUser(string userId, string name, string email)
	{
		m_userId = userId;
		m_name = name;
		m_email = email;
	}

	public string UserId { get { return m_userId; } }
	public string Name { get { return m_name; } }
	public string Email { get { return m_email; } }
	public Texture profilePicture { get { return m_profilePicture; } }

	// Loads the picture once, waits for it and hands it to the callback (not called when it could not be loaded).
	public IEnumerator WaitPicDownload(WaitDownload callback)
	{
		if (m_profilePicture == null && !m_loadingPicture)
		{
			m_loadingPicture = true;
			FacebookManager.instance.LoadPictureAPI(m_userId, tex => { m_profilePicture = tex; m_loadingPicture = false; }, message => m_loadingPicture = false);
		}
		while (m_profilePicture == null && m_loadingPicture)
		{
			yield return null;
		}
		if (m_profilePicture != null && callback != null)
		{
			callback(m_profilePicture);
		}
	}
}
