// One achievement of the app as the Graph answers it by id (title and points).
public class SimpleAchievementObject
{
	public string id { get; set; }
	public string title { get; set; }
	public AchievementPoints data { get; set; }
}
