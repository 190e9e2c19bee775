/*
 * Creates, shows, hides and destroys the game's UI panels, keeping at most one instance per
 * GUIType slot. Each GUIType value indexes the same position in m_prefabList, m_createdGUIs and
 * m_helperGUIs, so prefabs must be listed in enum order. InstantiateNewGUI must run before ShowGUI
 * or CloseGUI for a slot, because those read the stored panel and helper without a null check. It
 * also gives each panel's GUIScript this manager and its slot index, which lets a finished
 * fade-out call DestroyGUI on the right slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIManager : MonoBehaviour {
	public enum GUIType {
		MainMenu, InGame, Category, Roulette, Result, Select_Friends, Select_Friends_advanced,
		Select_Game_type, Select_Opponents, Options, SplashScreen, Result_Simulation, About, Perfil, Help, Perfil_Player, Popup_Message,
		AboutFinished, Challenge_Random, Shop, SendGiro, Popup_PowerUp, Popup_NoCoin, Popup_NoLife, Popup_Promotial_Code, Achievement, Ranking,
		None};
	public GameObject[] m_prefabList;
	public GUIType m_initGUI;
	
	public static List<Friend> m_allFriends;

	private UIPanel[] m_createdGUIs;

	[SerializeField]
	private GUIHelper[] m_helperGUIs;
	
	// Use this for initialization
	void Start () {
		// The 27 slots cover MainMenu (0) through Ranking (26); None is 27 and the None checks
		// keep it out of the arrays. Both arrays are replaced here, so any helpers assigned in the
		// inspector are discarded.
		m_createdGUIs = new UIPanel[27];
		m_helperGUIs = new GUIHelper[27];
		if (!m_initGUI.Equals(GUIType.None))
		{
			// The panel is created hidden and then shown without a fade, so the first screen
			// appears at once with IsShow already true.
			InstantiateNewGUI((int)m_initGUI, false);
			ShowGUI((int)m_initGUI, false);
		}
	}

	public GUIHelper GetGUIHelper(int index)
	{
		return m_helperGUIs[index];
	}

	public UIPanel GetGUI(int index)
	{
		return m_createdGUIs[index];
	}

	public void InstantiateNewGUI(int index, bool isShow = true, GUIType destroyGUI = GUIType.None)
	{
		//GUI already exist
		if (m_createdGUIs[index] != null)
		{
			return;
		}

		GameObject newGUI = Instantiate(m_prefabList[index]) as GameObject;
		newGUI.transform.parent = gameObject.transform;
		newGUI.transform.localPosition = Vector3.zero;
		newGUI.transform.localScale = Vector3.one;

		m_createdGUIs[index] = newGUI.GetComponent<UIPanel>();
		m_helperGUIs[index] = newGUI.GetComponent<GUIHelper>();
		// FinishFade needs both values: it destroys the panel through this manager, using
		// m_curType as the slot.
		m_helperGUIs[index].m_scriptReference.CurGUIManager = this;
		m_helperGUIs[index].m_scriptReference.m_curType = index;

		if (!isShow)
		{
			newGUI.SetActive(false);
		}
		else
		{
			ShowGUI(index);
		}
		//Destroy if is necessary
		if (!destroyGUI.Equals(GUIType.None))
		{
			DestroyGUI((int)destroyGUI);
		}
	}

	public void DestroyGUI(int index)
	{
		if (m_createdGUIs[index] != null)
		{
			Destroy(m_createdGUIs[index].gameObject);
		}
	}

	public void ShowGUI(int index, bool isFadeIn = true)
	{
		m_createdGUIs[index].gameObject.SetActive(true);
		if (isFadeIn)
		{
			m_helperGUIs[index].m_scriptReference.StartFadeIn();
		}
		else
		{
			m_helperGUIs[index].m_scriptReference.IsShow = true;
		}
	}


	public void CloseGUI(int index, bool isFadeOut = true)
	{
		if (isFadeOut)
		{
			m_helperGUIs[index].m_scriptReference.StartFadeOut();
		}
		else
		{
			m_helperGUIs[index].m_scriptReference.IsShow = false;
			m_createdGUIs[index].gameObject.SetActive(false);
		}
	}

	public static void LoadAllFriends()
	{
		m_allFriends = new List<Friend>();
		// Replaces any earlier list with ten entries, Player0 with @player0 through Player9 with
		// @player9.
		for (int i = 0; i < 10; ++i)
		{
			m_allFriends.Add(new Friend("Player" + i, "@player" + i));
		}
	}
}
