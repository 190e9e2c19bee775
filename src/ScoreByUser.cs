// A row of a score list (Score.data): a player and the score.
public class ScoreByUser
{
	public string id { get; set; }
	public string name { get; set; }
	public int score { get; set; }
}
