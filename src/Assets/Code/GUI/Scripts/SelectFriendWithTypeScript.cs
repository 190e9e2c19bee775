/*
 * Builds the friend-picker screen, with two grids: friends from GameConstants.friendList and
 * invitable users from GameConstants.inviteList, each filtered by the search text. Each row is
 * made from the prefab and placed in the grid picked by its MatchType index, then given its player
 * data. UpdateList rebuilds both grids and empties GameConstants.opponentList. Update then keeps
 * the first next button enabled only while that list has entries. The back button is bound after a
 * short delay. Each navigation method does nothing while the screen is fading.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Parse;

public class SelectFriendWithTypeScript : GUIScript 
{
    #region public members
    /// <summary>
    /// Each value is also an index into m_playerDataPrefab and m_playerGrid, so both arrays need at
    /// least two entries in this order: friends at 0, invitable users at 1.
    /// </summary>
    public enum MatchType
    {
        Friends_player,
        Invite_player
    }

    public GameObject[] m_playerDataPrefab;
    public UIGrid[] m_playerGrid;

    public int m_initDebug = 0;

    public UITable m_listTable;
    public UIInput m_inputReference;

    public UIButton[] m_nextButton;
    #endregion

    #region private members
    private bool waitCorountineGetOpponent;
    #endregion

    // Use this for initialization
    void Start () 
    {
        this.UpdateLabelByConstant();

        waitCorountineGetOpponent = false;

        // An empty filter shows every friend and invitable user and starts with an empty
        // opponentList.
        UpdateList(string.Empty);

        StartCoroutine(SetBackButton());

    }
	
	// Update is called once per frame
	void Update () 
    {
        this.UpdateGUIScript();

        // The table is laid out again every frame so rows added to or removed from the grids take
        // their place.
        this.m_listTable.repositionNow = true;
        this.m_listTable.Reposition();

        // These two checks make the next button follow opponentList: a count of 1 or more enables
        // it and a count of 0 disables it, and the button is only touched when its state has to
        // change.
        if (GameConstants.opponentList.Count > 0)
        {
            if (!this.m_nextButton[0].isEnabled)
            {
                this.m_nextButton[0].isEnabled = true;
            }
        }
        if (GameConstants.opponentList.Count.Equals(0))
        {
            if (this.m_nextButton[0].isEnabled)
            {
                this.m_nextButton[0].isEnabled = false;
            }
        }

    }

    #region Grid Functions
    /// <summary>
    /// Needs the prefab to carry a FriendDataScript. The player is wrapped in a one-element array
    /// before Init. repositionNow asks the grid to lay out its children on its next update.
    /// </summary>
    public void InstantiatePlayerData(MatchType curType, MatchPlayer curPlayer)
    {
        GameObject playerDataGO = Instantiate(this.m_playerDataPrefab[(int)curType]) as GameObject;
        playerDataGO.transform.parent = this.m_playerGrid[(int)curType].gameObject.transform;
        playerDataGO.transform.localPosition = Vector3.zero;
        playerDataGO.transform.localScale = Vector3.one;

        FriendDataScript friendDataScrpt = playerDataGO.GetComponent<FriendDataScript>();
        friendDataScrpt.m_currentFriend = new MatchPlayer[1] { curPlayer };
        friendDataScrpt.Init();

        this.m_playerGrid[(int)curType].repositionNow = true;
    }

    /// <summary>
    /// Does the same as InstantiatePlayerData, but the FacebookUser goes into m_invitableFriend
    /// instead of m_currentFriend.
    /// </summary>
    public void InstantiateInvitePlayerData(MatchType curType, FacebookUser curPlayer)
    {
        GameObject playerDataGO = Instantiate(this.m_playerDataPrefab[(int)curType]) as GameObject;
        playerDataGO.transform.parent = this.m_playerGrid[(int)curType].gameObject.transform;
        playerDataGO.transform.localPosition = Vector3.zero;
        playerDataGO.transform.localScale = Vector3.one;

        FriendDataScript friendDataScrpt = playerDataGO.GetComponent<FriendDataScript>();
        friendDataScrpt.m_invitableFriend = new FacebookUser[1] { curPlayer } ;
        friendDataScrpt.Init();

        this.m_playerGrid[(int)curType].repositionNow = true;
    }
    #endregion
    #region Enumerators

    private IEnumerator SetBackButton()
    {
        // Waits before taking over the back button, so the delegate points at GoToOpponentGUI only
        // once this delay has passed.
        yield return new WaitForSeconds(0.6972f);
        BackButtonHandler.instance.SetButtonFunction(GoToOpponentGUI);
    }
    #endregion
    #region Buttons Functions

    /// <summary>
    /// Unity's Destroy removes the objects at the end of the frame. The child list is cleared here
    /// so the grid stops tracking them at once.
    /// </summary>
    public void ClearGridPlayer(int index)
    {
        for (int i = 0; i < this.m_playerGrid[index].GetChildList().Count; i++)
        {
            Destroy(this.m_playerGrid[index].GetChild(i).gameObject);
        }
        this.m_playerGrid[index].GetChildList().Clear();
    }

    /// <summary>
    /// Rebuilds everything from scratch: opponentList is emptied, every grid is cleared, and then
    /// each name is lowercased and matched against the lowercased txtRef as a substring. For
    /// example, "an" matches "Ana" and "Daniel", and an empty txtRef matches all names.
    /// </summary>
    public void UpdateList(string txtRef)
    {
        GameConstants.opponentList.Clear();

        bool hasExistingFriend = false;

        for (int z = 0; z < m_playerGrid.Length; z++)
        {
            ClearGridPlayer(z);
        }

        for (int i = 0; i < GameConstants.friendList.Count; i++)
        {
            string curPlayerName = GameConstants.friendList[i].PlayerName.ToLower();
            if (curPlayerName.Contains(txtRef.ToLower()) || txtRef.Equals(string.Empty))
            {
                MatchPlayer newPlayer = MatchPlayer.Create(GameConstants.friendList[i].PlayerId, GameConstants.friendList[i].FacebookId, GameConstants.friendList[i].PlayerName);

                InstantiatePlayerData(MatchType.Friends_player, newPlayer);
                hasExistingFriend = true;
            }
        }

        // When inviteList is null, only the friends grid gets rows.
        if (GameConstants.inviteList != null)
        {
            int count = GameConstants.inviteList.Length;

            for (int x = 0; x < count; x++)
            {
                string curPlayerName = GameConstants.inviteList[x].Name.ToLower();

                if (curPlayerName.Contains(txtRef.ToLower()) || txtRef.Equals(string.Empty))
                {
                    InstantiateInvitePlayerData(MatchType.Invite_player, GameConstants.inviteList[x]);
                }
            }
        }

        // Both branches leave the next button disabled. Update turns it back on once opponentList
        // has an entry.
        if (!hasExistingFriend)
        {
            this.m_nextButton[0].isEnabled = false;
        }
        else
        {
            this.m_nextButton[0].isEnabled = false;
        }

    }

    /// <summary>
    /// An empty input goes through ClearListNow, which also resets the input field before showing
    /// the full list.
    /// </summary>
    public void UpdateListNow()
    {
        if (this.m_inputReference.value.Equals(string.Empty))
        {
            ClearListNow();
        }
        else
        {
            UpdateList(this.m_inputReference.value);
        }
    }

    public void ClearListNow()
    {
        this.m_inputReference.value = string.Empty;
        UpdateList(string.Empty);
    }

    public void GoToOpponentGUI()
    {
        // Ignored during a fade so a second tap can't open the screen twice. It opens
        // Select_Opponents and closes this screen.
        if (IsFadeOut || IsFadeIn)
            return;

        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Opponents, true, GUIManager.GUIType.None);
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends, true);
    }

    /// <summary>
    /// Uses the same fade guard, then moves on to Select_Friends_advanced.
    /// </summary>
    public void GoToConfirm()
    {
        if (IsFadeOut || IsFadeIn)
            return;

        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Friends_advanced, true, GUIManager.GUIType.None);
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends, true);
    }

    /// <summary>
    /// CloseGUI starts a fade-out. When that fade-out ends, this GUI is destroyed. The end of a
    /// fade-in only marks the screen as shown.
    /// </summary>
    public override void FinishFade()
    {
        if (this.IsFadeIn)
        {
            this.IsShow = true;
            this.IsFadeIn = false;
        }
        if (this.IsFadeOut)
        {
            this.IsShow = false;
            this.IsFadeOut = false;
            
            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Select_Friends); 
        }

    }
    #endregion

    #region Functions
    /// <summary>
    /// The roulette is opened through the Select_Friends GUI helper before this screen closes.
    /// </summary>
    private void FastGameWithRandomPlayer()
    {
        CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Select_Friends).ShowRouletteGUI(false, false, false, null);
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends, true);
    }

    /// <summary>
    /// Creates the InGame GUI without showing it. It then gives the ChallengeManager the current
    /// opponents and initializes the manager and the match before the GUI is shown.
    /// </summary>
    private void ChallengeWithRandomPlayer()
    {
        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame, false, GUIManager.GUIType.None);

        GameObject curGO = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
        ChallengeManager challMngr = curGO.GetComponent<ChallengeManager>();
        MatchManager[] matchMngrLst = curGO.GetComponents<MatchManager>();

        // Removes each MatchManager component other than the ChallengeManager, so no other match
        // manager on that object stays active.
        for (int i = 0; i < matchMngrLst.Length; i++)
        {
            if (!matchMngrLst[i].Equals(challMngr))
            {
                Destroy(matchMngrLst[i]);
            }
        }

        challMngr.enabled = true;
        challMngr.SetOpponent(GameConstants.opponentList.ToArray());
        challMngr.Init();
        challMngr.InitMatch();

        CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame, true);

        // A new match is created only when GameConstants.currentMatch is null. Otherwise the
        // existing match is kept.
        if (GameConstants.currentMatch == null)
        {
            challMngr.CreateNewMatch();
        }

        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Friends, true);
    }

    /// <summary>
    /// Adds up frame time. Once it passes m_timeOutCoolDown, an OK/Cancel popup appears, and its
    /// cancel action returns to opponent selection.
    /// </summary>
    protected override void VerifyTimeOut(float curDelta)
    {
        m_timeOutServerTime += curDelta;
        if (m_timeOutServerTime > m_timeOutCoolDown)
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel, Localization.Get("POPUP_TIME_OUT_SERVER_MESSAGE"), Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), TimeOutException, GoToOpponentGUI);
        }
    }

    /// <summary>
    /// Labels are filled by fixed index, so m_labelUpdatableByConstants needs at least five entries
    /// in this order.
    /// </summary>
    public override void UpdateLabelByConstant()
    {
        this.m_labelUpdatableByConstants[0].text = Localization.Get("SELECT_FRIENDS_TITLE");
        this.m_labelUpdatableByConstants[1].text = Localization.Get("SELECT_FRIENDS_FIND_DEFAULT");
        this.m_labelUpdatableByConstants[2].text = Localization.Get("SELECT_FRIENDS_BUTTON");
        this.m_labelUpdatableByConstants[3].text = Localization.Get("SELECT_FRIENDS_TITLE2");
        this.m_labelUpdatableByConstants[4].text = Localization.Get("SELECT_FRIENDS_TITLE3");
    }
    #endregion
}
