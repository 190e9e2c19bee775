// An achievement just earned, waiting for its popup.
public class AchievementPopupData
{
	public string Title { get; private set; }
	public int Points { get; private set; }

	public AchievementPopupData(string title, string description, int points)
	{
		Title = title;
		Points = points;
	}
}
