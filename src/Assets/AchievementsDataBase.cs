using UnityEngine;
using System;

public class AchievementsDataBase : ScriptableObject 
{
    [SerializeField]
    AchieveDataStructure[] m_data = new AchieveDataStructure[0];

    public AchieveDataStructure[] data
    {
        get
        {
            return m_data;
        }
        set
        {
            m_data = value;
        }
    }    
	
}

[System.Serializable]
public class AchieveDataStructure
{
    public bool targetBool;
    public float targetFloat;
    public AchieveData.TargetType targetType;
    public AchieveData.ParseDataType dataType;
    public AchieveData.VerificationType verType = AchieveData.VerificationType.EQUAL;    
    public string url = "Facebook Achievement URL";
    public string googleKey = "Play Achievement Key";
    public string faceId = "Face Achievmeent Id";
}
