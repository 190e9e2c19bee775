/*
 * Runs a study mode over one question category. Instead of scoring answers, it shows each question
 * with its correct option already marked and lets the player step forward and back. InitMatch
 * shuffles the category's question indexes into m_allCategoryQuestions, puts every answer button
 * into learn mode and loads the first question. GoToNextQuestion and GoToPreviousQuestion, also
 * bound to the arrow keys, move m_curQuestionIndex with wraparound and reload the question.
 */
using UnityEngine;
using System.Collections.Generic;

public class LearnGame : MatchManager {

	List<int> m_allCategoryQuestions;
    public GameObject m_powerUps;
    public GameObject m_clock;

    private Question curQuestion;
    private int m_curQuestionIndex;

    public UILabel[] m_notUsedLabel;
    public GameObject m_learnButtons;

    // Use this for initialization
    void Start()
    {
        GetComponent<UIPlaySoundList>().Play(0);
        m_guiReference.m_optionsTable.repositionNow = true;
        BackButtonHandler.instance.SetButtonFunction(m_guiReference.ReturnMainMenu);
        // Hides the power-ups and the clock, which are not used while browsing questions.
        m_powerUps.SetActive(false);
        m_clock.SetActive(false);
        m_learnButtons.SetActive(true);

        for (int i = 0; i < m_notUsedLabel.Length; i++)
            m_notUsedLabel[i].gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
            GoToNextQuestion();

        if (Input.GetKeyDown(KeyCode.LeftArrow))
            GoToPreviousQuestion();
    }

    public override void InitMatch() {
		m_allCategoryQuestions = new List<int>();
		SortIndexes();
        for (int i = 0; i < m_answerList.Length; i++)
            m_answerList[i].m_learnMode = true;

        InitAnswerButton();
        GetQuestion();
    }

    public override void GetQuestion(bool usePowerUp = false)
    {
        // m_curQuestionIndex is a position in the shuffled list, which maps it to the category's
        // real question number.
        curQuestion = QuestionManagerReference.GetQuestion((int)m_curCategory, m_allCategoryQuestions[m_curQuestionIndex]);
        // question text
        m_guiReference.UpdateQuestionTexts(string.Empty, curQuestion.QuestionText.Replace('«', '"'), curQuestion.Options.ToArray(), m_questionTotalCounter.ToString());
        // correct option
        m_correctOption = curQuestion.CorrectOption;
		// update header
		
   		m_guiReference.UpdateHeader(m_typeManager.GetName(m_curCategory) + "Q " + m_curQuestionIndex,
   			m_typeManager.GetColor(m_curCategory),
   			string.Format("{0}" + Localization.Get("INGAME_COUNTER") + "{1} ", m_questionTotalCounter.ToString(), m_questionTotalCounter.ToString()));
   		
   		for (int i = 0; i < m_answerList.Length; i++)
            m_answerList[i].DefaultMode();
   		
   		// CorrectOption counts from 1, so option 1 marks button 0.
   		m_answerList[m_correctOption - 1].GetComponent<AnswerButton>().CorrectMode();
   		
   		// ready to answer
   		
   		base.GetQuestion(usePowerUp);
   	}

    /// <summary>
    /// Draws indexes without replacement to build a random order. For example, 3 questions give a
    /// shuffle of 0, 1 and 2, each used once; Random.Range's upper bound is exclusive.
    /// </summary>
    private void SortIndexes() {
		
		List<int> randomList = new List<int>();
		m_allCategoryQuestions = new List<int>();
		
		for(int i = 0;i < QuestionManagerReference.numberOfQuestion((int)m_curCategory); i++)
			randomList.Add(i);

        while(randomList.Count > 0){
			int r = Random.Range(0, randomList.Count);
			m_allCategoryQuestions.Add(randomList[r]);
			randomList.RemoveAt(r);
		}
	}

    public void GoToNextQuestion()
    {
        m_curQuestionIndex += 1;

        // Wraps forward. With 10 questions, index 9 becomes 10 and then 0.
        if (m_curQuestionIndex >= m_allCategoryQuestions.Count)
            m_curQuestionIndex = 0;

        GetQuestion();
    }

    public void GoToPreviousQuestion()
    {
        m_curQuestionIndex -= 1;

        // Wraps backward. Index 0 becomes -1 and then 9 when there are 10 questions.
        if (m_curQuestionIndex < 0)
            m_curQuestionIndex = m_allCategoryQuestions.Count - 1;

        GetQuestion();
    }

    /// <summary>
    /// Left empty so no life is lost in this mode.
    /// </summary>
    public override void UpdateLife()
    {
    }
}
