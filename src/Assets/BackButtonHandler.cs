using UnityEngine;
using Heyzap;

/// <summary>
/// This script is used to handle the event of the Android Back Button being pressed at any moment
/// Attach this script to the NGUI UI_Root GameObject
/// </summary>
public class BackButtonHandler : MonoBehaviour
{
    public static BackButtonHandler instance;

    public delegate void ButtonFunction();
    private ButtonFunction functionToCall;

    public ButtonFunction FunctionToCall { get { return functionToCall; } }

    private UIPlaySound sound;

    void Awake()
    {       
        if (instance == null)
        {
            instance = this;
            sound = GetComponent<UIPlaySound>();
            DontDestroyOnLoad(this);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void SetButtonFunction(ButtonFunction function)
    {
        functionToCall = function;
    }

    public void ResetButtonFunction()
    {
        functionToCall = null;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (HeyzapAds.onBackPressed())
            {
                return;
            }

            bool makeCallBack = true;
            GUIPopupManager guiPopupManager = GUIPopupManager.GetInstance();
            if (guiPopupManager != null && guiPopupManager.IsShow)
            {
                makeCallBack = false;
                switch (guiPopupManager.MyType)
                {
                    case GUIPopupManager.Type.Message:
                        guiPopupManager.Action();
                        break;
                    case GUIPopupManager.Type.OkCancel:
                        guiPopupManager.CancelAction();
                        break;
                    case GUIPopupManager.Type.Gifts:
                        guiPopupManager.CancelAction();
                        break;
                    case GUIPopupManager.Type.BuyLicense:
                        guiPopupManager.CancelAction();
                        break;
                    case GUIPopupManager.Type.Achievement:
                        guiPopupManager.CancelAction();
                        break;
                    case GUIPopupManager.Type.NewFinishedMatchs:
                        guiPopupManager.CancelAction();
                        break;
                    case GUIPopupManager.Type.SpritedMessage:
                        guiPopupManager.Action();
                        break;
                    default:
                        guiPopupManager.Hide();
                        break;
                }
                sound.Play();
            }

            if (makeCallBack && functionToCall != null)
            {
                functionToCall();
                sound.Play();
            }
        }
    }
}
