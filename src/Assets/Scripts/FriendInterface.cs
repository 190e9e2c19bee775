/*
 * Base for list entries that show either game players (m_currentFriend) or invitable Facebook
 * friends (m_invitableFriend). Init writes their names into m_nameLabel, and subclasses fill in
 * the picture widgets.
 */
using UnityEngine;

public class FriendInterface : MonoBehaviour {
	
	public MatchPlayer[] m_currentFriend;
	public FacebookUser[] m_invitableFriend;
	
	public UITexture m_textureFriend;
	public UISprite m_spriteFriend;
	
	public UILabel m_nameLabel;
	public UILabel m_twitterLabel;
	
	public UIGrid m_gridReference;
	
	void Start () {}
	void Update () {}
	
	public void Init()
	{
		if(m_currentFriend != null && m_invitableFriend != null)
		{
			// Having both arrays set pauses the editor through Debug.Break.
			Debug.Break();
		}

		if(m_nameLabel != null && m_currentFriend != null)
		{
			string names = string.Empty;
			
			int count = m_currentFriend.Length;
			for(int i = 0 ; i < count ; ++i)
			{
				// With several players, only the first word of each name is kept; for example,
				// "Ana Lima" and "Bruno Reis" give "Ana, Bruno". A single player keeps the full
				// name.
				if(count > 1)
				{
					names += m_currentFriend[i].PlayerName.Split(' ')[0];
				}
				else
				{
					names += m_currentFriend[i].PlayerName;
				}

				
				if(i < count - 1)
				{
					names += ", ";
				}
			}
			
			m_nameLabel.text = names;
		}

		// Invitable friends always show full names. If both arrays are set, this block overwrites
		// the label written above.
		if(m_nameLabel != null && m_invitableFriend != null)
		{
			string names = string.Empty;
			
			int count = m_invitableFriend.Length;
			for(int i = 0 ; i < count ; ++i)
			{

				names += m_invitableFriend[i].Name;
				
				
				if(i < count - 1)
				{
					names += ", ";
				}
			}
			
			m_nameLabel.text = names;
		}

	}
}
