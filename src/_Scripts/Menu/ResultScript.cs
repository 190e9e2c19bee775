/*
 * Drives the multiplayer result screen. Start opens a waiting popup and calls
 * UpdateLabelByConstant. That method ranks the players, builds one result row each, collects loser
 * ids and share text, picks the win or lose look, pays and saves the coin award, and starts the
 * statistics update. The update's callback saves the user and hides the popup. PlayAgain,
 * GoToMainMenu and Share are the screen's actions. m_playAgain, set only by PlayAgain, tells
 * StartFadeOut not to open the main menu, and FinishFade destroys the screen once the fade-out
 * ends.
 */
using System.Collections.Generic;
using Parse;
using UnityEngine;

public class ResultScript : GUIScript
{
    #region Variables
    public UISprite[] m_tempProfilePics;
    public GUIScript[] m_ProfilePics;
    public UILabel[] m_totalTimeLabel;
    public Vector2[] m_iconSize;
    public UISprite m_icon;
    public Color[] m_colorBg;
    public GameObject m_shareObject;
    public UISprite[] m_circle;

    #region Private Variables
    private UIPlaySoundList sound;
    public GameObject m_resultDataPrefab;
    public UIGrid m_resultGrid;
    public UITable m_resultTable;
    /// <summary>
    /// Holds the names of every listed player except the main user, joined for the share message.
    /// It is built in UpdateLabelByConstant and read by Share.
    /// </summary>
    private string allPlayerNames;
    #endregion

    /// <summary>
    /// Set to true only by PlayAgain, so that StartFadeOut skips creating the main menu when the
    /// next game has already been set up.
    /// </summary>
    private bool m_playAgain;
    public UITable m_awardTable;
    public UILabel m_awardValue;
    public Vector3[] m_iconPosition;
    public Vector3[] m_textPosition;
    public UITable m_buttonTable;
    #endregion

    #region PublicFunctions

    void Start()
    {
        // The waiting popup stays up until UpdateUserStaticsComplete hides it after the statistics
        // request finishes.
        GUIPopupManager.GetInstance().ShowWaiting(0, string.Empty);
        sound = GetComponent<UIPlaySoundList>();
        // Must run after sound is fetched, because it plays the win or lose sound.
        UpdateLabelByConstant();
        BackButtonHandler.instance.SetButtonFunction(GoToMainMenu);
        m_playAgain = false;
    }

