using System.Collections.Generic;

// The player's achievements as the Graph answers /me/achievements: each entry holds the achievement it is of.
public class Achievement
{
	public List<AchievementInstance> data { get; set; }
}

public class AchievementInstance
{
	public AchievementInstanceData data { get; set; }
}

public class AchievementInstanceData
{
	public AchievementByApplication achievement { get; set; }
}
