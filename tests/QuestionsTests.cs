// DrawQuestion goes through a category before repeating.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class QuestionsTests
{
	public class CoroutineHost : MonoBehaviour { }

	static QuestionsManager Loaded()
	{
		StubData.Folder = Path.Combine(Path.GetTempPath(), "questions-" + Path.GetRandomFileName());
		UnityHost.Reset();
		QuestionsManager manager = QuestionsManager.instance;
		new GameObject("host").AddComponent<CoroutineHost>().StartCoroutine(manager.LoadAllQuestions());
		UnityHost.RunFrames(20);
		Assert.False(manager.questionsLoading);
		Assert.Empty(UnityHost.Errors);
		return manager;
	}

	[Fact]
	public void DrawQuestionDoesNotRepeatBeforeTheCategoryIsUsedUp()
	{
		QuestionsManager manager = Loaded();
		int count = manager.numberOfQuestion(3);
		for (int round = 0; round < 2; round++)
		{
			HashSet<Question> drawn = new HashSet<Question>();
			for (int i = 0; i < count; i++)
				Assert.True(drawn.Add(manager.DrawQuestion(3)));
		}
	}
}
