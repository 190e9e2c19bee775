// The rules the game's scripts rest on: LinkedPlayerPrefs.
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
}