    /// <summary>
    /// Does all the result work, not only labels. Label 1 carries the win or lose message, and
    /// labels 0, 2 and 3 carry fixed texts.
    /// </summary>
    public override void UpdateLabelByConstant()
    {
        m_labelUpdatableByConstants[0].text = Localization.Get("RESULT_TITLE");
        m_labelUpdatableByConstants[2].text = Localization.Get("RESULT_SHARE");
        m_labelUpdatableByConstants[3].text = Localization.Get("RESULT_PLAY_AGAIN");

        List<MatchPlayer> temp = new List<MatchPlayer>(GameConstants.currentMatch.MatchPlayers);
        // Ranks by correct answers, most first, with fewer total seconds breaking ties. For
        // example, A with 5 correct in 90s, B with 5 in 60s and C with 7 in 120s sort to C, B, A.
        temp.Sort(delegate(MatchPlayer x, MatchPlayer y)
        {
            if (x.CorrectQuestions.CompareTo(y.CorrectQuestions) == 0)
            {
                return x.TotalSeconds.CompareTo(y.TotalSeconds);
            }
            return -x.CorrectQuestions.CompareTo(y.CorrectQuestions);
        });

        int length = temp.Count;

        allPlayerNames = string.Empty;

        User u = new User();
        List<string> loserIds = new List<string>();

        for (int i = 0, c = 0; i < length; i++)
        {
            // Every row except the last shows its divider line.
            if (i < length - 1)
            {
                InstantiateResultData(temp[i], true, i.ToString());
            }
            else {
                InstantiateResultData(temp[i], false, i.ToString());
            }

            // Each player whose id differs from WinnerId goes into the loser list sent with the
            // statistics update.
            if (!temp[i].PlayerId.Equals(GameConstants.currentMatch.WinnerId))
            {
                loserIds.Add(temp[i].PlayerId);
            }

            // Separators depend on c, the count of names added so far. With four players including
            // the main user, c=1 appends ", ", c=2 appends " e " and c=3 appends nothing, giving
            // "A, B e C".
            if (temp[i].PlayerName != GameConstants.mainUser.Name) {
                print("name added " + temp[i].PlayerName);
                allPlayerNames += temp[i].PlayerName;
                c++;
                if (c <= length - 3) {
                    allPlayerNames += ", ";
                }
                else if (c <= length - 2) {
                    allPlayerNames += " e ";
                }
            }
        }

        print(allPlayerNames);
        print("winner: " + GameConstants.currentMatch.WinnerId + "losers: " + loserIds.Count);
        for (int i = 0; i < loserIds.Count; i++)
        {
            print(loserIds[i]);
        }

        // The grid is laid out once all rows have been parented under it.
        m_resultGrid.Reposition();

        // A null WinnerId takes the same path as a loss: lose message, lose sound, no share button
        // and the lose award.
        if (GameConstants.currentMatch.WinnerId!=null)
        {
            // The main user wins only when WinnerId equals their Username. Only this branch shows
            // the share button.
            if (GameConstants.currentMatch.WinnerId == GameConstants.mainUser.Username)
            {
                m_labelUpdatableByConstants[1].text = Localization.Get("RESULT_MESSAGE_WIN");
                m_labelUpdatableByConstants[1].transform.localPosition = m_textPosition[0];
                sound.Play(0);
                m_icon.spriteName = "Object31";
                m_icon.width = Mathf.FloorToInt(m_iconSize[0].x);
                m_icon.height = Mathf.FloorToInt(m_iconSize[0].y);
                m_icon.transform.localPosition = m_iconPosition[0];
                m_shareObject.SetActive(true);
                m_circle[0].color = m_colorBg[0];
                m_circle[1].color = m_colorBg[0];

                // Each run of this method adds the award to the profile once, and SaveInventory
                // below persists it.
                Profile.instance.AddCoin(GameConstants.winAward);
                m_awardValue.text = GameConstants.winAward.ToString();
            }
            else
            {
                m_labelUpdatableByConstants[1].text = Localization.Get("RESULT_MESSAGE_LOSE");
                m_labelUpdatableByConstants[1].transform.localPosition = m_textPosition[1];
                sound.Play(1);
                m_icon.spriteName = "object32";
                m_icon.transform.localPosition = m_iconPosition[1];
                m_icon.width = Mathf.FloorToInt(m_iconSize[1].x);
                m_icon.height = Mathf.FloorToInt(m_iconSize[1].y);
                m_shareObject.SetActive(false);
                m_circle[0].color = m_colorBg[1];
                m_circle[1].color = m_colorBg[1];

                Profile.instance.AddCoin(GameConstants.loseAward);
                m_awardValue.text = GameConstants.loseAward.ToString();
            }
        }
        else
        {
            m_labelUpdatableByConstants[1].text = Localization.Get("RESULT_MESSAGE_LOSE");
            m_labelUpdatableByConstants[1].transform.localPosition = m_textPosition[1];
            sound.Play(1);
            m_icon.spriteName = "object32";
            m_icon.transform.localPosition = m_iconPosition[1];
            m_icon.width = Mathf.FloorToInt(m_iconSize[1].x);
            m_icon.height = Mathf.FloorToInt(m_iconSize[1].y);

            m_shareObject.SetActive(false);
            m_circle[0].color = m_colorBg[1];
            m_circle[1].color = m_colorBg[1];

            Profile.instance.AddCoin(GameConstants.loseAward);
            m_awardValue.text = GameConstants.loseAward.ToString();
        }

        // The button and award tables are laid out after the share button's visibility is set, so
        // the layout matches which buttons are active.
        m_buttonTable.Reposition();
        Profile.instance.SaveInventory();
        m_awardTable.repositionNow = true;
        // The coroutine gets the winner id and the loser list. Its callback saves the user on
        // success and hides the waiting popup in either case.
        StartCoroutine(u.UpdateUsersStatistics(UpdateUserStaticsComplete, GameConstants.currentMatch.WinnerId, loserIds));

    }

    void Update()
    {
        UpdateGUIScript();
        // The grid is repositioned every frame, so the row layout stays current after the rows are
        // created.
        m_resultGrid.Reposition();
    }

