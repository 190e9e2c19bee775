/*
 * Loads per-category question lists from JSON over WWW and reports that loading is done once all
 * six category flags are set.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections;

public class QuestionReaderWebPlayer : MonoBehaviour
{
    #region fields

    private List<List<Question>> m_allQuestions ;
    private bool m_loadingFinish ;
    /// <summary>
    /// A slot is set only after a successful load, so one failed category keeps LoadingFinish
    /// false.
    /// </summary>
    bool[] m_loadingByCategory = new bool[6];

    // media
    static string m_path = System.IO.Path.Combine( Application.dataPath +"/StreamingAssets/","Questions_Cat{0:00}.json");
    
    #endregion fields
    
    #region properties
    public List<List<Question>> AllQuestions
    {
        get { return m_allQuestions; }
        set { m_allQuestions = value; }
    }

    public bool LoadingFinish { get { return m_loadingFinish; } set { m_loadingFinish=value; } }


    #endregion properties

    #region methods

    // Use this for initialization
    void Start()
    {
        Destroy(this);
    }
	
	// Update is called once per frame
	void Update()
    {
		// carregar do disco
		bool loading = true;
		// Loading counts as finished only when all six flags are true.
		for (int i = 0; i < 6; i++)
			loading = loading && m_loadingByCategory[i];

		m_loadingFinish = loading;
	}

    public IEnumerator LoadQuestion( string path, int idx)
	{
        Debug.Log("Loading Question: " + path);

        WWW www = new WWW(path);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("Error: " + www.error);
        }
        else if (www.text != null)
        {
            // Lists are added in the order the requests finish, not by idx.
            m_allQuestions.Add(JsonConvert.DeserializeObject<List<Question>>(www.text));
            Debug.Log("Loading Question: " + path+ " Finish");
            m_loadingByCategory[idx] = true;
        }
	}

    #endregion methods
}
