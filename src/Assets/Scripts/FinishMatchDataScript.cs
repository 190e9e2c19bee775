/*
 * Fills one entry in the list of finished matches: the round count, the leader's name and
 * correct-answer count, and the opponent's picture. InitMatchData must run before SelectGame
 * because it sets the session type that SelectGame checks. SelectGame stores the match in
 * GameConstants.currentMatch and opens the finished-match GUI.
 */
using UnityEngine;

public class FinishMatchDataScript : FriendInterface {
	
	public UILabel m_roundCounter;	
	public UILabel m_winnerCounter;
	public UILabel m_winnerNameLabel;	

	public Match m_match;
	public MainMenuScript m_mainMenuRef;
	
	private SessionScript.Session_Type m_curSession;
	
	public Texture m_defaultMultiplayer;
	
	public void InitMatchData(MatchPlayer[] curPlayer)
	{
		m_curSession = SessionScript.Session_Type.FINALIZADOS;
		m_currentFriend = curPlayer;
		
		Init();
		
		// Shows completed turns plus one; for example, 4 completed turns displays 5.
		m_roundCounter.text = "Rodadas " + (m_match.TurnsCompleted +1).ToString();
                
        // For each player other than the main user, a match of more than two players uses the
        // default group texture. A two-player match loads that single opponent's Facebook picture.
        for (int i = 0; i < m_match.MatchPlayers.Length; ++i)
        {
			if (m_match.MatchPlayers[i].PlayerId != GameConstants.mainUser.parseUser.Username)
			{
				if (m_match.MatchPlayers.Length > 2)
				{
					SetTexture (m_defaultMultiplayer);
				}
				else
				{
					FacebookManager.instance.LoadPictureAPI (m_match.MatchPlayers[i].FacebookId, SetTexture, null);	
				}
			}
		}
		MatchPlayer leader = m_match.GetLeaderPlayer (string.Empty);
		m_winnerNameLabel.text = leader.PlayerName;		
		
		m_winnerCounter.text = leader.CorrectQuestions.ToString();
	}
	
	
	private void SetTexture(Texture tex)
	{
		// Returns without change if either picture widget is missing. Otherwise the placeholder
		// sprite is swapped for the texture.
		if(m_textureFriend == null || m_spriteFriend == null)
		{
			return;
		}
		m_textureFriend.mainTexture = tex;
		m_spriteFriend.gameObject.SetActive(false);
		m_textureFriend.gameObject.SetActive(true);
	}
	
	public void CloseFinishedMatchData()
	{
	}
    
    public void SelectGame()
    {
        if (m_curSession == SessionScript.Session_Type.FINALIZADOS)
        {
            GameConstants.currentMatch = m_match;
			m_mainMenuRef.CurGUIManager.InstantiateNewGUI ((int)GUIManager.GUIType.AboutFinished, true, GUIManager.GUIType.MainMenu);
        }
    }
}
