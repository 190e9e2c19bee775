using UnityEngine;
using System.Collections.Generic;

// Ranking: this week's best scores (ScoresWeekly), the player's own row marked.
public class LeaderboardScript : GUIScript
{
	public const int NUMBER_OF_ROWS = 10;

	public UITable m_rankingTable;
	public UILabel m_rowPrefab;
	public Color m_ownRowColor = new Color(1f, 0.92f, 0.016f, 1f);

	private List<UILabel> m_rows = new List<UILabel>();

	void Start()
	{
		InitStart();
	}

	void Update()
	{
		UpdateGUIScript();
	}

	private void InitStart()
	{
		SetBackButton();
		for (int i = 0; i < m_rows.Count; i++)
		{
			m_rows[i].gameObject.SetActive(false);
			Destroy(m_rows[i].gameObject);
		}
		m_rows.Clear();

		GUIPopupManager.GetInstance().ShowWaiting(0, string.Empty);
		StartCoroutine(ScoresWeekly.FindBest(NUMBER_OF_ROWS, FindBestCallback));
	}

	private void FindBestCallback(List<ScoresWeekly> best)
	{
		string ownId = GameConstants.mainUser != null ? GameConstants.mainUser.Username : null;
		bool ownListed = best.Exists(s => s.Username == ownId);
		for (int i = 0; i < best.Count; i++)
			AddRow((i + 1).ToString(), best[i], best[i].Username == ownId);

		// The player's own score of the week, when it is not among the best
		if (ownId != null && !ownListed)
			StartCoroutine(new ScoresWeekly().Find(ownId, FindOwnCallback));
		else
			ShowTable();
	}

	private void FindOwnCallback(ScoresWeekly own)
	{
		if (own != null)
			AddRow("-", own, true);
		ShowTable();
	}

	private void AddRow(string rank, ScoresWeekly row, bool isOwn)
	{
		UILabel label = (UILabel)Instantiate(m_rowPrefab);
		label.transform.parent = m_rankingTable.transform;
		label.transform.localScale = Vector3.one;
		label.gameObject.name = "Row " + string.Format("{0:00}", m_rows.Count);
		label.text = (isOwn ? "> " : "") + rank + ". " + row.Name + "  " + row.Score;
		if (isOwn)
			label.color = m_ownRowColor;
		label.gameObject.SetActive(true);
		m_rows.Add(label);
	}

	private void ShowTable()
	{
		m_rankingTable.Reposition();
		GUIPopupManager.GetInstance().Hide();
	}

	public void SetBackButton()
	{
		BackButtonHandler.instance.SetButtonFunction(GoToPerfil);
	}

	public void GoToPerfil()
	{
		if (IsFadeOut || IsFadeIn)
			return;

		BackButtonHandler.instance.ResetButtonFunction();
		CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Perfil, true, GUIManager.GUIType.None);
		if (CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil) != null)
		{
			((PerfilScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ReinitGUI();
		}
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Ranking, true);
	}

	public override void FinishFade()
	{
		if (IsFadeIn)
		{
			IsShow = true;
			IsFadeIn = false;
			SetBackButton();
		}
		if (IsFadeOut)
		{
			IsShow = false;
			IsFadeOut = false;
			CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference.GetComponent<PerfilScript>().SetBackButton();
			CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Ranking);
		}
	}

	public void ForceReinitGUI()
	{
		InitStart();
	}
}
