/*
 * Lets the player redeem a promotional code through a remote service. SendCode rejects an empty or
 * placeholder input, then arms the base class's server timeout with itself as the retry action and
 * starts VerifyCode. VerifyCode builds a GET request from the code, a token and the username,
 * waits for the reply and deserialises it into PromotionalCodeResult. An accepted code is stored
 * in PlayerPrefs under a per-user key and its expiry date is shown; a rejected one shows a failure
 * message. Closing reinitialises the profile screen, and the fade-out hands the back button back
 * to it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DataPromotionalCode
{
    /// <summary>
    /// Expiry date as text; parsed with DateTime.Parse when the result is positive.
    /// </summary>
    public string Validade { get; set; }
}

public class PromotionalCodeResult
{
    /// <summary>
    /// Data is read only when Resultado is true.
    /// </summary>
    public bool Resultado { get; set; }
    public DataPromotionalCode Data { get; set; }
    public List<string> Erros { get; set; }
}

public class PopupPromotialCodeScript : GUIScript {

    private const string ApiToken = "YOUR_API_TOKEN";

	// Use this for initialization
	void Start () {
        m_labelUpdatableByConstants[0].text = Localization.Get("POPUP_PROMOTIONAL_CODE_TITLE");
        m_labelUpdatableByConstants[0].UpdateAnchors();

        m_labelUpdatableByConstants[1].text = Localization.Get("POPUP_PROMOTIONAL_CODE_MESSAGE");
        m_labelUpdatableByConstants[1].UpdateAnchors();

        m_labelUpdatableByConstants[2].text = Localization.Get("POPUP_SEND");
        m_labelUpdatableByConstants[2].UpdateAnchors();

        // Label 3 is the input field; its placeholder text also serves as the "nothing typed"
        // marker for ClearInput and SendCode.
        m_labelUpdatableByConstants[3].text = Localization.Get("POPUP_INPUT_TEXT");
	}

	// Update is called once per frame
	void Update () {
        UpdateGUIScript();

        // The timeout is counted only while a request is outstanding.
        if (m_isTimeOutServer)
        {
            VerifyTimeOut(Time.deltaTime);
        }
	}

    public void ClearInput()
    {
        // Only the placeholder is cleared, so text the player already typed is left alone.
        if (m_labelUpdatableByConstants[3].text.Equals(Localization.Get("POPUP_INPUT_TEXT")))
        {
            m_labelUpdatableByConstants[3].text = string.Empty;
        }
    }
	
	public override void FinishFade ()
    {
		if ( IsFadeIn )
        {
			IsShow = true;
			IsFadeIn = false;
		}
		
		if ( IsFadeOut )
        {
			IsShow = false;
			IsFadeOut = false;
            ((PerfilScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).SetBackButton();
		    CurGUIManager.DestroyGUI( (int)GUIManager.GUIType.Popup_Promotial_Code );
		}
	}

    public void CloseGUI ()
    {
        // The profile screen is reinitialised only if it is still open.
        if ( CurGUIManager.GetGUI( (int)GUIManager.GUIType.Perfil ) != null ){
            ((PerfilScript)CurGUIManager.GetGUIHelper((int)GUIManager.GUIType.Perfil).m_scriptReference).ReinitGUI();
        }
        
        CurGUIManager.CloseGUI( (int)GUIManager.GUIType.Popup_Promotial_Code, true );
	}

    public void SendCode()
    {
        // Treats both the untouched placeholder and an empty field as missing input.
        if(m_labelUpdatableByConstants[3].text == Localization.Get("POPUP_INPUT_TEXT") || string.IsNullOrEmpty(m_labelUpdatableByConstants[3].text))
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_ERROR_PROMOTIONAL_CODE_MESSAGE"), Localization.Get("POPUP_ERROR_PROMOTIONAL_CODE_TITLE"));
        }
        else
        {
            EnableTimeOutServer(new Action(SendCode));
            StartCoroutine(VerifyCode());
        }
    }

    protected override void VerifyTimeOut(float curDelta)
    {
        // Adds each frame's time; past m_timeOutCoolDown it shows the connection error popup,
        // whose callback disables the timeout.
        m_timeOutServerTime += curDelta;
        if (m_timeOutServerTime > m_timeOutCoolDown)
        {
            GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("POPUP_CONECTION_ERROR_MESSAGE1"), Localization.Get("POPUP_CONECTION_ERROR_TITLE3"), () => { CloseConnectionError(); });
        }
    }

    IEnumerator VerifyCode()
    {
        GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Aguarde, string.Empty, string.Empty);
        string curPath = "https://api.promo-service.example/Codigo/UtilizarCodigo?";

        // The code and username are URL-escaped; the token is appended as it stands.
        curPath += "codigo=" + WWW.EscapeURL(m_labelUpdatableByConstants[3].text);
        curPath += "&tokenBB=" + ApiToken;
        curPath += "&idFacebook=" + WWW.EscapeURL(GameConstants.mainUser.Username);


        // The token is masked in the log.
        Debug.Log("LINK => " + curPath.Replace(ApiToken, "***"));
        WWW www = new WWW(curPath);
        yield return www;

        // On a transport error the waiting popup stays up and the timeout keeps running, so the
        // timeout popup ends up reporting the failure.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            GameConstants.isSuccessConnection = false;
        }
        else
        {
            GUIPopupManager.GetInstance().Hide();
            DisableTimeOutServer();

            var jsonString = www.text;

            var codeMessage = JsonConvert.DeserializeObject<PromotionalCodeResult>(jsonString);

            // The parsed result is kept in GameConstants for other code to read.
            GameConstants.codeMessage = codeMessage;

            GameConstants.isSuccessConnection = true;

            if (codeMessage.Resultado)
            {
                ApplyPromotionCode(m_labelUpdatableByConstants[3].text);
                // Day and month are padded to two digits, so 5 March shows as "05/03/" followed by
                // the year.
                var expiredDate = DateTime.Parse(codeMessage.Data.Validade);
                GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("PROMOTIONAL_CODE_SUCESS_MESSAGE") + string.Format("{0:00}", expiredDate.Day) + "/" + string.Format("{0:00}", expiredDate.Month) + "/" + string.Format("{0:00}", expiredDate.Year), Localization.Get("PROMOTIONAL_CODE_SUCESS_TITLE"), () => { CloseConnectionError(); });
            }
            else
            {
                GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message, Localization.Get("PROMOTIONAL_CODE_FAIL_MESSAGE"), Localization.Get("PROMOTIONAL_CODE_FAIL_TITLE"), () => { CloseConnectionError(); });
            }
        }
    }

    void CloseConnectionError()
    {
        DisableTimeOutServer();
        GUIPopupManager.GetInstance().Hide();
    }

    void ApplyPromotionCode(string curCode)
    {

        // The key is the username followed by "_PP_PromotionalCode"; Save writes it out at once.
        PlayerPrefs.SetString( GameConstants.mainUser.Username + "_PP_PromotionalCode", curCode);
        PlayerPrefs.Save();
    }
}