    public void GoToMainMenu()
    {
        // Ignored while any fade is running, so the close can't start again in the middle of a
        // transition.
        if (IsFadeOut || IsFadeIn)
        {
            return;
        }
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Result, true);
    }

    public void Share() {

        GUIPopupManager.GetInstance().ShowWaiting(0, "");

        // allPlayerNames stays empty until UpdateLabelByConstant has run from Start.
        string message = string.Format(Localization.Get("SHARE_WIN_LINK_DESCRIPTION"), allPlayerNames);
        print(allPlayerNames + " " + message);

        // On success the waiting popup is hidden. On failure it is replaced by the error popup.
        FacebookManager.instance.Share(Localization.Get("SHARE_WIN_TITLE"), "https://apps.facebook.com/example_app", Localization.Get("SHARE_WIN_LINK_CAPTION"), message, "http://quizgame.example/Achievements/defaultPicture.png",
            delegate()
            {
                GUIPopupManager.GetInstance().Hide();
            },
            delegate()
            {
                GUIPopupManager.GetInstance().ShowError();
            });

    }
    #endregion
    #region PrivateFunctios
    private void UpdateUserStaticsComplete(bool result)
    {
        // On success the main user is saved. Either way, the waiting popup opened in Start is
        // hidden.
        if (result)
        {
            print("statistics update sucess");
            StartCoroutine(GameConstants.mainUser.Save());
        }
        else
        {
            print("statistics update error");
        }
        GUIPopupManager.GetInstance().Hide();
    }
    #endregion

    public override void StartFadeOut() {
        // After PlayAgain the next screen is already prepared, so the main menu is created only
        // when m_playAgain is false.
        if (!m_playAgain) {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.MainMenu, true);
        }
        base.StartFadeOut();
    }

    public override void FinishFade()
    {
        // The end of a fade-in marks the screen as shown. The end of a fade-out marks it hidden
        // and destroys the Result GUI.
        if (IsFadeIn)
        {
            IsShow = true;
            IsFadeIn = false;
        }

        if (IsFadeOut)
        {
            IsShow = false;
            IsFadeOut = false;
            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Result);
        }
    }

    public void InstantiateResultData(MatchPlayer curPlayer, bool activeLine, string idx)
    {
        // Each row is parented to the grid at unit scale and named after its rank index, for
        // example Player0 for first place.
        GameObject l_object = Instantiate(m_resultDataPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        l_object.transform.parent = m_resultGrid.transform;
        l_object.transform.localScale = new Vector3(1f, 1f, 1f);
        l_object.name = "Player" + idx;

        // Total seconds become hh:mm:ss, so 3725 becomes 01:02:05. TimeSpan.Hours only counts
        // within a day, from 0 to 23.
        System.TimeSpan time = System.TimeSpan.FromSeconds(curPlayer.TotalSeconds);
        string timeString = string.Format("{0:00}", time.Hours) + ":" + string.Format("{0:00}", time.Minutes) + ":" + string.Format("{0:00}", time.Seconds);
        ResultDataScript l_data = l_object.GetComponent<ResultDataScript>();
        l_data.Init(curPlayer.PlayerName, curPlayer.CorrectQuestions.ToString(), timeString, curPlayer.FacebookId);
        l_data.ActiveFinalLine(activeLine);
    }

    public void PlayAgain()
    {
        // With no lives left, the no-life popup opens and the result screen stays open.
        if (GameConstants.life > 0)
        {
            m_playAgain = true;

            MatchPlayer[] allPlayer = GameConstants.currentMatch.MatchPlayers;
            List<MatchPlayer> tempPlayer = new List<MatchPlayer>();

            // Opponents are rebuilt through MatchPlayer.Create from id, Facebook id and name only.
            // The main user is left out by matching parseUser.Username.
            for (int i = 0; i < allPlayer.Length; i++)
            {
                if (allPlayer[i].PlayerId != GameConstants.mainUser.parseUser.Username)
                {
                    tempPlayer.Add(MatchPlayer.Create(allPlayer[i].PlayerId, allPlayer[i].FacebookId, allPlayer[i].PlayerName));
                }
            }

            switch (GameConstants.currentMatch.Type)
            {
                case Match.MatchType.Quick:
                    {
                        // A quick match clears the finished match and hands the opponents over
                        // through GameConstants.opponentList before the roulette is shown.
                        GameConstants.currentMatch = null;

                        GameConstants.opponentList = tempPlayer;

                        CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Result).ShowRouletteGUI(false);
                    }
                    break;
                case Match.MatchType.Challenge:
                    {
                        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame, false);
                        GameObject l_object = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
                        ChallengeManager l_challengeManger = l_object.GetComponent<ChallengeManager>();
                        MatchManager[] l_matchManagers = l_object.GetComponents<MatchManager>();
                        // Only the ChallengeManager instance is kept among the InGame object's
                        // MatchManager components; every other one is destroyed before the kept
                        // one is enabled and set up.
                        for (int i = 0; i < l_matchManagers.Length; i++)
                        {
                            if (!l_matchManagers[i].Equals(l_challengeManger))
                            {
                                Destroy(l_matchManagers[i]);
                            }
                        }
                        // Opponents are set before Init and InitMatch run, and CreateNewMatch is
                        // called only after the InGame GUI is shown.
                        l_challengeManger.enabled = true;
                        l_challengeManger.SetOpponent(tempPlayer.ToArray());
                        l_challengeManger.Init();
                        l_challengeManger.InitMatch();
                        CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame);
                        l_challengeManger.CreateNewMatch();
                    }
                    break;
                default:
                    break;
            }

            // The close happens for every match type, including the ones the switch ignores.
            // m_playAgain is already true here, so no main menu is created.
            CurGUIManager.CloseGUI((int)GUIManager.GUIType.Result, true);
        }
        else
        {
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Popup_NoLife, true);
        }
    }
}
