/*
 * One roulette category slot. Init takes its color and name from the CategoryManager on the parent
 * of m_panelRoot, and UpdateColor fades it toward white.
 */
using UnityEngine;

public class RouletteCategory : MonoBehaviour
{
    #region Variables
    public Transform m_panelRoot;
    private CategoryManager m_manager;

    public CategoryManager.CategoryType m_category;
    public UISprite m_bgSprite;
    public UILabel m_text;
    public string m_order;

    public bool m_isChoose;
    #endregion

    #region Public Functions
    public void Init()
    {
        m_manager = m_panelRoot.parent.GetComponent<CategoryManager>();

        m_bgSprite.color = m_manager.GetColor(m_category);
        m_text.text = m_order + m_manager.GetName(m_category);
        m_isChoose = false;
    }

    public void UpdateColor()
    {
        Color origColor = m_bgSprite.color;
        // Each call moves the color 75% of the way to white, so repeated calls compound: red
        // becomes (1, 0.75, 0.75) and then (1, 0.9375, 0.9375).
        m_bgSprite.color = Color.Lerp(origColor, Color.white, 0.75f);
    }
    #endregion
}
