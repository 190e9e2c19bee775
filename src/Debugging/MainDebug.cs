/*
 * Shows a debug window with the current match's players, status, type, winner and dates when F1 is
 * pressed. Update flips a flag on each F1 press, and OnGUI draws the window only while the flag is
 * set. DebugGUI is the window's draw callback. It places labels in a column, moving each one 25
 * pixels lower.
 */
using UnityEngine;
using System;

public class MainDebug : MonoBehaviour
{
    /// <summary>
    /// False until F1 is first pressed, so the window starts hidden.
    /// </summary>
    private bool m_enabledGUI;

    #region General Methods
    // Use this for initialization
    void Start()
    {
        m_enabledGUI = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            m_enabledGUI = !m_enabledGUI;
        }
    }

    private void OnGUI()
    {
        if (m_enabledGUI)
        {
            // Window id 0 is a 300 by 300 box at the top left, and its content is drawn by
            // DebugGUI.
            GUI.Window(0, new Rect(0, 0, 300, 300), DebugGUI, "Game Constant Debug");
        }
    }

    private void DebugGUI(int index)
    {
        GUI.Label(new Rect(5, 15, 290, 25), "Current Match");

        if (GameConstants.currentMatch != null)
        {
            // With two players the four player rows take y from 40 to 115, so Status sits at 140.
            // The last row then ends at 290 if a winner or no-winner row appears. A third player
            // would push it past the 300-pixel height.
            float yValue = 40;
            float labelHeight = 25;

            for (int i = 0; i < GameConstants.currentMatch.MatchPlayers.Length; i++)
            {
                GUI.Label(new Rect(5, yValue, 290, labelHeight), "Name Player " + i + ": " + GameConstants.currentMatch.MatchPlayers[i].PlayerName);
                yValue += labelHeight;
                GUI.Label(new Rect(5, yValue, 290, labelHeight), "ID Player " + i + ": " + GameConstants.currentMatch.MatchPlayers[i].PlayerId);
                yValue += labelHeight;
            }

            GUI.Label(new Rect(5, yValue, 290, labelHeight), "Status: " + GameConstants.currentMatch.Status.ToString());
            yValue += labelHeight;
            GUI.Label(new Rect(5, yValue, 290, labelHeight), "Type: " + GameConstants.currentMatch.Type.ToString());
            yValue += labelHeight;
            // Only Finished shows a winner ID and only Expired shows No Winner, so any other
            // status adds neither row.
            if (GameConstants.currentMatch.Status == Match.StatusType.Finished)
            {
                GUI.Label(new Rect(5, yValue, 290, labelHeight), "Winner ID: " + GameConstants.currentMatch.WinnerId);
                yValue += labelHeight;
            }
            if (GameConstants.currentMatch.Status == Match.StatusType.Expired)
            {
                GUI.Label(new Rect(5, yValue, 290, labelHeight), "No Winner");
                yValue += labelHeight;
            }
            GUI.Label(new Rect(5, yValue, 290, labelHeight), "Init Date: " + GameConstants.currentMatch.InitDate.ToString());
            yValue += labelHeight;
            GUI.Label(new Rect(5, yValue, 290, labelHeight), "Expire Date: " + GameConstants.currentMatch.ExpireDate.ToString());
            yValue += labelHeight;
            GUI.Label(new Rect(5, yValue, 290, labelHeight), "Round Expire Date" + GameConstants.currentMatch.RoundExpireDate.ToString());
            yValue += labelHeight;
        }
    }

    #endregion
}
