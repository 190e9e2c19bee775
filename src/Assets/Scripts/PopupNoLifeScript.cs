/*
 * Shows a countdown while the player has no lives and closes itself when a life comes back. On
 * each frame outside the fade-out it does one of two things. If another screen already restored a
 * life, it closes at once. Once lifeRefreshMinutes have passed since lifeTimer, it grants one
 * life, moves the timer forward one period and saves the user, closing on success. m_savingProcess
 * stops these branches from firing again while a close or save is pending.
 */
using UnityEngine;
using System;

public class PopupNoLifeScript : GUIScript {

    private bool m_savingProcess;
	
	// Use this for initialization
	void Start () {
        m_labelUpdatableByConstants[0].text = Localization.Get("MAINMENU_NO_LIFE_QUESTION_TITLE");
        m_labelUpdatableByConstants[2].text = Localization.Get("MAINMENU_BUY_LIFE");
	}

	// Update is called once per frame
	void Update () {

        // Pressing A moves lifeTimer 50 minutes into the past, saves and starts a user save with
        // the waiting popup.
        if ( Input.GetKeyDown(KeyCode.A) ){
            TimeSpan curDtTime = new TimeSpan(0, 50, 0);
			
            GameConstants.lifeTimer = DateTime.UtcNow.Subtract(curDtTime);
            GameConstants.SaveLife(0);

            GUIPopupManager.GetInstance().ShowWaiting(0, string.Empty);
            StartCoroutine(GameConstants.mainUser.Save(AfterSavingUser));
        }

        UpdateGUIScript();
        
        if(!IsFadeOut){

            // Elapsed time is measured against the server clock rather than the device clock.
            TimeSpan curTime =  ServerDateTime.instance.UtcNow - GameConstants.lifeTimer;
            // the main menu gave the life back meanwhile
            if(GameConstants.life > 0 && !m_savingProcess){
                m_savingProcess = true;
                CloseGUI();
            }

            if(curTime.TotalMinutes >= GameConstants.lifeRefreshMinutes && !m_savingProcess){

				m_savingProcess = true;

                // The timer moves forward by one period instead of being reset to now, so time
                // beyond the period counts toward the next life.
                GameConstants.lifeTimer = GameConstants.lifeTimer.AddMinutes(GameConstants.lifeRefreshMinutes);
               
                GameConstants.life += 1;

                GameConstants.SaveLife(0);

                GUIPopupManager.GetInstance().ShowWaiting(0, string.Empty);
                StartCoroutine(GameConstants.mainUser.Save(AfterSavingUser));
            }

            // Example: with lifeRefreshMinutes at 30 and 12 min 20 s elapsed, minutesLeft is 29 -
            // 12 = 17 and the seconds are 59 - 20 = 39, so "17:39" is shown.
            int minutesLeft = (GameConstants.lifeRefreshMinutes - 1)  - (int)curTime.TotalMinutes;
            
            string strTime = string.Format("{0:00}", minutesLeft) + ":" + string.Format("{0:00}", 59 - curTime.Seconds);
            m_labelUpdatableByConstants[1].text = Localization.Get("MAINMENU_NO_LIFE_INFO_1") + strTime + "\n" +  Localization.Get("MAINMENU_NO_LIFE_INFO_2");
        }
	}
    
    private void AfterSavingUser ( User.Result result ){
        // On failure the flag is cleared, so the checks in Update run again on the next frame.
        if(result.sucess){
            GUIPopupManager.GetInstance().Hide();
            CloseGUI();
        }else{
            Debug.Log("Saving User Error: " + result.errorMessage);
            GUIPopupManager.GetInstance().ShowError();
            m_savingProcess = false;
        }
    }

	// <ADD FADE>
	public override void FinishFade() {
		if ( IsFadeIn ){
			IsShow = true;
			IsFadeIn = false;
		}
		
		if( IsFadeOut ){		
			IsShow = false;
			IsFadeOut = false;
		    CurGUIManager.DestroyGUI((int)GUIManager.GUIType.Popup_NoLife);
		}
		
	}

	public void CloseGUI () {
		CurGUIManager.CloseGUI((int)GUIManager.GUIType.Popup_NoLife, true);
	}

    public void BuyLife() {
        // The maximum life count goes in the third InGameProduct argument. The popup closes
        // without waiting for the purchase result.
        IAPManager.instance.BuyConsumableProduct( IAPManager.product(10), new IAPManager.InGameProduct(0,0,GameConstants.maxLife) );
        CurGUIManager.CloseGUI((int)GUIManager.GUIType.Popup_NoLife, true);
    }
	    
}
