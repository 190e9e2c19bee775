using UnityEngine;

public class CategoryManager : MonoBehaviour 
{
    public enum CategoryType
    {
        Ciencia         = 0,
        Geografia       = 1,
        Esporte         = 2,
        Entreterimento  = 3,
        Arte            = 4,
        Historia        = 5
    }

    public Color[] m_categoryColor;

    /// <summary>
    /// The two arrays have the # of categories correspoding to each index, but adjusted to the Key / Value format.
    /// Sprite name on the big atlas for the category of the array's index
    /// </summary>
    private string[] m_categoryArm = null;
    private string[] m_categoryHead = null;


    public Color GetColor(CategoryType curType)
    {
        return GetColorByIndex((int)curType);
    }

    public string GetName(CategoryType curType)
    {
        return GetNameByIndex((int)curType);
    }

    public Color GetColorByIndex( int index )
    {
        return m_categoryColor[index];
    }

    public string GetNameByIndex( int index )
    {
        return Localization.Get("CATEGORY_"+index);
    }

    public string GetArmSprite(CategoryType curType)
    {
        return GetArmSpriteByIndex((int)curType);
    }

    public string GetArmSpriteByIndex(int index)
    {
        if (m_categoryArm == null)
        {
            m_categoryArm = new string[6];
            m_categoryArm[0] = "object15";
            m_categoryArm[1] = "object19";
            m_categoryArm[2] = "object18";
            m_categoryArm[3] = "object16";
            m_categoryArm[4] = "object17";
            m_categoryArm[5] = "object20";
        }
        return m_categoryArm[index];
    }

    public string GetHeadSprite(CategoryType curType)
    {
        return GetHeadSpriteByIndex((int)curType);
    }

    public string GetHeadSpriteByIndex(int index)
    {
        if (m_categoryHead == null)
        {
            m_categoryHead = new string[6];
            m_categoryHead[0] = "object26";
            m_categoryHead[1] = "object22";
            m_categoryHead[2] = "object23";
            m_categoryHead[3] = "object25";
            m_categoryHead[4] = "object24";
            m_categoryHead[5] = "object21";
        }
        return m_categoryHead[index];
    }

}
