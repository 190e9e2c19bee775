// Job 18's trial rule: the exam is free within its trial; after it the licence check runs (and the purchase is refused).
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExamTests
{
	[Fact]
	public void TrialRunsOutThenLicenceIsNeeded()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "tn-exam-" + Guid.NewGuid().ToString("N"));
		Parse.ParseUser.LogOut();
		GameConstants.mainUser = null;
		GameConstants.SUBSCRIPTION_SIMULADO = false;
		GameConstants.isSuccessConnection = false;
		SimulationManager exam = new GameObject("InGame").AddComponent<SimulationManager>();

		Assert.False(exam.VerifyTrial());
		Assert.True(exam.HasAccess()); // the first exam starts the trial

		PlayerPrefs.SetString(GameConstants.PP_SIMULATION_TRIAL_DATA, DateTime.UtcNow.AddDays(-1).ToString());
		Assert.True(exam.VerifyTrial());

		PlayerPrefs.SetString(GameConstants.PP_SIMULATION_TRIAL_DATA, DateTime.UtcNow.AddDays(-GameConstants.trialLearnDays - 1).ToString());
		Assert.False(exam.VerifyTrial());
		Assert.False(exam.HasAccess());
	}
}
