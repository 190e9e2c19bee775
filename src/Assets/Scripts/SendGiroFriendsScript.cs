/*
 * Builds a list of Facebook friends to send or request giros or lives, lets the user tick
 * recipients, and sends the ticked IDs as one Facebook app request. Start checks the Facebook
 * link, then InitTab sets icons, tab buttons and labels, shows a waiting popup and starts the
 * UpdateList coroutine. UpdateList fills the grid with friend rows, skipping friends whose
 * PlayerPrefs flags are already set. On the send tab it then asks FacebookManager for pending
 * requests and adds them through UpdateAskList. AddToList keeps the static recipient list, which
 * FixedUpdate uses to enable the next button and SendGiros reads. The success callbacks set flags
 * for the recipients and pass Reset to the popup, which reruns InitTab so those friends drop out
 * of the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SendGiroFriendsScript : GUIScript
{
    /// <summary>
    /// Selects which item the window works with: the sprites, the localized words, the PlayerPrefs
    /// key family and the Facebook object ID. ChageType toggles it.
    /// </summary>
    public Type m_type = Type.Life;
    public enum Type
    {
        Giro,
        Life
    }

    /// <summary>
    /// Index 0 is the friend row prefab with FriendDataScript, used for both send and ask lists;
    /// index 1 is the incoming request row with AskGiroDataScript.
    /// </summary>
    public GameObject[] m_playerDataPrefab;
    public UIGrid m_playerGrid;
    public UITable m_listTable;
    public UIInput m_inputReference;
    public UIButton m_nextButton;
    public UIPlaySound m_sound;
    /// <summary>
    /// Only indices 0 and 1 of each array are read. InitTab disables the tab button for the current
    /// index.
    /// </summary>
    public UISprite[] m_tabs, m_icons;

    /// <summary>
    /// Facebook IDs of ticked friends. It is static, so every instance shares it. InitTab replaces
    /// it with a new empty list, which drops ticks from the previous tab. It is null until the
    /// first InitTab, and AddToList and FixedUpdate check for that.
    /// </summary>
    static List<string> m_GiroRecipients;

    /// <summary>
    /// Rows added since the last InitTab. UpdateLabelByConstant swaps in the "none" title when this
    /// is still zero but the friend list is not empty.
    /// </summary>
    static int m_gridCount = 0;
    /// <summary>
    /// 0 for the send tab and 1 for the ask tab. SendGiros and the success callbacks read it to
    /// choose the action and which PlayerPrefs keys to set.
    /// </summary>
    public static int m_currentIndex = 0;

    /// <summary>
    /// While true, UpdateList waits for the friend list to load. It is cleared after the first
    /// wait, and because it is static, later lists in the same run skip the wait.
    /// </summary>
    public static bool m_firstLogin = true;
    public Color m_lifeColor;

    /// <summary>
    /// The back button handler that was active before this window; FinishFade restores it when no
    /// Perfil GUI exists.
    /// </summary>
    BackButtonHandler.ButtonFunction lastBackFunction;

    // Use this for initialization
    void Start()
    {

        // Only a linked account gets the list. Otherwise a login popup is shown: its first
        // callback is the SendGiro helper's FacebookLogin and its second closes this window, so
        // InitTab does not run on this path.
        if (Parse.ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser))
        {
            InitTab(m_type, 0);
            SetBackButton();
        }
        else
            GUIPopupManager.GetInstance().ShowFacebookLoginPopup(Localization.Get("POPUP_FACEBOOK_LOGIN_MESSAGE"), new GUIPopupManager.FunctionToCall(CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.SendGiro).FacebookLogin), new GUIPopupManager.FunctionToCall(CloseGiro));

    }

    /// <summary>
    /// Rebuilds the whole window for one type and tab. It swaps the two icons so m_icons[0] always
    /// shows the selected type and disables the current tab's button. It then shows a waiting
    /// popup, sets the labels, zeroes the grid count, replaces the recipient list and starts
    /// UpdateList. The popup is hidden at the end of UpdateList on the ask tab, or in UpdateAskList
    /// on the send tab.
    /// </summary>
    void InitTab(Type type, int index)
    {

        if (type == Type.Giro)
        {
            m_icons[0].spriteName = "object9";
            m_icons[0].width = 135;
            m_icons[0].height = 138;
            m_icons[0].color = Color.white;

            m_icons[1].spriteName = "object44";
            m_icons[1].width = 135;
            m_icons[1].height = 102;
            m_icons[1].color = m_lifeColor;
        }
        else
        {
            m_icons[0].spriteName = "object44";
            m_icons[0].width = 135;
            m_icons[0].height = 102;
            m_icons[0].color = m_lifeColor;

            m_icons[1].spriteName = "object9";
            m_icons[1].width = 135;
            m_icons[1].height = 138;
            m_icons[1].color = Color.white;
        }

        // Stored before the list is built, so SendGiros and the callbacks later see the tab that
        // is on screen.
        m_currentIndex = index;

        if (index == 0)
        {
            m_tabs[0].GetComponent<UIButton>().isEnabled = false;
            m_tabs[1].GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            m_tabs[0].GetComponent<UIButton>().isEnabled = true;
            m_tabs[1].GetComponent<UIButton>().isEnabled = false;
        }

        GUIPopupManager.GetInstance().ShowWaiting(15f, string.Empty);
        // Runs before any rows exist, so the title may show the "none" text briefly; UpdateList or
        // UpdateAskList calls it again once the grid is filled.
        UpdateLabelByConstant(type, index);

        m_gridCount = 0;

        // resetSendKey defaults to 1, so on a device that has never stored it, every friend's
        // flags are cleared once. ResetSentGiroPlayerPrefs then writes 0, so the clear does not
        // repeat until something sets the key back to 1.
        if (PlayerPrefs.GetInt(GameConstants.resetSendKey, 1) == 1)
        {
            ResetSentGiroPlayerPrefs();
        }

        // A fresh list, so ticks never carry across a tab or type change.
        m_GiroRecipients = new List<string>();

        StartCoroutine(UpdateList(type, index));

    }

    // Update is called once per frame
    void Update()
    {

        UpdateGUIScript();

    }

    /// <summary>
    /// Polled every physics step, the next button stays enabled only while at least one recipient
    /// is ticked. It is assigned only when its state differs.
    /// </summary>
    void FixedUpdate()
    {

        if (m_GiroRecipients != null && m_GiroRecipients.Count > 0)
        {

            if (!m_nextButton.isEnabled)
                m_nextButton.isEnabled = true;

        }
        else
        {

            if (m_nextButton.isEnabled)
                m_nextButton.isEnabled = false;

        }

    }

    /// <summary>
    /// Label 0 is the title, 1 the action button, and 2 and 3 the send and ask tabs. If the friend
    /// list is empty, the title becomes SENDITEM_NOFRIENDS. If friends exist but m_gridCount is
    /// zero, it becomes the NOGIRO text, for example when every friend already has a sent flag and
    /// InstantiateSendPlayerData skipped them all.
    /// </summary>
    void UpdateLabelByConstant(Type type, int index)
    {

        switch (type)
        {
            case Type.Giro:
                switch (index)
                {
                    case 0:
                        {
                            m_labelUpdatableByConstants[1].text = Localization.Get("SEND_BUTTON");
                            m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("SENDITEM_TITLE"), Localization.Get("RAFFLE"));
                            int maxcount = GameConstants.friendList.Count;
                            if (maxcount <= 0)
                            {
                                m_labelUpdatableByConstants[0].text = Localization.Get("SENDITEM_NOFRIENDS");
                            }
                            else if (m_gridCount <= 0)
                                m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("SENDITEM_NOGIRO"), Localization.Get("SENDGUI_ALL_RAFFLE"));
                            break;
                        }
                    case 1:
                        {
                            m_labelUpdatableByConstants[1].text = Localization.Get("ASK_BUTTON");
                            m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("ASKITEM_TITLE"), Localization.Get("RAFFLE"));
                            int maxcount = GameConstants.friendList.Count;
                            if (maxcount <= 0)
                            {
                                m_labelUpdatableByConstants[0].text = Localization.Get("SENDITEM_NOFRIENDS");
                            }
                            else if (m_gridCount <= 0)
                                m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("ASKITEM_NOGIRO"), Localization.Get("SENDGUI_ALL_RAFFLE"));
                            break;
                        }
                }
                break;
            case Type.Life:
                switch (index)
                {
                    case 0:
                        {
                            m_labelUpdatableByConstants[1].text = Localization.Get("SEND_BUTTON");
                            m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("SENDITEM_TITLE"), Localization.Get("LIFE"));
                            int maxcount = GameConstants.friendList.Count;
                            if (maxcount <= 0)
                            {
                                m_labelUpdatableByConstants[0].text = Localization.Get("SENDITEM_NOFRIENDS");
                            }
                            else if (m_gridCount <= 0)
                                m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("SENDITEM_NOGIRO"), Localization.Get("SENDGUI_ALL_LIFE"));
                            break;
                        }
                    case 1:
                        {
                            m_labelUpdatableByConstants[1].text = Localization.Get("ASK_BUTTON");
                            m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("ASKITEM_TITLE"), Localization.Get("LIFE"));
                            int maxcount = GameConstants.friendList.Count;
                            if (maxcount <= 0)
                            {
                                m_labelUpdatableByConstants[0].text = Localization.Get("SENDITEM_NOFRIENDS");
                            }
                            else if (m_gridCount <= 0)
                                m_labelUpdatableByConstants[0].text = string.Format(Localization.Get("ASKITEM_NOGIRO"), Localization.Get("SENDGUI_ALL_LIFE"));
                            break;
                        }
                }
                break;
        }

        m_labelUpdatableByConstants[2].text = Localization.Get("SENDGUI_SEND");
        m_labelUpdatableByConstants[3].text = Localization.Get("SENDGUI_ASK");

    }

    /// <summary>
    /// Writes 0 to the four per-friend flags (giro sent and asked, life sent and asked) for every
    /// friend, each keyed by prefix plus FacebookId, then writes 0 to the reset key. There is no
    /// Save here; the later PlayerPrefs.Save calls in this class persist these writes.
    /// </summary>
    void ResetSentGiroPlayerPrefs()
    {
        int friendlistmax = GameConstants.friendList.Count;

        for (int i = 0; i < friendlistmax; i++)
        {
            PlayerPrefs.SetInt(GameConstants.PP_FRIEND_GIROSENT_KEY + GameConstants.friendList[i].FacebookId, 0);
            PlayerPrefs.SetInt(GameConstants.PP_FRIEND_GIROASK_KEY + GameConstants.friendList[i].FacebookId, 0);
        }

        for (int i = 0; i < friendlistmax; i++)
        {
            PlayerPrefs.SetInt(GameConstants.PP_FRIEND_LIFESENT_KEY + GameConstants.friendList[i].FacebookId, 0);
            PlayerPrefs.SetInt(GameConstants.PP_FRIEND_LIFEASK_KEY + GameConstants.friendList[i].FacebookId, 0);
        }

        PlayerPrefs.SetInt(GameConstants.resetSendKey, 0);
    }

    /// <summary>
    /// Adds one friend row to the send list unless that friend's sent flag for this type is above
    /// zero, and each added row raises m_gridCount. The row gets a one-element array holding the
    /// friend, which is the shape AddToList reads through m_currentFriend[0].
    /// </summary>
    public void InstantiateSendPlayerData(Type type, MatchPlayer curPlayer)
    {

        switch (type)
        {
            case Type.Giro:
                if (PlayerPrefs.GetInt(GameConstants.PP_FRIEND_GIROSENT_KEY + curPlayer.FacebookId, 0) > 0)
                    return;
                break;
            case Type.Life:
                if (PlayerPrefs.GetInt(GameConstants.PP_FRIEND_LIFESENT_KEY + curPlayer.FacebookId, 0) > 0)
                    return;
                break;
        }

        GameObject curData = Instantiate(m_playerDataPrefab[0]) as GameObject;

        // Reparenting, then resetting local position and scale, places the row in grid space;
        // repositionNow makes the grid lay it out.
        curData.transform.parent = m_playerGrid.gameObject.transform;
        curData.transform.localPosition = Vector3.zero;
        curData.transform.localScale = Vector3.one;

        FriendDataScript curScript = curData.GetComponent<FriendDataScript>();
        curScript.m_currentFriend = new MatchPlayer[1] { curPlayer };
        curScript.Init();

        m_playerGrid.repositionNow = true;
        m_gridCount++;
    }
    /// <summary>
    /// Same as InstantiateSendPlayerData but filtered by the asked flags, so a friend who was asked
    /// once stays hidden until ResetSentGiroPlayerPrefs runs.
    /// </summary>
    public void InstantiateAskPlayerData(Type type, MatchPlayer curPlayer)
    {

        switch (type)
        {
            case Type.Giro:
                if (PlayerPrefs.GetInt(GameConstants.PP_FRIEND_GIROASK_KEY + curPlayer.FacebookId, 0) > 0)
                    return;
                break;
            case Type.Life:
                if (PlayerPrefs.GetInt(GameConstants.PP_FRIEND_LIFEASK_KEY + curPlayer.FacebookId, 0) > 0)
                    return;
                break;
        }

        GameObject curData = Instantiate(m_playerDataPrefab[0]) as GameObject;

        curData.transform.parent = m_playerGrid.gameObject.transform;
        curData.transform.localPosition = Vector3.zero;
        curData.transform.localScale = Vector3.one;

        FriendDataScript curScript = curData.GetComponent<FriendDataScript>();
        curScript.m_currentFriend = new MatchPlayer[1] { curPlayer };
        curScript.Init();

        m_playerGrid.repositionNow = true;
        m_gridCount++;
    }

    /// <summary>
    /// Adds a row for one incoming Facebook request using the second prefab and counts it in
    /// m_gridCount. The row receives the current type as an int and ResetGrid so it can flag the
    /// grid for repositioning.
    /// </summary>
    public void InstantiateAskData(FacebookRequest request)
    {

        GameObject curData = Instantiate(m_playerDataPrefab[1]) as GameObject;

        curData.transform.parent = m_playerGrid.gameObject.transform;
        curData.transform.localPosition = Vector3.zero;
        curData.transform.localScale = Vector3.one;

        AskGiroDataScript curScript = curData.GetComponent<AskGiroDataScript>();
        curScript.Init((int)m_type, request, ResetGrid);

        m_playerGrid.repositionNow = true;
        m_gridCount++;
    }

    /// <summary>
    /// Destroys every row under the grid and clears the grid's child list. Unity's Destroy takes
    /// effect at the end of the frame.
    /// </summary>
    public void ClearGridPlayer()
    {
        int maxcount = m_playerGrid.GetChildList().Count;
        for (int i = 0; i < maxcount; i++)
        {
            Destroy(m_playerGrid.GetChild(i).gameObject);
        }
        m_playerGrid.GetChildList().Clear();
    }

    /// <summary>
    /// Coroutine that builds the list for one tab. txtRef keeps only friends whose lowercased
    /// PlayerName contains it; InitTab passes none, so every friend is considered. It yields one
    /// frame per friend. On the send tab it then hands off to CheckRequests with UpdateAskList as
    /// the callback; on other tabs it finishes the layout, labels and popup itself.
    /// </summary>
    IEnumerator UpdateList(Type type, int index, string txtRef = "")
    {
        bool listedFriends = false;
        ClearGridPlayer();

        float delay = 0;
        // On the first list of a run, this waits until friends appear or 2.5 seconds pass.
        // Example: with no friends at 60 frames per second, the loop ends after about 150 frames.
        while (m_firstLogin)
        {
            delay += Time.deltaTime;
            if (delay >= 2.5f || GameConstants.friendList.Count > 0)
            {
                m_firstLogin = false;
            }
            yield return null;
        }

        // A further half-second pause before the friend list is read.
        yield return new WaitForSeconds(0.5f);

        // The length is taken once, so friends added while the coroutine yields are not listed in
        // this pass.
        int friendListLen = GameConstants.friendList.Count;
        int i = 0;
        while (i < friendListLen)
        {

            string auxText = GameConstants.friendList[i].PlayerName.ToLower();

            if (auxText.Contains(txtRef.ToLower()) || txtRef.Equals(string.Empty))
            {
                // Index 0 builds send rows; any other index builds ask rows.
                switch (index)
                {
                    case 0:
                        InstantiateSendPlayerData(type, GameConstants.friendList[i]);
                        break;
                    default:
                        InstantiateAskPlayerData(type, GameConstants.friendList[i]);
                        break;
                }
                if (m_gridCount > 0)
                {
                    listedFriends = true;
                }
            }
            yield return null;

            i++;

        }

        // On the send tab, the current type's incoming AskFor requests are loaded; the table,
        // labels and popup are finished in UpdateAskList when that call returns.
        switch(index)
        {
            case 0:
                switch (type)
                {
                    case Type.Giro:
                        FacebookManager.instance.CheckRequests(GameConstants.OBJECTID_GIRO, Facebook.OGActionType.AskFor, UpdateAskList);
                        break;
                    case Type.Life:
                        FacebookManager.instance.CheckRequests(GameConstants.OBJECTID_LIFE, Facebook.OGActionType.AskFor, UpdateAskList);
                        break;
                }
                break;
            default:
                m_listTable.repositionNow = true;
                m_listTable.Reposition();
                // Passes 1 rather than index, because this branch covers every index other than 0.
                UpdateLabelByConstant(type, 1);
                GUIPopupManager.GetInstance().Hide();

                PlayerPrefs.Save();
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Callback for CheckRequests. It adds one row per distinct senderID, so several requests from
    /// one friend show as a single row built from the first of them. It then lays out the table,
    /// sets the send-tab labels using m_type, hides the waiting popup and saves PlayerPrefs.
    /// </summary>
    void UpdateAskList(List<FacebookRequest> request)
    {
        int requestCount = request.Count;
        List<string> userRequestIds = new List<string>();
        for (int i = 0; i < requestCount; i++)
        {
            if(!userRequestIds.Contains(request[i].senderID))
            {
                InstantiateAskData(request[i]);
                userRequestIds.Add(request[i].senderID);
            }
        }
        m_listTable.repositionNow = true;
        m_listTable.Reposition();
        UpdateLabelByConstant(m_type, 0);
        GUIPopupManager.GetInstance().Hide();

        PlayerPrefs.Save();
    }

    #region Click Functions
    /// <summary>
    /// Toggle handler for a friend row. It reads the toggle through UIToggle.current, so it must
    /// run from a UIToggle change event. A tick adds the friend's FacebookId once, up to
    /// GameConstants.maxPlayerSendGiro. A tick past that limit is undone by setting the toggle back
    /// to false. An untick removes the ID.
    /// </summary>
    public void AddToList(FriendDataScript friend)
    {
        if (m_GiroRecipients == null)
        { return; }

        if (UIToggle.current.value)
        {
            if (m_GiroRecipients.Count < GameConstants.maxPlayerSendGiro)
            {
                if (!m_GiroRecipients.Contains(friend.m_currentFriend[0].FacebookId))
                {

                    m_GiroRecipients.Add(friend.m_currentFriend[0].FacebookId);
                }
            }
            else
            {
                UIToggle.current.value = false;
            }
        }
        else
        {
            if (m_GiroRecipients != null && m_GiroRecipients.Contains(friend.m_currentFriend[0].FacebookId))
            {
                m_GiroRecipients.Remove(friend.m_currentFriend[0].FacebookId);
            }
        }
    }

    #region Facebook Request
    /// <summary>
    /// Sends one Facebook app request to all ticked friends as a comma-joined ID string. The tab
    /// chooses Send or AskFor and the title and message keys; the type chooses the object ID, tag
    /// and success callback. With no recipients, a message popup is shown instead. A waiting popup
    /// is shown before the call; CancelCallback hides it.
    /// </summary>
    public void SendGiros()
    {

        if (m_GiroRecipients.Count <= 0)
        {

            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("SENDGIRO_NORECIPIENT_MESSAGE"), Localization.Get("SENDGIRO_NORECIPIENT_TITLE"));

        }
        else
        {

            GUIPopupManager.GetInstance().ShowWaiting(0, string.Empty);

            if (m_currentIndex == 0)
            {
                switch (m_type)
                {
                    case Type.Giro:
                        FacebookManager.instance.ObjectAppRequest(ConvertListToString(m_GiroRecipients), string.Format(Localization.Get("SENDITEM_REQUEST_TITLE"), Localization.Get("RAFFLE")),
                                                                    string.Format(Localization.Get("SENDITEM_REQUEST_MESSAGE"), "Sorteios"), GameConstants.OBJECTID_GIRO, Facebook.OGActionType.Send, "SENDGIRO", GiroSentCallback, CancelCallback);
                        break;
                    case Type.Life:
                        FacebookManager.instance.ObjectAppRequest(ConvertListToString(m_GiroRecipients), string.Format(Localization.Get("SENDITEM_REQUEST_TITLE"), Localization.Get("LIFE")),
                                                                    string.Format(Localization.Get("SENDITEM_REQUEST_MESSAGE"), "Vidas"), GameConstants.OBJECTID_LIFE, Facebook.OGActionType.Send, "SENDLIFE", LifeSentCallback, CancelCallback);
                        break;
                }
            }
            else
            {
                switch (m_type)
                {
                    case Type.Giro:
                        FacebookManager.instance.ObjectAppRequest(ConvertListToString(m_GiroRecipients), string.Format(Localization.Get("ASKITEM_REQUEST_TITLE"), Localization.Get("RAFFLE")),
                                                                    string.Format(Localization.Get("ASKITEM_REQUEST_MESSAGE"), "Sorteios"), GameConstants.OBJECTID_GIRO, Facebook.OGActionType.AskFor, "ASKGIRO", GiroSentCallback, CancelCallback);
                        break;
                    case Type.Life:
                        FacebookManager.instance.ObjectAppRequest(ConvertListToString(m_GiroRecipients), string.Format(Localization.Get("ASKITEM_REQUEST_TITLE"), Localization.Get("LIFE")),
                                                                    string.Format(Localization.Get("ASKITEM_REQUEST_MESSAGE"), "Vidas"), GameConstants.OBJECTID_LIFE, Facebook.OGActionType.AskFor, "ASKLIFE", LifeSentCallback, CancelCallback);
                        break;
                }
            }
            // The sound plays once the request has been started, not when it succeeds.
            m_sound.Play();
        }
    }

    /// <summary>
    /// Success handler for giro requests. It shows a message with Reset as its callback, then sets
    /// the sent or asked flag to 1 for each recipient, so the list rebuilt by Reset leaves them
    /// out. The tab is read from m_currentIndex at callback time.
    /// </summary>
    void GiroSentCallback()
    {

        if (m_currentIndex == 0)
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, string.Format(Localization.Get("SENDITEM_SEND_SUCCESS"), Localization.Get("RAFFLE")), string.Format(Localization.Get("SENDITEM_SEND_TITLE"), Localization.Get("RAFFLE")), Reset);
        }
        else
        {

            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("ASKITEM_ASK_MESSAGE"), string.Format(Localization.Get("ASKITEM_ASK_TITLE"), Localization.Get("RAFFLE")), Reset);
        }

        //Store who sent giros to who;
        int playerMax = m_GiroRecipients.Count;
        for (int i = 0; i < playerMax; i++)
        {
            if (m_currentIndex == 0)
                PlayerPrefs.SetInt(GameConstants.PP_FRIEND_GIROSENT_KEY + m_GiroRecipients[i], 1);
            else
                PlayerPrefs.SetInt(GameConstants.PP_FRIEND_GIROASK_KEY + m_GiroRecipients[i], 1);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same as GiroSentCallback, but with the life keys and words.
    /// </summary>
    void LifeSentCallback()
    {

        if (m_currentIndex == 0)
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, string.Format(Localization.Get("SENDITEM_SEND_SUCCESS"), Localization.Get("LIFE")), string.Format(Localization.Get("SENDITEM_SEND_TITLE"), Localization.Get("LIFE")), Reset);
        }
        else
        {

            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("ASKITEM_ASK_MESSAGE"), string.Format(Localization.Get("ASKITEM_ASK_TITLE"), Localization.Get("LIFE")), Reset);
        }

        //Store who sent giros to who;
        int playerMax = m_GiroRecipients.Count;
        for (int i = 0; i < playerMax; i++)
        {
            if (m_currentIndex == 0)
                PlayerPrefs.SetInt(GameConstants.PP_FRIEND_LIFESENT_KEY + m_GiroRecipients[i], 1);
            else
                PlayerPrefs.SetInt(GameConstants.PP_FRIEND_LIFEASK_KEY + m_GiroRecipients[i], 1);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only hides the waiting popup; ticked recipients and flags are left as they were.
    /// </summary>
    void CancelCallback()
    {
        GUIPopupManager.GetInstance().Hide();
    }
    #endregion

    /// <summary>
    /// Rebuilds the current type and tab from scratch, which rereads the flags and empties the
    /// recipient list.
    /// </summary>
    void Reset()
    {
        InitTab(m_type, m_currentIndex);
    }

    /// <summary>
    /// Passed to each request row by InstantiateAskData. It only flags the grid for repositioning
    /// and leaves m_gridCount unchanged.
    /// </summary>
    void ResetGrid()
    {
        m_playerGrid.repositionNow = true;
    }

    /// <summary>
    /// Switches between the two types and rebuilds the current tab, which also drops ticked
    /// recipients.
    /// </summary>
    public void ChageType()
    {
        if (m_type == Type.Life)
        {
            m_type = Type.Giro;
        }
        else
        {
            m_type = Type.Life;
        }
        InitTab(m_type, m_currentIndex);
    }

    /// <summary>
    /// The tab handlers rebuild and play the sound only when switching to the other tab.
    /// </summary>
    public void Tab0()
    {
        if (m_currentIndex != 0)
        {
            InitTab(m_type, 0);
            m_sound.Play();
        }
    }

    public void Tab1()
    {
        if (m_currentIndex != 1)
        {
            InitTab(m_type, 1);
            m_sound.Play();
        }
    }

    #endregion

    #region Functions
    /// <summary>
    /// Joins the IDs with commas and no spaces. For example, ["a","b","c"] gives "a,b,c", and an
    /// empty list gives an empty string.
    /// </summary>
    string ConvertListToString(List<string> list)
    {
        int maxcount = list.Count;
        string returntxt = string.Empty;
        for (int i = 0; i < maxcount; i++)
        {
            if (i > 0)
                returntxt += ",";

            returntxt += list[i];
        }

        return returntxt;

    }
    #endregion

    /// <summary>
    /// Saves the active handler so FinishFade can put it back, then points the back button at
    /// CloseGiro. If the current handler is null, any handler saved earlier is kept.
    /// </summary>
    public void SetBackButton()
    {
        if (BackButtonHandler.instance.FunctionToCall != null)
            lastBackFunction = BackButtonHandler.instance.FunctionToCall;

        BackButtonHandler.instance.SetButtonFunction(CloseGiro);
    }

    /// <summary>
    /// Ignored while a fade is running. Otherwise it resets the back button, refreshes the Perfil
    /// GUI if one exists and starts the fade-out; the rest of the teardown happens in FinishFade.
    /// </summary>
    public void CloseGiro()
    {
        if (IsFadeIn || IsFadeOut)
            return;

        BackButtonHandler.instance.ResetButtonFunction();

        if (CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil) != null)
            ((PerfilScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ReinitGUI();

        CurGUIManager.CloseGUI((int)GUIManager.GUIType.SendGiro, true);
    }

    /// <summary>
    /// Runs when a fade ends. After a fade-in it marks the window as shown. After a fade-out it
    /// gives the back button to the Perfil GUI if present, otherwise to the saved handler, then
    /// destroys this GUI and saves PlayerPrefs.
    /// </summary>
    public override void FinishFade()
    {
        if (IsFadeIn)
        {
            IsShow = true;
            IsFadeIn = false;
        }

        if (IsFadeOut)
        {
            IsShow = false;
            IsFadeOut = false;

            if (CurGUIManager.GetGUI((int)GUIManager.GUIType.Perfil))
                CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference.GetComponent<PerfilScript>().SetBackButton();
            else if (lastBackFunction != null)
                BackButtonHandler.instance.SetButtonFunction(lastBackFunction);

            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.SendGiro);
            PlayerPrefs.Save();
        }
    }


}
