/*
 * Fills one row of the match result list. Init writes the name, score and time labels and then
 * requests the player's picture. Its callbacks either swap the placeholder sprite for the
 * downloaded texture or hide the loading image. ResultScript creates one row per player and calls
 * Init and then ActiveFinalLine.
 */
using UnityEngine;

public class ResultDataScript : MonoBehaviour
{
    #region Variables
    public Friend m_currentFriend;
    public UITexture m_textureFriend;
    public UISprite m_spriteFriend;
    public UILabel m_name;
    public UILabel m_questions;
    public UILabel m_time;
    public UISprite m_finalLine;
    public GameObject m_loadingImage;
    public UILabel m_coinLabel;
    #endregion

    #region Public Function
    public void ActiveFinalLine(bool isEnabled) {
        m_finalLine.transform.gameObject.SetActive(isEnabled);
    }

    public void Init(string name, string questions, string time, string facebookID) {
        m_name.text = name;
        m_questions.text = questions;
        m_time.text = time;
        if (FacebookManager.instance.UserMe != null)
        {
            // For the signed-in user, the code waits on UserMe's own picture download instead of
            // calling the picture API again.
            if (facebookID == FacebookManager.instance.UserMe.UserId)
            {
                StartCoroutine(FacebookManager.instance.UserMe.WaitPicDownload(SetTexture));
            }
            else
            {
                FacebookManager.instance.LoadPictureAPI(facebookID, SetTexture, ErrorImage);
            }
        }
        else
        {
            FacebookManager.instance.LoadPictureAPI(facebookID, SetTexture, ErrorImage);
        }
    }
    #endregion

    #region Private Function
    private void SetTexture(Texture tex)
    {
        // A row can be destroyed before its picture arrives, and Unity's null check on destroyed
        // components keeps this callback from touching it.
        if (m_textureFriend == null || m_spriteFriend == null)
            return;

        m_textureFriend.mainTexture = tex;
        m_spriteFriend.gameObject.SetActive(false);
        m_textureFriend.gameObject.SetActive(true);
    }

    private void ErrorImage(string error)
    {
        m_loadingImage.SetActive(false);
    }
    #endregion
}
