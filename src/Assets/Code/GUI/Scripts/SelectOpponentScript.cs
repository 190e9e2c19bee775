/*
 * Drives the opponent-choice menu. Back returns to game-type selection. The Facebook path opens
 * the friend picker if the account is linked, and shows a login popup if not. The random path
 * shows a wait popup, starts a coroutine that fetches a random MatchPlayer, and arms a server
 * timeout. The result replaces GameConstants.opponentList and leads to a screen chosen by
 * GameConstants.matchMode. waitCorountineGetOpponent blocks new random requests while one is
 * pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Parse;

public class SelectOpponentScript : GUIScript
{
    #region Private members
    private int count = 0;
    private bool waitCorountineGetOpponent;
    #endregion

    // Use this for initialization
    void Start()
    {
        BackButtonHandler.instance.SetButtonFunction(BackGameType);

        waitCorountineGetOpponent = false;
        this.UpdateLabelByConstant();
    }

    #region Buttons Function
    public void BackGameType()
    {
        if (IsFadeOut || IsFadeIn)
            return;

        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Game_type, true, GUIManager.GUIType.None);
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Opponents, true);
    }

    public void FacebookOpponent()
    {
        // The link check runs before the fade guard, so the login popup can appear even during a
        // fade.
        if (ParseFacebookUtils.IsLinked(GameConstants.mainUser.parseUser))
        {
            if (IsFadeOut || IsFadeIn)
                return;
            BackButtonHandler.instance.ResetButtonFunction();
            // A fresh list means the friend screen starts with no opponent chosen.
            GameConstants.opponentList = new List<MatchPlayer>(); //Request user to pick an opponent.
            CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Select_Friends, true, GUIManager.GUIType.None);

            CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Opponents, true);
        }
        else
        {
            GUIPopupManager.GetInstance().ShowFacebookLoginPopup(Localization.Get("POPUP_FACEBOOK_LOGIN_MESSAGE"), CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Select_Opponents).FacebookLogin, null);
        }
    }

    public void RandomOpponent()
    {
        // Blocks a second random request while the first one is still waiting for its callback.
        if (IsFadeOut || IsFadeIn || waitCorountineGetOpponent)
            return;

        BackButtonHandler.instance.ResetButtonFunction();

        waitCorountineGetOpponent = true;
        GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Aguarde, string.Empty, string.Empty);

        // Passes the current username, and GetMatchPlayerCompleted receives the result.
        StartCoroutine(GameConstants.mainUser.GetRandomMatchPlayer(GetMatchPlayerCompleted, GameConstants.mainUser.Username));

        // The flag is cleared before the retry; without that, RandomOpponent would return at its
        // own guard.
        EnableTimeOutServer(() => { waitCorountineGetOpponent = false; RandomOpponent(); }); // the retry asks again
    }
    #endregion

    #region Function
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

            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Select_Opponents);
        }
    }
    #endregion

    #region Behaviours
    void Update()
    {
        this.UpdateGUIScript();

        // Timeout checks run only while timeout tracking is on, from RandomOpponent until the
        // result arrives.
        if (m_isTimeOutServer)
        {
            VerifyTimeOut(Time.deltaTime);
        }
    }
    #endregion
    #region Delegates

    /// <summary>
    /// Stops the timeout, makes the fetched player the only opponent, and hides the wait popup.
    /// Challenge_Game opens Challenge_Random, Fast_Game goes to the roulette, and any other mode
    /// leaves this screen open.
    /// </summary>
    public void GetMatchPlayerCompleted(MatchPlayer player)
    {
        DisableTimeOutServer();
        GameConstants.opponentList.Clear();
        
        GameConstants.opponentList.Add(player);

        GUIPopupManager.GetInstance().Hide();
            if (GameConstants.matchMode == GameTypeScript.ActionGameType.Challenge_Game)
            {
                CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.Challenge_Random, true, GUIManager.GUIType.None);
                CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Opponents, true);
            }
            if (GameConstants.matchMode == GameTypeScript.ActionGameType.Fast_Game)
            {
                FastGameWithRandomPlayer();
            }
    }

    private void FastGameWithRandomPlayer()
    {
        CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Select_Opponents).ShowRouletteGUI(false, false, false, null);
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Select_Opponents, true);
    }

    protected override void VerifyTimeOut(float curDelta)
    {
        m_timeOutServerTime += curDelta;
        // After the cooldown, the popup's cancel action sends the player back to game-type
        // selection.
        if (m_timeOutServerTime > m_timeOutCoolDown)
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel, Localization.Get("POPUP_TIME_OUT_SERVER_MESSAGE"), Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), TimeOutException, BackGameType);
        }
    }

    public override void UpdateLabelByConstant()
    {
    }
    #endregion
}
