/*
 * Sets a session header's localization key and sprite tint from a session type.
 */
using UnityEngine;

public class SessionScript : MonoBehaviour
{
    public UILabel m_sessionTitle;
    public UISprite m_sessionSprite;
    public Color[] m_sessionColors;
    public enum Session_Type
    {
        SUA_VEZ,
        AGUARDANDO,
        VEZ_DELES,
        FINALIZADOS,
        SIMULADOS_PAUSADOS,
        NONE
    }

    [SerializeField]
    UILocalize localize;

    public void InitSessionData(Session_Type curType)
    {

        // The enum's int value picks both values; for example AGUARDANDO is 1, giving
        // SESSION_TITLE_1 and m_sessionColors[1].
        int _curType = (int)curType;
        localize.key = "SESSION_TITLE_" + _curType;

        m_sessionSprite.color = m_sessionColors[_curType];

    }
}
