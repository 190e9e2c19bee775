/*
 * A single MonoBehaviour that lives across scene loads turns question answers and match results
 * into Parse Analytics events, with every dimension sent as a string. Events are sent only while
 * sendToParse is true.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

public class ParseAnalyticsManager : MonoBehaviour
{
	public static ParseAnalyticsManager instance;
	public bool sendToParse;
	bool debug;

	void Awake()
	{
		// The first instance becomes the shared one, and any later copy destroys its own
		// GameObject.
		if(instance==null)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		else 
		if(instance!=this)
		{
			Destroy(gameObject);
		}
	}
	
	public void TrackQuestion(string modoDeJogo, int category, string question_id, bool answer)
	{
		// The category number becomes text, so 5 is sent as "5".
		string categoria = category+string.Empty;
		
		string resposta = answer ? GameConstants.P_ANALYTICS_ANSWER_CORRET : GameConstants.P_ANALYTICS_ANSWER_WRONG; 
		
		if(debug)
		{
			print("Tracking Question: Modo de Jogo: "+ modoDeJogo + "\ncategoria: " + categoria + " questao: "+ question_id + " resposta: " + resposta);
		}
		
		var dimensions = new Dictionary<string, string> {
			{"Categoria", categoria },
			{"Questao", question_id},
			{"Reposta", resposta},
			};
		
		// Send the event to Parse
		if(sendToParse)	ParseAnalytics.TrackEventAsync(GameConstants.P_ANALYTICS_EVENT_QUESTION, dimensions);
	}
	
	
	public void TrackPartidas(Match.MatchType modoDeJogo, int playersCount, int turns, string complete)
	{
		string modo = string.Empty;
		// Match types other than Challenge and Quick leave the mode as an empty string.
		switch(modoDeJogo)
		{
		case Match.MatchType.Challenge :
			
			modo = GameConstants.P_ANALYTICS_CHALLENGE_KEY;
			
			break;
			
		case Match.MatchType.Quick :
			
			modo = GameConstants.P_ANALYTICS_FASTGAME_KEY;	
			
			break;
		}
		
		// Passes the mapped mode key to the string overload, which builds and sends the event.
		TrackPartidas(modo, playersCount, turns, complete);
	}
	
	public void TrackPartidas(string modoDeJogo, int playersCount, int turns, string complete)
	{
		string participantes = playersCount+string.Empty;
		string _turns = turns+string.Empty;
		
		
		if(debug)
		{
			print("Tracking Partida: Modo de Jogo: "+ modoDeJogo + "\nparticipantes: " + participantes + " turnos: "+ _turns + " Status: " + complete);
		}
		
		var dimensions = new Dictionary<string, string> {
			{"Modo_de_Jogo", modoDeJogo },
			{"Participantes",participantes },
			{"Turnos", _turns},
			{"Status", complete},
		};
		
		// Send the event to Parse
		if(sendToParse)	ParseAnalytics.TrackEventAsync(GameConstants.P_ANALYTICS_EVENT_MATCH, dimensions);
		
	}
	
	
}
