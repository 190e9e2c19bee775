// A friend's gifts received together: spins and lives (the gift popup shows one line each).
public class GiftUser
{
	public string name;
	public string userID;
	public int giros;
	public int lives;

	public GiftUser(string name, string userID)
	{
		this.name = name;
		this.userID = userID;
	}
}
