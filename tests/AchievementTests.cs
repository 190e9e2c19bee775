// Job 29 (achievements posted once, progress) and job 30 (the week's ranking), through AchieveData and ScoresWeekly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class AchievementTests
{
	public AchievementTests()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "tn-achieve-" + Guid.NewGuid().ToString("N"));
		Parse.ParseUser.LogOut();
		GameConstants.mainUser = null;
	}

	static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

	static AchieveData Accurate()
	{
		return new AchieveData(10, AchieveData.VerificationType.EQUAL, AchieveData.ParseDataType.CORRECT_ANSWER_SUCCESSIVE_CHALLENGE,
			"http://achievements.example/Achievements/accurate.html", "PLAY_GAMES_ACHIEVEMENT_ID_32", "FB_ACHIEVEMENT_ID_32");
	}

	[Fact]
	public void ReachedAchievementPostsOnceAndProgressIsClamped()
	{
		GameConstants.totalCorrectAnswerSuccessiveChallenge = 4;
		AchieveData achieve = Accurate();
		Assert.Equal(0.4, achieve.VerifyPercentAchieve(), 3);
		Assert.False(achieve.VerifyAchieve(false));

		GameConstants.totalCorrectAnswerSuccessiveChallenge = 12;
		Assert.Equal(1.0, achieve.VerifyPercentAchieve(), 3);
		Assert.True(achieve.VerifyAchieve(false));
		Assert.False(achieve.VerifyAchieve(false));
		Assert.False(achieve.VerifyAchieve(true));
		// the main menu defines its achievements again on its next start: still posted once
		Assert.False(Accurate().VerifyAchieve(false));
	}

	static void Play(string username, int score)
	{
		ScoresWeekly row = null;
		ScoresWeekly finder = new ScoresWeekly();
		Run(finder.Find(username, r => row = r));
		if (row == null)
		{
			row = new ScoresWeekly();
			row.Create(username, "Name " + username);
		}
		row.UpdateScore(score);
		ScoresWeekly.Result result = default(ScoresWeekly.Result);
		Run(row.Save(r => result = r));
		Assert.True(result.sucess, result.errorMessage);
	}

	[Fact]
	public void WeeklyScoresOfTwoPlayersOrdered()
	{
		Play("ana", 3);
		Play("bia", 7);
		Play("ana", 5);
		ScoresWeekly old = new ScoresWeekly();
		old.Create("caio", "Name caio");
		old.UpdateScore(50);
		old.parseObj[ScoresWeekly.FIELD_WEEK] = "2000-01-03";
		Run(old.Save(null));

		List<ScoresWeekly> best = null;
		Run(ScoresWeekly.FindBest(LeaderboardScript.NUMBER_OF_ROWS, r => best = r));
		Assert.Equal(new[] { "ana 8", "bia 7" }, best.Select(s => s.Username + " " + s.Score).ToArray());
	}
}
