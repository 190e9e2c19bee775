using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Holds the question bank (one JSON list of Question per category, read from StreamingAssets as QuestionReaderWebPlayer does)
/// and draws questions without repeating one before its category is used up.
/// </summary>
public class QuestionsManager
{
    private const int NUMBER_OF_CATEGORIES = 6;

    public static QuestionsManager instance = new QuestionsManager();

    public bool questionsLoading;

    private List<Question>[] m_questions = new List<Question>[NUMBER_OF_CATEGORIES];
    private List<int>[] m_notDrawn = new List<int>[NUMBER_OF_CATEGORIES];

    public IEnumerator LoadAllQuestions()
    {
        questionsLoading = true;
        string path = System.IO.Path.Combine(Application.dataPath + "/StreamingAssets/", "Questions_Cat{0:00}.json");

        for (int i = 0; i < NUMBER_OF_CATEGORIES; i++)
        {
            WWW www = new WWW(string.Format(path, i));
            if (!www.isDone)
                yield return www;

            if (www.error != null)
            {
                Debug.LogError("Error loading questions: " + www.error);
                continue;
            }

            m_questions[i] = JsonConvert.DeserializeObject<List<Question>>(www.text);
            m_notDrawn[i] = null;
        }

        questionsLoading = false;
    }

    public Question DrawQuestion(int category)
    {
        int total = numberOfQuestion(category);
        if (total == 0)
            return null;

        List<int> notDrawn = m_notDrawn[category];
        if (notDrawn == null || notDrawn.Count == 0)
        {
            notDrawn = m_notDrawn[category] = new List<int>();
            for (int i = 0; i < total; i++)
                notDrawn.Add(i);
        }

        int k = Random.Range(0, notDrawn.Count);
        int index = notDrawn[k];
        notDrawn.RemoveAt(k);
        return m_questions[category][index];
    }

    public Question GetQuestion(int category, int index)
    {
        return m_questions[category][index];
    }

    public int numberOfQuestion(int category)
    {
        return m_questions[category] == null ? 0 : m_questions[category].Count;
    }
}
