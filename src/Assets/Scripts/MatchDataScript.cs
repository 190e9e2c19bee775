/*
 * Drives one row of the match list, fills it from its Match and opens the right screen when the
 * row is picked. InitMatchData must run first: it stores the session type, colours the winner's
 * score, and loads the opponent picture or the group picture. It also hooks the row to
 * NewFinishedGui's static OnMarkAsRead event, so the "new" mark hides when the popup marks this
 * match as read. SelectGame reads the stored session and the match to decide between the roulette,
 * a challenge game, or the About screens.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using FacebookHelper;

public class MatchDataScript : FriendInterface
{
	public UILabel m_roundCounter;
	public UILabel[] m_winCounter;
	public UILabel[] m_loseCounter;
	public UISprite m_sessionSprite;
	public Color[] m_sessionColors;
	public Match m_match;
	public MainMenuScript m_mainMenuRef;

	/// <summary>
	/// Set by InitMatchData and read by SelectGame to choose which screen to open.
	/// </summary>
	private SessionScript.Session_Type m_curSession;
	
	public Texture m_defaultMultiplayer;
	public Color m_winnerColor;
	
	public Vector3 m_position;
	
	public GameObject m_loadingImage;

	/// <summary>
	/// For finished matches, colours the winning side's counters and shows the "new" sprite when
	/// newFinished is true. For all sessions, it then stores the session and players before calling
	/// the inherited Init. It fills the round label and the two score labels from m_match, so
	/// m_match must already be assigned.
	/// </summary>
	public void InitMatchData( SessionScript.Session_Type sessionType, MatchPlayer[] curPlayer, bool newFinished = false )
	{
		switch( sessionType )
		{
		case SessionScript.Session_Type.SUA_VEZ:
			break;
		case SessionScript.Session_Type.AGUARDANDO:
			break;
		case SessionScript.Session_Type.VEZ_DELES:
			break;
		case SessionScript.Session_Type.FINALIZADOS:
			if( m_match.WinnerId != null)
			{
				if (m_match.WinnerId.Equals(GameConstants.mainUser.Username))
				{
					MarkWinnerGame(true);
				}
				else
				{
					MarkWinnerGame (false);
				}
			}
			if( newFinished )
			{
				m_sessionSprite.gameObject.SetActive(true);
			}
			// Removing the handler before adding it keeps one subscription per row even when
			// InitMatchData runs again on the same row.
			NewFinishedGui.OnMarkAsRead -= HideNewMark;
			NewFinishedGui.OnMarkAsRead += HideNewMark;
			break;
		}
		m_curSession = sessionType;
		m_currentFriend = curPlayer;
		
		Init();
		
		// Shows the round now being played, capped at maxRound. If maxRound were 6 and 6 turns
		// were done, 7 is clamped to 6.
		m_roundCounter.text = Mathf.Clamp(m_match.TurnsCompleted + 1, 0, GameConstants.maxRound).ToString();

		int winCounter = 0;
		int loseCounter = 0;
		
		/*****************************************
		 * Singleplayer vs. Multiplayer
		 *****************************************/
		for( int i = 0; i < m_match.MatchPlayers.Length; i++ )
		{
			// Every player who is not the signed-in user counts as an opponent, and the label
			// shows the best opponent score. With opponents at 4 and 9 correct answers,
			// loseCounter ends at 9.
			if(m_match.MatchPlayers[i].PlayerId != GameConstants.mainUser.parseUser.Username)
			{
				loseCounter = Mathf.Max( m_match.MatchPlayers[ i ].CorrectQuestions, loseCounter );
				
				// Se mais de 2 players, a foto é diferente
				if( m_match.MatchPlayers.Length > 2 )
				{
					SetTexture( m_defaultMultiplayer );
				} else
				{
					FacebookManager.instance.LoadPictureAPI( m_match.MatchPlayers[ i ].FacebookId,
					                                        SetTexture,
					                                        ErrorImage );
				}
			} else
			{
				winCounter = m_match.MatchPlayers[ i ].CorrectQuestions;
			}
		}//for
		
		// Only the first label of each array gets text, while MarkWinnerGame colours every label
		// in the array.
		m_winCounter[ 0 ].text = winCounter.ToString();
		m_loseCounter[ 0 ].text = loseCounter.ToString();
	}
	
	/// <summary>
	/// Handler for NewFinishedGui.OnMarkAsRead, which passes the ids just marked as read. The
	/// sprite hides only if this row's match is among them.
	/// </summary>
	private void HideNewMark( List<string> l )
	{
		if( l.Contains(m_match.MatchId) )
		{
			m_sessionSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// OnMarkAsRead is static, so without this the event would keep calling HideNewMark on a
	/// destroyed row.
	/// </summary>
	void OnDestroy()
	{
		NewFinishedGui.OnMarkAsRead -= HideNewMark;
	}
	
	private void ErrorImage( string message )
	{
		m_loadingImage.SetActive( false );
	}
	
	/// <summary>
	/// Callback for the Facebook picture load and for the group picture. It replaces the
	/// placeholder sprite with the texture, and does nothing when either widget is missing.
	/// </summary>
	private void SetTexture( Texture tex )
	{
		if( m_textureFriend == null || m_spriteFriend == null )
		{
			return;
		}
		
		m_textureFriend.mainTexture = tex;
		m_spriteFriend.gameObject.SetActive( false );
		m_textureFriend.gameObject.SetActive( true );
	}

	/// <summary>
	/// Ignored while the main menu is fading or showing the level-up popup. Otherwise it publishes
	/// this match to GameConstants.currentMatch and opens the screen for the stored session.
	/// </summary>
	public void SelectGame()
	{
		if (m_mainMenuRef.IsFadeOut || m_mainMenuRef.IsFadeIn || m_mainMenuRef.ShowPopupLevelUp) {
			return;
		}

		//Se Vez do usuario
		if( m_curSession == SessionScript.Session_Type.SUA_VEZ )
		{
			GameConstants.currentMatch = m_match;
			// A new list holding every player except the signed-in user, rebuilt on each
			// selection. Challenge mode reads it below.
			GameConstants.opponentList = new List<MatchPlayer>();
			for (int i = 0; i < m_match.MatchPlayers.Length; i++) {
				if(m_match.MatchPlayers[ i ].PlayerId != GameConstants.mainUser.parseUser.Username)
				{
					GameConstants.opponentList.Add( m_match.MatchPlayers[ i ] );
				}
			}

			
			if( m_match.Type == Match.MatchType.Quick )
			{
				m_mainMenuRef.CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Roulette, false, GUIManager.GUIType.None ); //Roleta
				// The signed-in user's own entry, whose per-category correct answers fill the
				// roulette.
				MatchPlayer curPlayer = null;
				for (int i = 0; i < m_match.MatchPlayers.Length; i++) {
					if(m_match.MatchPlayers[ i ].PlayerId == GameConstants.mainUser.parseUser.Username)
					{
						curPlayer = m_match.MatchPlayers[ i ];
					}
				}

				m_mainMenuRef.CurGUIManager.GetGUIHelper( (int)GUIManager.GUIType.MainMenu ).ShowRouletteGUI( false, false, false, curPlayer.CorrectQuestionsPerCategory );
				m_mainMenuRef.CurGUIManager.CloseGUI( (int)GUIManager.GUIType.MainMenu, true );
			}
			
			if( m_match.Type == Match.MatchType.Challenge )
			{
				m_mainMenuRef.CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.InGame, false, GUIManager.GUIType.None ); // Gui Partida
				GameObject challengeObj = m_mainMenuRef.CurGUIManager.GetGUI( (int)GUIManager.GUIType.InGame ).gameObject;
				ChallengeManager cm = challengeObj.GetComponent<ChallengeManager>();
				// The ChallengeManager is also returned here, so the Equals check keeps it and
				// destroys every other MatchManager on the in-game GUI.
				MatchManager[] anotherMatchManager = challengeObj.GetComponents< MatchManager >();
				
				// Desabilita os outros Match Managers
				for( int i = 0; i < anotherMatchManager.Length; i++ )
				{
					if( !anotherMatchManager[ i ].Equals( cm ) )
					{
						Destroy( anotherMatchManager[ i ] );
					}
				}
				cm.enabled = true; // Habilita o Manager
				cm.SetOpponent( GameConstants.opponentList.ToArray() );
				cm.Init();
				cm.InitMatch();
				
				m_mainMenuRef.CurGUIManager.ShowGUI( (int)GUIManager.GUIType.InGame, true ); // mostra a gui
				// The match is attached after InitMatch and ShowGUI, and SetPlayer runs only once
				// CurrentMatch is set.
				cm.CurrentMatch = GameConstants.currentMatch;
				cm.SetPlayer();
				m_mainMenuRef.CurGUIManager.CloseGUI( (int)GUIManager.GUIType.MainMenu, true );
			}
		}
		
		if( m_curSession == SessionScript.Session_Type.VEZ_DELES )
		{
			GameConstants.currentMatch = m_match;

			m_mainMenuRef.CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.About, true, GUIManager.GUIType.MainMenu );
		}
		
		if( m_curSession == SessionScript.Session_Type.FINALIZADOS )
		{
			GameConstants.currentMatch = m_match;

			// The stored value is a single string, so Contains does a substring search on it. The
			// id is appended only when that search does not find it.
			if( !LinkedPlayerPrefs.GetString("PP_NewMatchsFinished").Contains( m_match.MatchId )
			    )
			{
				LinkedPlayerPrefs.AddString( "PP_NewMatchsFinished", m_match.MatchId );
			}

			m_mainMenuRef.CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.AboutFinished, true, GUIManager.GUIType.MainMenu );
			// Resets an integer kept under the match id as its key.
			PlayerPrefs.SetInt( m_match.MatchId, 0 );
		}
	}
	
	private void GoToShop()
	{
		m_mainMenuRef.CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Shop, true, GUIManager.GUIType.None );
	}
	
	/// <summary>
	/// True colours the user's counters, false colours the opponent's, both with m_winnerColor.
	/// </summary>
	private void MarkWinnerGame( bool youWin )
	{
		if( youWin )
		{
			for( int i = 0; i < m_winCounter.Length; i++ )
			{
				m_winCounter[ i ].color = m_winnerColor;
			}//for
		} else
		{
			for( int i = 0; i < m_loseCounter.Length; i++ )
			{
				m_loseCounter[ i ].color = m_winnerColor;
			}
		}
	}
	
	/// <summary>
	/// Copies the local position into the public field every frame.
	/// </summary>
	void Update()
	{
		m_position = gameObject.transform.localPosition;
	}
}
