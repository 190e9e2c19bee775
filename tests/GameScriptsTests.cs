// Issue 2: the rules the game's scripts rest on: LinkedPlayerPrefs, ExamMatchManager's saves, GUIManager's screens by index.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameScriptsTests
{
	static void FreshWorld()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "scripts-" + Path.GetRandomFileName());
		UnityHost.Reset();
	}

	[Fact]
	public void LinkedPlayerPrefsKeepsTheLast15InOrderAndDeletesThemAll()
	{
		FreshWorld();
		Assert.Empty(LinkedPlayerPrefs.GetString("k"));
		for (int i = 0; i < 17; i++) LinkedPlayerPrefs.AddString("k", "m" + i);
		var list = LinkedPlayerPrefs.GetString("k");
		Assert.Equal(15, list.Count);
		Assert.Equal("m2", list[0]); // the two oldest went out, the newest is last
		Assert.Equal("m16", list[14]);
		Assert.Equal("m9", list[7]);
		LinkedPlayerPrefs.AddString("other", "x");
		LinkedPlayerPrefs.DeleteKey("k");
		Assert.Empty(LinkedPlayerPrefs.GetString("k"));
		Assert.Equal(new[] { "x" }, LinkedPlayerPrefs.GetString("other"));
		for (int i = 0; i < 15; i++) LinkedPlayerPrefs.AddString("k", "n" + i); // every slot was freed
		Assert.Equal("n0", LinkedPlayerPrefs.GetString("k")[0]);
	}

	// A new start: the engine's world and the paused exam go, the data folder stays; the keeper loads what was saved.
	static void NewStart()
	{
		UnityHost.Reset();
		ExamMatchManager.m_gamePaused = null;
		new GameObject("ExamMatchManager").AddComponent<ExamMatchManager>();
		UnityHost.RunFrames(3);
	}

	[Fact]
	public void ExamMatchManagerSavesItsExamsInPlayerPrefsAndLoadsThemOnTheNextStart()
	{
		FreshWorld();
		NewStart();
		Assert.Null(ExamMatchManager.m_gamePaused);
		DateTime date = new DateTime(2015, 3, 4, 5, 6, 7);
		ExamMatchManager.AddMatchData(new ExamMatchData { CurDate = date.AddDays(-1), NumberOfCorrect = new int[6], QuestionIndex = 60, IsFinish = true });
		ExamMatchManager.AddMatchData(new ExamMatchData { CurDate = date, NumberOfCorrect = new[] { 1, 2, 3, 4, 5, 6 }, QuestionIndex = 21, IsPaused = true, IsNewGame = true });

		NewStart();
		ExamMatchData paused = ExamMatchManager.m_gamePaused;
		Assert.NotNull(paused);
		Assert.Equal(date, paused.CurDate);
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, paused.NumberOfCorrect);
		Assert.Equal(21, paused.QuestionIndex);
		Assert.True(paused.IsNewGame);
		Assert.False(paused.IsFinish);
		Assert.Equal(2, PlayerPrefs.GetInt("numberOfSaves"));

		paused.QuestionIndex = 30;
		ExamMatchManager.SaveMatchData();
		NewStart();
		Assert.Equal(30, ExamMatchManager.m_gamePaused.QuestionIndex);

		ExamMatchManager.DeleteSave(ExamMatchManager.m_gamePaused);
		NewStart();
		Assert.Null(ExamMatchManager.m_gamePaused);
		Assert.Equal(1, PlayerPrefs.GetInt("numberOfSaves"));
		ExamMatchManager.DeleteAllSave();
		Assert.Equal(0, PlayerPrefs.GetInt("numberOfSaves"));
		Assert.Empty(UnityHost.Errors);
	}

	[Fact]
	public void GUIManagerOpensFadesOutAndDestroysAScreenByIndex()
	{
		Game.Fresh();
		Game.Do("click Init.ShowLoginEmailGUI");
		Assert.Contains("== 0 MainMenu", Game.SignUp("ana@example.com"));
		GUIManager manager = UnityEngine.Object.FindObjectOfType<GUIManager>();
		int help = (int)GUIManager.GUIType.Help;
		Assert.True(manager.GetGUI(help) == null);

		manager.InstantiateNewGUI(help);
		UIPanel panel = manager.GetGUI(help);
		Assert.True(panel != null && panel.gameObject.activeInHierarchy);
		UnityHost.RunSeconds(1f);
		Assert.Equal(1f, panel.alpha);
		manager.InstantiateNewGUI(help); // already open: the same screen
		Assert.Same(panel, manager.GetGUI(help));

		manager.CloseGUI(help, true);
		UnityHost.RunSeconds(0.3f);
		Assert.True(manager.GetGUI(help) != null && panel.alpha > 0f && panel.alpha < 1f);
		UnityHost.RunSeconds(0.5f);
		Assert.True(manager.GetGUI(help) == null);
		Assert.DoesNotContain(panel.gameObject, UnityHost.ActiveObjects());

		manager.InstantiateNewGUI(help, false);
		Assert.False(manager.GetGUI(help).gameObject.activeInHierarchy);
		manager.DestroyGUI(help);
		UnityHost.RunFrames(1);
		Assert.True(manager.GetGUI(help) == null);

		manager.InstantiateNewGUI(help, true, GUIManager.GUIType.MainMenu); // opening one screen may destroy another
		UnityHost.RunFrames(1);
		Assert.True(manager.GetGUI((int)GUIManager.GUIType.MainMenu) == null && manager.GetGUI(help) != null);
		Assert.Empty(UnityHost.Errors);
	}
}
