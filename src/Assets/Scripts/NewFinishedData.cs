/*
 * Drives one row in the newly finished matches popup. Init fills it from a Match, shows the
 * opponent picture and a localised win or lose score line, and links its toggle to the owning
 * NewFinishedGui. The toggle adds or removes the match id in the GUI's shared matches list, which
 * the GUI later marks as read. Challenge starts a fresh game against the same opponents when the
 * user has a life left.
 */
using UnityEngine;
using System.Collections.Generic;
using FacebookHelper;

public class NewFinishedData : FriendInterface
{
	public GameObject m_closeButton;
	public UIToggle m_curToggle;
	public bool		m_isInvitableFriend;
	
	public GameObject	m_loadingImage;
	public Texture		m_defaultMultiplayer;

	public UIButton m_button;
	
	private MainMenuScript m_menuRef;
	private NewFinishedGui m_guiRef;
	private Match m_match;

	/// <summary>
	/// A forced value from ToggleAll takes priority over the toggle's own state, and rows flagged
	/// as invitable friends never change the list. When adding, an id that is already present sets
	/// the toggle off instead of adding the id again.
	/// </summary>
	public void AddRemoveMatch( bool? forced = null )
	{
		if( m_isInvitableFriend )
			return;

		bool isToAdd = (forced ?? m_curToggle.value);

		if( isToAdd )
		{
			if( !m_guiRef.matches.Contains( m_match.MatchId ) )
			{
				m_guiRef.matches.Add( m_match.MatchId );
			} else
			{
				m_curToggle.value = false;
			}
		} else
		{
			if( m_guiRef.matches.Contains( m_match.MatchId ) )
			{
				m_guiRef.matches.Remove( m_match.MatchId );	
			}
		}
	}

	/// <summary>
	/// Must run once after instantiation, because every other method uses the menu, GUI and match
	/// references stored here. Opponents become m_currentFriend before the inherited Init runs.
	/// </summary>
	public void Init( Match match, NewFinishedGui guiRef )
	{
		m_menuRef = FindObjectOfType< MainMenuScript >();
		m_guiRef = guiRef;
		m_match = match;
		
		if( m_curToggle != null )
		{
			m_curToggle.startsActive = false;
		}
		
		List< MatchPlayer > curList = new System.Collections.Generic.List< MatchPlayer >();
		int yourScore = 0;
		int opponentScore = 0;
		
		/*****************************************
		 * Singleplayer vs. Multiplayer
		 *****************************************/
		for( int i = 0; i < match.MatchPlayers.Length; i++ )
		{
			if( match.MatchPlayers[ i ].PlayerId != GameConstants.mainUser.Username )
			{
				// Keeps the highest opponent score, and yourScore takes the signed-in user's
				// score.
				opponentScore = Mathf.Max( match.MatchPlayers[ i ].CorrectQuestions, opponentScore );
				curList.Add( match.MatchPlayers[ i ] );

				// Se mais de 2 players, a foto é diferente
				if( match.MatchPlayers.Length > 2 )
				{
					SetTex( m_defaultMultiplayer );
				} else
				{
					FacebookManager.instance.LoadPictureAPI( match.MatchPlayers[ i ].FacebookId,
					                                        SetTex,
					                                        ErrorImage );
				}
			} else
			{
				yourScore = match.MatchPlayers[ i ].CorrectQuestions;
			}
		}//for
		m_currentFriend = curList.ToArray();
		
		Init();
		
		// The lose text gets the opponent score first and the win text gets the user's score
		// first. For example, a loss 7 to 9 formats as (9, 7).
		bool youLose = match.WinnerId != GameConstants.mainUser.parseUser.Username;
		m_twitterLabel.text = youLose ? string.Format(Localization.Get("POPUP_NEWFINISHED_LOSE"), opponentScore, yourScore ) :
			string.Format(Localization.Get("POPUP_NEWFINISHED_WIN"), yourScore, opponentScore);

		// Each toggle change makes the GUI recompute its button and select-all state.
		m_curToggle.onChange.Add( new EventDelegate( m_guiRef.onListChange ) );
	}
	
	/// <summary>
	/// With no lives left it only opens the no-life popup. Otherwise it marks this match as read,
	/// hides the popup, and starts a new match of the same type.
	/// </summary>
	public void Challenge()
	{
		if( GameConstants.life > 0 )
		{
			LinkedPlayerPrefs.AddString( "PP_NewMatchsFinished", m_match.MatchId );
			
			GUIPopupManager.GetInstance().Hide();
			
			// A revenge match is flagged only when a winner exists and it is not the signed-in
			// user.
			if (m_match.WinnerId != null) {
				if (!m_match.WinnerId.Equals (GameConstants.mainUser.Username)) {
					GameConstants.isRevengeMatch = true;
				} else {
					GameConstants.isRevengeMatch = false;
				}
			}
			else
			{
				GameConstants.isRevengeMatch = false;
			}
			
			MatchPlayer[] players = m_match.MatchPlayers;
			List< MatchPlayer > list = new List< MatchPlayer >();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ].PlayerId != GameConstants.mainUser.parseUser.Username )
				{
					// New entries carry only the id, Facebook id and name of each opponent, so the
					// new match starts without the old scores.
					list.Add(MatchPlayer.Create( players[ i ].PlayerId, players[ i ].FacebookId, players[ i ].PlayerName) );
				}
			}
			
			switch( m_match.Type )
			{
			case Match.MatchType.Quick:
				// A quick rematch has no current match yet, so the roulette gets null category
				// data.
				m_match = null;
				GameConstants.currentMatch = null;
				GameConstants.opponentList = list;
				m_menuRef.CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.MainMenu).ShowRouletteGUI( false, false, false, null );
				break;
			case Match.MatchType.Challenge:
				m_menuRef.CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.InGame, false, GUIManager.GUIType.None ); // Gui Partida
				GameObject challengeObj = m_menuRef.CurGUIManager.GetGUI( (int)GUIManager.GUIType.InGame ).gameObject;
				ChallengeManager cm = challengeObj.GetComponent<ChallengeManager>();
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
				cm.SetOpponent( list.ToArray() );
				cm.Init();
				cm.InitMatch();
				
				m_menuRef.CurGUIManager.ShowGUI( (int)GUIManager.GUIType.InGame, true ); // mostra a gui
				// Unlike resuming a match, this asks the manager to create a new match instead of
				// assigning an existing one.
				cm.CreateNewMatch();
				break;
			}
			
			m_menuRef.CurGUIManager.CloseGUI( (int)GUIManager.GUIType.MainMenu, true );
		} else
		{
			m_menuRef.CurGUIManager.InstantiateNewGUI( (int)GUIManager.GUIType.Popup_NoLife, true, GUIManager.GUIType.None );
		}
	}

	/// <summary>
	/// A null texture means no picture came back, so only the loading image is hidden.
	/// </summary>
	public void SetTex( Texture tex )
	{
		if( tex != null )
		{
			if( m_textureFriend == null || m_spriteFriend == null )
			{
				return;
			}
			
			m_textureFriend.mainTexture = tex;
			m_spriteFriend.gameObject.SetActive( false );
			m_textureFriend.gameObject.SetActive( true );
		} else
		{
			m_loadingImage.SetActive( false );
		}
	}

	private void ErrorImage( string message )
	{
		m_loadingImage.SetActive( false );
	}
}
