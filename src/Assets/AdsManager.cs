using UnityEngine;
using Heyzap;

public class AdsManager : MonoBehaviour
{		
	public static void DisplayAd()
	{
        //Nao mostra AD de qualquer tipo
        if (GameConstants.ADS_VERSION == ADS.NONE)
        {
            return;
        }

        //Heyzap AD
        int playTime = PlayerPrefs.GetInt("PP_PlayTime", -1);
		
		if(playTime >= 0)
		{	
            if (HZInterstitialAd.isAvailable())
            {
                HZInterstitialAd.show();
            }			
		}		
		PlayerPrefs.SetInt("PP_PlayTime", playTime + 1);
    }
	
	public static void DisplayRewardVideo()
	{
        if (HZIncentivizedAd.isAvailable())
        {
            HZIncentivizedAd.show();
        }
        else
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("REWARD_VIDEO_NOVIDEO"), Localization.Get("REWARD_VIDEO_TITLE"));
            HZIncentivizedAd.fetch();
        }
	}

}
