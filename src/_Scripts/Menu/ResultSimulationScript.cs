/*
 * Shows the pass or fail result of a simulation run and sends the player onward. UpdateGUI uses
 * m_numberOfCorrect and m_mode to set texts, sprites and colors, and it records a pass on the
 * user. GoToMainMenu and PlayAgain store the chosen action in m_curAction before closing.
 * StartFadeOut reads that action to open the main menu or show the InGame GUI, and FinishFade
 * destroys this screen.
 */
using UnityEngine;

public class ResultSimulationScript : GUIScript
{
    #region Variables

    public UILabel m_mainTitle;
    public UILabel m_subtitle;
    public UISprite m_icon;
    public UISprite m_circle;
    public Color[] m_colorList;
    public Vector2[] m_iconSize;

    #region Public Variables

    public int m_numberOfCorrect;
    /// <summary>
    /// Decides which SimulationSuccess flag a pass sets: true sets index 0 and false sets index 1.
    /// On replay it is passed on as the simulation manager's m_realMode.
    /// </summary>
    public bool m_mode = false;

    public UIButton m_shareButton;
    public UILabel m_failLabel;
    #endregion

    /// <summary>
    /// Set by the button handlers before CloseGUI. While it is None, StartFadeOut only runs the
    /// base fade.
    /// </summary>
    private ActionResultSimulation m_curAction = ActionResultSimulation.None;

    #endregion

    #region Public Function

    void Update()
    {
        UpdateGUIScript();
    }

    public void UpdateGUI()
    {
        // A pass needs more than 40 correct answers, so 41 passes and 40 fails.
        if (m_numberOfCorrect > 40)
        {
            m_shareButton.gameObject.SetActive(true);

            m_failLabel.gameObject.SetActive(false);
            m_mainTitle.text = "APROVADO!";
            m_mainTitle.color = m_colorList[0];
            m_icon.spriteName = "object19";
            m_circle.spriteName = "object39";
            m_circle.color = Color.white;
            m_icon.width = Mathf.FloorToInt(m_iconSize[0].x);
            m_icon.height = Mathf.FloorToInt(m_iconSize[0].y);
            // The flag array is changed and then assigned back to SimulationSuccess before the
            // user is saved.
            bool[] oldSimulation = GameConstants.mainUser.SimulationSuccess;
            if (m_mode)
                oldSimulation[0] = true;
            else
                oldSimulation[1] = true;

            GameConstants.mainUser.SimulationSuccess = oldSimulation;
            StartCoroutine(GameConstants.mainUser.Save());
        }
        else
        {
            m_shareButton.gameObject.SetActive(false);

            m_failLabel.gameObject.SetActive(true);
            m_mainTitle.text   = "REPROVADO!";
            m_icon.spriteName  = "object21";
            m_circle.spriteName = "object15";
            m_circle.color     = m_colorList[1];
            m_mainTitle.color  = m_colorList[1];
            m_icon.width       = Mathf.FloorToInt(m_iconSize[1].x);
            m_icon.height      = Mathf.FloorToInt(m_iconSize[1].y);
        }

        m_subtitle.text = "VOCÊ ACERTOU " + m_numberOfCorrect.ToString() + " QUESTÕES";
    }

    public void GoToMainMenu()
    {
        m_curAction = ActionResultSimulation.Go_To_Main_Menu;
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Result_Simulation, true);
    }

    public void PlayAgain()
    {
        m_curAction = ActionResultSimulation.Go_To_InGame;

        // The new simulation is set up with the same mode before this screen closes. StartFadeOut
        // then shows the InGame GUI.
        CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.InGame, false);
        GameObject l_object = CurGUIManager.GetGUI((int)GUIManager.GUIType.InGame).gameObject;
        SimulationManager l_simulationManager = l_object.GetComponent<SimulationManager>();
        l_simulationManager.m_realMode = m_mode;
        l_simulationManager.Init();
        l_simulationManager.InitMatch();

        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Result_Simulation, true);
    }

    #endregion

    public override void StartFadeOut()
    {
        switch (m_curAction)
        {
            case ActionResultSimulation.Go_To_Main_Menu:
                CurGUIManager.InstantiateNewGUI((int)GUIManager.GUIType.MainMenu, true);
                break;
            case ActionResultSimulation.Go_To_InGame:
                CurGUIManager.ShowGUI((int)GUIManager.GUIType.InGame, true);
                break;
        }
        base.StartFadeOut();
    }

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
            CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Result_Simulation);
        }
    }

    #region Classes

    public enum ActionResultSimulation
    { 
        Go_To_Main_Menu,
        Go_To_InGame,
        None
    }

    #endregion
}
