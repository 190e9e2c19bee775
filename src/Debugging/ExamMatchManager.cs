/*
 * Keeps a list of exam match saves in PlayerPrefs and loads them when the component starts.
 * ExamMatchData holds one save: a date, six per-category correct counts, a question index and
 * three flags. ExamMatchManager holds all saves in a static list, so every caller shares the same
 * records. A coroutine started in Start reads the list back, one set of index-suffixed keys per
 * save. AddMatchData, DeleteSave and DeleteAllSave change the list and then call SaveMatchData,
 * which rewrites every key. These static methods need the list to exist, so Start must have run
 * first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A plain record for one saved exam match; its defaults are the values a field keeps when its key
/// is missing on load.
/// </summary>
public class ExamMatchData
{
    private DateTime m_curDate;
    /// <summary>
    /// Six entries when built by the loader, one count per category, stored under the keys
    /// corretCategory plus category plus save index.
    /// </summary>
    private int[] m_numberOfCorrect;
    private int m_questionIndex;
    private bool m_isFinish;
    private bool m_isPaused;
    private bool m_isNewGame;

    public DateTime CurDate
    {
        get { return m_curDate; }
        set { m_curDate = value; }
    }
    public int[] NumberOfCorrect
    {
        get { return m_numberOfCorrect; }
        set { m_numberOfCorrect = value; }
    }
    public int QuestionIndex
    {
        get { return m_questionIndex; }
        set { m_questionIndex = value; }
    }
    public bool IsFinish
    {
        get { return m_isFinish; }
        set { m_isFinish = value; }
    }
    public bool IsPaused
    {
        get { return m_isPaused; }
        set { m_isPaused = value; }
    }
    public bool IsNewGame
    {
        get { return m_isNewGame; }
        set { m_isNewGame = value; }
    }

    public ExamMatchData()
    {
        this.m_questionIndex = 0;
        this.m_isFinish = false;
        this.m_isPaused = false;
        this.m_isNewGame = false;
    }
}

public class ExamMatchManager : MonoBehaviour
{
    private static List<ExamMatchData> m_dataList = null;
    /// <summary>
    /// The first save loaded with IsPaused set; it stays null if no save is paused.
    /// </summary>
    public static ExamMatchData m_gamePaused;
    /// <summary>
    /// Set only after the loader coroutine has read every save, so callers can poll it before using
    /// the list.
    /// </summary>
    private static bool m_loadedMatchData;
    private static int m_numberOfSaves;

    public static bool loadedMatchData
    {
        get { return m_loadedMatchData; }
    }

    #region General Methods
    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadAllMatchData());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reads numberOfSaves, then rebuilds each record from keys ending in its index. A key that is
    /// absent leaves that field at its default. The list is created before the first yield, so it
    /// exists as soon as StartCoroutine returns. Yielding when i is 0, 4, 8 and so on spreads a
    /// long list over several frames.
    /// </summary>
    private IEnumerator LoadAllMatchData()
    {
        m_numberOfSaves = PlayerPrefs.GetInt("numberOfSaves");
        m_dataList = new List<ExamMatchData>();
        for (int i = 0; i < m_numberOfSaves; i++)
        {
            ExamMatchData curData = new ExamMatchData();

            string curKey = "id" + i;
            if (PlayerPrefs.HasKey(curKey))
            {
                curData.CurDate = DateTime.Parse(PlayerPrefs.GetString(curKey));
            }

            int[] curCorrectArray = new int[6];
            for (int j = 0; j < curCorrectArray.Length; j++)
            {
                // The category digit comes before the save index, so category 1 of save 12 is
                // corretCategory112. Since j stays below 10, the keys cannot collide.
                curKey = "corretCategory" + j + i;
                if (PlayerPrefs.HasKey(curKey))
                {
                    curCorrectArray[j] = PlayerPrefs.GetInt(curKey);
                }
            }
            curData.NumberOfCorrect = curCorrectArray;


            curKey = "questionIndex" + i;
            if (PlayerPrefs.HasKey(curKey))
            {
                curData.QuestionIndex = PlayerPrefs.GetInt(curKey);
            }

            curKey = "isFinish" + i;
            if (PlayerPrefs.HasKey(curKey))
            {
                // The flags are stored as the strings that bool.ToString gives, True or False, and
                // read back with bool.Parse.
                curData.IsFinish = bool.Parse(PlayerPrefs.GetString(curKey));
            }

            curKey = "isPaused" + i;
            if (PlayerPrefs.HasKey(curKey))
            {
                curData.IsPaused = bool.Parse(PlayerPrefs.GetString(curKey));
            }

            curKey = "isNewGame" + i;
            if (PlayerPrefs.HasKey(curKey))
            {
                curData.IsNewGame = bool.Parse(PlayerPrefs.GetString(curKey));
            }

            m_dataList.Add(curData);
            if (curData.IsPaused && m_gamePaused == null)
            {
                m_gamePaused = curData;
            }
            if (i % 4 == 0)
            {
                yield return null;
            }
        }
        m_loadedMatchData = true;
    }

    /// <summary>
    /// Appends the record and saves at once, so PlayerPrefs stays in step with the list.
    /// </summary>
    public static void AddMatchData(ExamMatchData curData)
    {
        m_dataList.Add(curData);
        SaveMatchData();
    }

    /// <summary>
    /// Deletes the keys at each current list position, then writes numberOfSaves and every record
    /// at its position, so indices stay dense from zero. The loader reads only indices below
    /// numberOfSaves. PlayerPrefs.Save then flushes the changes to disk.
    /// </summary>
    public static void SaveMatchData()
    {
        for (int i = 0; i < m_dataList.Count; i++)
        {
            string curKey = "id" + i;
            PlayerPrefs.DeleteKey(curKey);
            int[] curCorrectArray = m_dataList[i].NumberOfCorrect;
            for (int j = 0; j < curCorrectArray.Length; j++)
            {
                curKey = "corretCategory" + j + i;
                PlayerPrefs.DeleteKey(curKey);
            }

            curKey = "questionIndex" + i;
            PlayerPrefs.DeleteKey(curKey);

            curKey = "isFinish" + i;
            PlayerPrefs.DeleteKey(curKey);

            curKey = "isPaused" + i;
            PlayerPrefs.DeleteKey(curKey);

            curKey = "isNewGame" + i;
            PlayerPrefs.DeleteKey(curKey);
        }

        m_numberOfSaves = m_dataList.Count;
        PlayerPrefs.SetInt("numberOfSaves", m_dataList.Count);
        for (int i = 0; i < m_dataList.Count; i++)
        {
            string curKey = "id" + i;
            PlayerPrefs.SetString(curKey, m_dataList[i].CurDate.ToString());
            int[] curCorrectArray = m_dataList[i].NumberOfCorrect;
            for (int j = 0; j < curCorrectArray.Length; j++)
            {
                curKey = "corretCategory" + j + i;
                PlayerPrefs.SetInt(curKey, curCorrectArray[j]);
            }
            curKey = "questionIndex" + i;
            PlayerPrefs.SetInt(curKey, m_dataList[i].QuestionIndex);

            curKey = "isFinish" + i;
            PlayerPrefs.SetString(curKey, m_dataList[i].IsFinish.ToString());

            curKey = "isPaused" + i;
            PlayerPrefs.SetString(curKey, m_dataList[i].IsPaused.ToString());

            curKey = "isNewGame" + i;
            PlayerPrefs.SetString(curKey, m_dataList[i].IsNewGame.ToString());
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Remove matches by reference, because ExamMatchData does not override Equals, so it must be
    /// passed the same instance that is held in the list.
    /// </summary>
    public static void DeleteSave(ExamMatchData curData)
    {
        m_dataList.Remove(curData);
        SaveMatchData();
    }

    /// <summary>
    /// After this, numberOfSaves is written as zero, so the next load reads no records.
    /// </summary>
    public static void DeleteAllSave()
    {
        m_dataList.Clear();
        SaveMatchData();
    }

    /// <summary>
    /// Prints every field of each save to the console, in list order.
    /// </summary>
    public static void ShowDebug()
    {
        for (int i = 0; i < m_dataList.Count; i++)
        {
            MonoBehaviour.print("Id: " + m_dataList[i].CurDate.ToString());
            for (int j = 0; j < m_dataList[i].NumberOfCorrect.Length; j++)
            {
                MonoBehaviour.print("Number Of Correct[" + j + "]: " + m_dataList[i].NumberOfCorrect[j].ToString());
            }
            MonoBehaviour.print("Question Index: " + m_dataList[i].QuestionIndex.ToString());
            MonoBehaviour.print("Is Finish: " + m_dataList[i].IsFinish.ToString());
            MonoBehaviour.print("Is Paused: " + m_dataList[i].IsPaused.ToString());
            MonoBehaviour.print("Is NewGame: " + m_dataList[i].IsNewGame.ToString());
        }
    }
    #endregion

}
