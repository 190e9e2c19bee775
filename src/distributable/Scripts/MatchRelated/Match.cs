/*
 * Wraps one Parse row of class "Match" as a turn-based match between several players, and each
 * stored field is a typed property that reads and writes parseObj directly. Create builds a new
 * row with the creator at index 0. Save pushes the row to the server from a coroutine. Find
 * queries the rows for a user and turns each one into a Match with its MatchPlayer array.
 * FinishPlayerTurn advances the turn and, after the last round, picks the winner and calls
 * FinishMatch. MatchPlayers must stay in the same order as PlayersId, because turn and winner
 * logic index both by the same position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System.Text;

public class Match
{
	//
	// Events
	//
	public static event Action<Match.Result> loginCompletedEvent;
	public static event Action<Match.Result> saveCompletedEvent;
	public static event Action<Match []> findCompletedEvent;
	public static event Action<Match.Result> queryPlayersCompletedEvent;



	//
	// Constants
	//
	public enum StatusType
	{
		/// <summary>
		/// Stored in the row as ints, and Find relies on Expired (1) and Finished (2) being
		/// adjacent, so reordering these changes which rows a Finished query returns.
		/// </summary>
		Started = 0,
		Expired,
		Finished,
		Any
	}
	public enum MatchType
	{
		/// <summary>
		/// Quick is 1 and Challenge is 2, and Any is 10 so it never equals a stored type; Find
		/// reads it as no filter.
		/// </summary>
		Quick=1,
		Challenge,
		Any=10
	}
	
	public enum TurnType
	{
		Player,
		Others,
		Any
	}
	
	/// <summary>
	/// Create sets both ExpireDate and the first RoundExpireDate to InitDate plus this span.
	/// </summary>
	public static TimeSpan MATCH_EXPIRE_TIME_SPAN = TimeSpan.FromDays(2);
	public static int MATCH_MAX_RESULTS = 1000;
	public static string PARSE_CLASS = "Match";
	public static string FIELD_MATCH_ID = "matchId";
	public static string FIELD_CREATOR_ID = "creatorId";
	public static string FIELD_STATUS = "status";
	public static string FIELD_INIT_DATE = "initDate";
	public static string FIELD_EXPIRE_DATE = "expireDate";
	public static string FIELD_FINISHED_DATE = "finishedDate";
	public static string FIELD_WINNER_ID = "winnerId";
	public static string FIELD_TURN_PLAYER_ID = "turnPlayerId";
    public static string FIELD_TURN_PLAYER_INDEX = "turnPlayerIndex";
	public static string FIELD_PLAYERS_ID = "playersId";
	public static string FIELD_PLAYERS = "players";
	public static string FIELD_TURNS_TOTAL = "turnsTotal";
	public static string FIELD_TURNS_COMPLETED = "turnsCompleted";
	public static string FIELD_ROUND_EXPIRE_DATE = "roundExpireDate";
	public static string FIELD_PLAYERS_ID_SAW_RESULT = "playersIdSawResult";
	public static string FIELD_MATCH_TYPE = "matchType";
    public static string FIELD_IS_REVENGE = "isRevenge";

    public const int MATCH_TURNS = 3;


	// Structures
    public struct Result
    {
        /// <summary>
        /// False when the save task faulted, with errorMessage holding the exception message; true
        /// with an empty message otherwise.
        /// </summary>
        public bool sucess;
        public string errorMessage;
    }
    

    //
    // Properties
    //
    private MatchPlayer [] matchPlayers;		
	/// <summary>
	/// Reused by every Save on this instance, and being a struct, the callback receives a copy of
	/// the latest outcome.
	/// </summary>
	private Result result;
	public  ParseObject parseObj;
    public bool IsRevenge
    {
        get {
            // Rows without the isRevenge field read as false instead of going through Get.
            if(parseObj.ContainsKey(FIELD_IS_REVENGE)){
                return parseObj.Get<bool>(FIELD_IS_REVENGE);
            }
            return  false;
        }
        set { parseObj[FIELD_IS_REVENGE]=value;}
    }

	public string MatchId {
		get { return parseObj.Get<string>(FIELD_MATCH_ID);}
		set { parseObj[FIELD_MATCH_ID] = value;}
	}
	public string CreatorId {
		get { return parseObj.Get<string>(FIELD_CREATOR_ID);}
		set { parseObj[FIELD_CREATOR_ID] = value;}
	}
    public StatusType Status
    {
		get { return (StatusType)parseObj.Get<int>(FIELD_STATUS);}
		set { parseObj[FIELD_STATUS] = (int)value;}
	}
    public MatchType Type
    {
		get { return (MatchType)parseObj.Get<int>(FIELD_MATCH_TYPE);}
		set { parseObj[FIELD_MATCH_TYPE] = (int)value;}
	}
	public DateTime InitDate{
		get { return parseObj.Get<DateTime>(FIELD_INIT_DATE);}
		set { parseObj[FIELD_INIT_DATE] = value;}
	}
	public DateTime ExpireDate{
		get { return parseObj.Get<DateTime>(FIELD_EXPIRE_DATE);}
		set { parseObj[FIELD_EXPIRE_DATE] = value;}
	}
	public DateTime FinishedDate{
		get { return parseObj.Get<DateTime>(FIELD_FINISHED_DATE);}
		set { parseObj[FIELD_FINISHED_DATE] = value;}
	}
	public string WinnerId {
		get { return parseObj.Get<string>(FIELD_WINNER_ID);}
		set { parseObj[FIELD_WINNER_ID] = value;}
	}
	public string TurnPlayerId {
		get { return parseObj.Get<string>(FIELD_TURN_PLAYER_ID);}
		set { parseObj[FIELD_TURN_PLAYER_ID] = value;}
	}
    public int TurnPlayerIndex{
        get { return parseObj.Get<int>(FIELD_TURN_PLAYER_INDEX);}
        set { parseObj[FIELD_TURN_PLAYER_INDEX] = value;}
    }
	public IList<string> PlayersId {
		get { 
			return parseObj.Get<IList<string>>(FIELD_PLAYERS_ID);
		}
		set { parseObj[FIELD_PLAYERS_ID] = value;}
	}
    public IList<string> PlayersIdSawResult {
        get { 
            return parseObj.Get<IList<string>>(FIELD_PLAYERS_ID_SAW_RESULT);
        }
    }
	public IList<ParseObject> Players {
		get { return parseObj.Get<IList<ParseObject>>(FIELD_PLAYERS);}
	}
	/// <summary>
	/// Not stored in parseObj. Create or InitMatches fills it, and it must line up index by index
	/// with PlayersId.
	/// </summary>
	public MatchPlayer [] MatchPlayers {
		get { return matchPlayers; }
		set {
			matchPlayers = value;
		}
	}
	public int TurnsTotal {
		get { return parseObj.Get<int>(FIELD_TURNS_TOTAL);}
		set { parseObj[FIELD_TURNS_TOTAL] = value;}
	}
	public int TurnsCompleted {
		get { return parseObj.Get<int>(FIELD_TURNS_COMPLETED);}
		set { parseObj[FIELD_TURNS_COMPLETED] = value;}
	}
	public DateTime RoundExpireDate{
		get { return parseObj.Get<DateTime>(FIELD_ROUND_EXPIRE_DATE);}
		set { parseObj[FIELD_ROUND_EXPIRE_DATE] = value;}
	}
	/// <summary>
	/// Scans every player and returns the last one whose PlayerId equals playerID, or null when
	/// none matches; MatchPlayers must already be set.
	/// </summary>
	public MatchPlayer GetPlayer( string playerID)
	{
		MatchPlayer player = null;
		for(int i=0, n=MatchPlayers.Length;i<n;i++)
		{
			if(MatchPlayers[i].PlayerId.Equals(playerID))
				player = MatchPlayers[i];
		}
		return player;
	}

		
	/// <summary>
	/// Replaces parseObj with a fresh unsaved row, so any earlier state of this instance is
	/// dropped. Example: a creator with id "u1" gives a MatchId of "u1_" followed by a new GUID,
	/// turn index 0, no completed turns and expiry two days from now. An empty _matchPlayers throws
	/// on index 0.
	/// </summary>
	public void Create(MatchPlayer [] _matchPlayers,int totalTurns=Match.MATCH_TURNS){
		parseObj = new ParseObject(PARSE_CLASS);
		MatchId= _matchPlayers[0].PlayerId+"_"+Guid.NewGuid().ToString();    
        InitDate=DateTime.UtcNow;
        ExpireDate=InitDate.Add(MATCH_EXPIRE_TIME_SPAN);
        RoundExpireDate=ExpireDate;
		CreatorId=_matchPlayers[0].PlayerId;//whoever creates the game is always in index 0
		TurnPlayerId=_matchPlayers[0].PlayerId;//so, index 0 always starts
		TurnsTotal=totalTurns;
		TurnsCompleted=0;
        TurnPlayerIndex=0;
        IsRevenge=false;
		Status=StatusType.Started;

		// PlayersId keeps the ids in the same order as the players array, which FinishPlayerTurn
		// needs when it maps an index to a MatchPlayer.
		List<string> newPlayerId = new List<string>(_matchPlayers.Length);
		ParseObject [] playerList = new ParseObject[_matchPlayers.Length];
		
		for(int i=0, n=_matchPlayers.Length;i<n;i++)
		{
			playerList[i] = _matchPlayers[i].parseObj;
			newPlayerId.Add(_matchPlayers[i].PlayerId);
		}
		PlayersId =newPlayerId;
		MatchPlayers = _matchPlayers;

		// The player ParseObjects go into the players field so Find can fetch them back through
		// Include.
		parseObj[FIELD_PLAYERS] = playerList;
		
	}


	/// <summary>
	/// Run through StartCoroutine: it yields once per frame until SaveAsync completes, then reports
	/// success or the exception message to callback if one is given.
	/// </summary>
	public IEnumerator Save(Action<Match.Result> callback)
	{
		result.errorMessage = String.Empty;
		var saveTask = parseObj.SaveAsync();
		while(!saveTask.IsCompleted) yield return null;
		if(saveTask.Exception!=null)
		{
			result.sucess = false;
			result.errorMessage = saveTask.Exception.Message;
		}else{
			result.sucess = true;
			result.errorMessage = String.Empty;
		}
		if(callback!=null) callback(result);
    }
	// USER
	public IEnumerator Find(string userId,string matchId, TurnType turnType, 
	                        StatusType statusType, Action<Match[]> callback, bool onlyFinishedAndNotViewed=false, 
	                        MatchType matchType=MatchType.Any,bool sort=false,int limit=1000)
	{
		result.errorMessage = String.Empty;
        // On the list field playersId, Parse equality matches rows whose list contains userId, so
        // every query starts from the matches the user is in.
        ParseQuery<ParseObject> findQuery = ParseObject.GetQuery(PARSE_CLASS).WhereEqualTo(FIELD_PLAYERS_ID, userId);
        if (onlyFinishedAndNotViewed)
        {         
            // Filters userId against playersIdSawResult, the list that MarkAsSawFinalResult adds
            // to.
            findQuery = findQuery.WhereNotEqualTo(FIELD_PLAYERS_ID_SAW_RESULT, userId);
        }        
        if (matchId!=null){            
            findQuery = findQuery.WhereEqualTo(FIELD_MATCH_ID, matchId);  
        }
        if (turnType!=TurnType.Any){
            // Player keeps matches where it is userId's turn, and Others keeps the rest.
            if (turnType==TurnType.Player) {
                findQuery = findQuery.WhereEqualTo(FIELD_TURN_PLAYER_ID,userId); 
            } else{
                findQuery = findQuery.WhereNotEqualTo(FIELD_TURN_PLAYER_ID,userId); 
            }
        }
        if (statusType!=StatusType.Any){
            if (statusType==StatusType.Finished) {
                // Finished becomes a range over status 1 to 2, so expired matches come back too;
                // any other status matches exactly, e.g. Started only 0.
                findQuery = findQuery.WhereGreaterThanOrEqualTo(FIELD_STATUS,(int)StatusType.Expired); 
                findQuery = findQuery.WhereLessThanOrEqualTo(FIELD_STATUS,(int)StatusType.Finished); 

            } else{
                findQuery = findQuery.WhereEqualTo(FIELD_STATUS,(int)statusType);  
            }
        }
        if (sort) {
            // Finished lists put the latest finished match first, and every other status puts the
            // newest created first.
            if (statusType==StatusType.Finished) {
                findQuery=findQuery.OrderByDescending(FIELD_FINISHED_DATE);
            } else {
                findQuery=findQuery.OrderByDescending(FIELD_INIT_DATE);  
            }
        }
        if (matchType!=MatchType.Any)
        {
            findQuery = findQuery.WhereEqualTo(FIELD_MATCH_TYPE,(int)matchType);
        }
        // Include fetches the nested player objects with each match, which InitMatches needs to
        // build MatchPlayers.
        findQuery=findQuery.Include(FIELD_PLAYERS);
        findQuery = findQuery.Limit(limit);

		var findTask = findQuery.FindAsync();
		while(!findTask.IsCompleted) yield return null;

		// A failed query gives the callback null, and a query with no rows gives an empty array.
		if(callback!=null) 	callback(findTask.Exception==null ? InitMatches(findTask.Result) : null);				
	}
	/// <summary>
	/// Enumerates objs twice, once to size the array and once to wrap each row, so objs must yield
	/// the same rows both times.
	/// </summary>
	private Match[] InitMatches(IEnumerable<ParseObject> objs){
		int i = 0;

		foreach (var obj in objs)
			i++;
		Match[] items = new Match[i];
		
		i = 0;
		
		foreach (var obj in objs)
		{
			items[i] = new Match();
			items[i].parseObj = obj;
			
			
			items[i].MatchPlayers = MatchPlayer.InitArray(items[i].Players);
			
			i++;				
		}

		return items;
	}
	/// <summary>
	/// Skips excludeId and keeps the player with the most CorrectQuestions, with lower TotalSeconds
	/// breaking ties and the earlier player kept on a full tie. Example: A with 5 correct in 40s
	/// and B with 5 correct in 30s gives B. Returns null when every player is excluded or there are
	/// none.
	/// </summary>
	public MatchPlayer GetLeaderPlayer(string excludeId="") {
        MatchPlayer winner = null;
		for(int i=0,n=MatchPlayers.Length;i<n;i++)
		{	
			MatchPlayer mp = MatchPlayers[i];
            if (mp.PlayerId!=excludeId) {
                if (winner == null)
                {
                    winner = mp;
                }
                else
                {
                    if (mp.CorrectQuestions > winner.CorrectQuestions)
                    {
                        winner = mp;
                    }
                    else if (mp.CorrectQuestions == winner.CorrectQuestions && mp.TotalSeconds < winner.TotalSeconds)
                    {
                        winner = mp;
                    }
                }
            } else {
                // this player is leader, but its the player playing right now, so it doesnt matters for check who is the leader for now
                // he can have all the points and be playing and still the winner later if is life or time is left
            }
        }
		return winner;
	}
	/// <summary>
	/// A round counts only when the last index finishes. Example: with 2 players and TurnsTotal 3,
	/// the third time index 1 finishes, TurnsCompleted reaches 3 and the match ends. Every other
	/// time, the index wraps or steps forward and TurnPlayerId follows it.
	/// </summary>
	public void FinishPlayerTurn(MatchPlayer currentPlayer)
    {
        bool finishedTurns = false;
        if (TurnPlayerIndex==(PlayersId.Count-1)) // only has changed turn index if finish a full turn
        {			
			TurnsCompleted++;
            if (TurnsCompleted==TurnsTotal)   // every one finished everything.
			{
                finishedTurns=true;
                int winnerIndex = 0;
				// Same ranking as GetLeaderPlayer over all players, starting from index 0.
				for(int i=1,n=PlayersId.Count;i<n;i++){
                    if (MatchPlayers[i].CorrectQuestions>MatchPlayers[winnerIndex].CorrectQuestions) {
                        winnerIndex=i;
                    } else if (MatchPlayers[i].CorrectQuestions==MatchPlayers[winnerIndex].CorrectQuestions && MatchPlayers[i].TotalSeconds<MatchPlayers[winnerIndex].TotalSeconds) {                        
                        winnerIndex=i;
                    }
                }
                string winnerId= null;
                // If the best player answered nothing correctly, the match ends with a null
                // WinnerId.
                if (MatchPlayers[winnerIndex].CorrectQuestions>0) {
				    winnerId = MatchPlayers[winnerIndex].PlayerId;
                }
					
                FinishMatch(winnerId);
			}
			
		}
        // Once the match is finished, the turn fields stay on the last player.
        if (!finishedTurns) {                    
            TurnPlayerIndex++;
            if (TurnPlayerIndex>PlayersId.Count-1) {
                TurnPlayerIndex=0;
            }
            TurnPlayerId=PlayersId[TurnPlayerIndex];
        }
		
	}
	public void FinishMatch(string winnerID)
	{
		WinnerId = winnerID;
		Status = Match.StatusType.Finished;
		FinishedDate = DateTime.UtcNow;
	}
	/// <summary>
	/// AddUniqueToList leaves the list unchanged when userID is already in it; the change reaches
	/// the server only on the next Save.
	/// </summary>
	public void MarkAsSawFinalResult(string userID)
	{
		parseObj.AddUniqueToList(FIELD_PLAYERS_ID_SAW_RESULT,userID);
	}

	/// <summary>
	/// Gives the id, creator and start date, then the comma-joined player ids, then the player
	/// names; MatchPlayers must be set.
	/// </summary>
	public override string ToString ()
	{
		string allPlayers = string.Empty;
		for(int i=0;i<matchPlayers.Length;i++)
		{
			allPlayers += matchPlayers[i].PlayerName+" , ";
		}

		StringBuilder sb = new StringBuilder() ;
		foreach (var item in PlayersId)
		{
			sb.Append(item);
			sb.Append(",");
		}

		return String.Format("{0},{1},{2}\n{3}\n{4}",MatchId,CreatorId,InitDate,sb,allPlayers);
	}
    /// <summary>
    /// True only for a revenge match whose WinnerId equals the main user's Username, so a null
    /// winner counts as no success.
    /// </summary>
    public bool IsRevengeSuccess()
    {
        if (IsRevenge)
        {
            if (string.Equals(WinnerId, GameConstants.mainUser.Username))
            {
                return true;
            }
            return false;
        }
        return false;
    }
    /// <summary>
    /// Swaps oldID for newID in CreatorId, TurnPlayerId and the first matching PlayersId entry;
    /// WinnerId and the MatchPlayers array keep the old id.
    /// </summary>
    public void ChangeMatchPlayers(string oldID,string newID){
        if (CreatorId.Equals(oldID)) {
            CreatorId=newID;
        }
        if (TurnPlayerId.Equals(oldID)) {
            TurnPlayerId=newID;
        }
        if (PlayersId.Contains(oldID)) {
            int index = PlayersId.IndexOf(oldID);
            PlayersId[index]=newID;
        }
    }
}
