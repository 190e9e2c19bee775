/*
 * Shows one incoming Facebook request in which a friend asks for a roulette spin or a life, with
 * the sender's name and picture. Answering sends the item back through an app request tied to the
 * same object id. On success a message is shown, the request is deleted, the row destroyed and the
 * owner's reset callback run; cancelling only hides the waiting popup and keeps the row.
 */
using UnityEngine;

public class AskGiroDataScript : FriendDataScript
{
	FacebookRequest m_request;

	int m_type; //0 = Roulette; 1 = Life

	public UILabel m_askLabel;

	System.Action m_resetCall;

	public void DeleteRequest()
	{
		m_request.DeleteRequest();
		// Destroy takes effect at the end of the frame, so the reset callback below still runs;
		// the Facebook request is deleted first.
		Destroy(gameObject);
		if(m_resetCall != null)
			m_resetCall.Invoke();
	}
	
	void Start () 
	{
	
	}
	
	/// <summary>
	/// type is compared with SendGiroFriendsScript.Type; a value matching neither Giro nor Life
	/// leaves m_askLabel's text unchanged. resetCall may be null.
	/// </summary>
	public void Init(int type,FacebookRequest request,System.Action resetCall)
	{
		m_request = request;
		m_type = type;
		
		if(m_nameLabel != null)
		{
			m_nameLabel.text = m_request.senderName;
		}
		
		SetProfileImage();

		if(type == (int)SendGiroFriendsScript.Type.Giro)
		{
			m_askLabel.text = "te solicitou um Sorteio";
		}

		if(type == (int)SendGiroFriendsScript.Type.Life)
		{
			m_askLabel.text = "te solicitou uma Vida";
		}

		m_resetCall = resetCall;
	}
	
	private void SetProfileImage()
	{
		// The picture loads through FacebookManager and arrives in SetTex.
		FacebookManager.instance.LoadPictureAPI(m_request.senderID,SetTex,null);
	}

	public void AnswerRequest()
	{
		// The waiting popup is shown before any request; CancelCallback hides it, and for a type
		// that is neither Giro nor Life no request is sent.
		GUIPopupManager.GetInstance().ShowWaiting(0,string.Empty);
		
		if(m_type == (int)SendGiroFriendsScript.Type.Giro)
		{
			// Both branches fill the same title and message format keys, with RAFFLE or LIFE, and
			// tag the request SENDGIRO or SENDLIFE.
			FacebookManager.instance.ObjectAppRequest(m_request.senderID,
			                                          string.Format(Localization.Get("SENDITEM_REQUEST_TITLE"),Localization.Get("RAFFLE")),
			                                          string.Format(Localization.Get("SENDITEM_REQUEST_MESSAGE"),Localization.Get("RAFFLE")),
			                                          m_request.objectID,
			                                          Facebook.OGActionType.Send,
			                                          "SENDGIRO",
			                                          SendCallback,
			                                          CancelCallback);
		}
		
		if(m_type == (int)SendGiroFriendsScript.Type.Life)
		{
			FacebookManager.instance.ObjectAppRequest(m_request.senderID,
			                                          string.Format(Localization.Get("SENDITEM_REQUEST_TITLE"),Localization.Get("LIFE")),
			                                          string.Format(Localization.Get("SENDITEM_REQUEST_MESSAGE"),Localization.Get("LIFE")),
			                                          m_request.objectID,
			                                          Facebook.OGActionType.Send,
			                                          "SENDLIFE",
			                                          SendCallback,
			                                          CancelCallback);
		}
	}
	
	void SendCallback()
	{
		if(m_type == (int)SendGiroFriendsScript.Type.Giro)
		{
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message,string.Format(Localization.Get("SENDITEM_SEND_SUCCESS"),Localization.Get("RAFFLE")),string.Format(Localization.Get("SENDITEM_SEND_TITLE"),Localization.Get("RAFFLE")));
		}
		
		if(m_type == (int)SendGiroFriendsScript.Type.Life)
		{
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.Message,string.Format(Localization.Get("SENDITEM_SEND_SUCCESS"),Localization.Get("LIFE")),string.Format(Localization.Get("SENDITEM_SEND_TITLE"),Localization.Get("LIFE")));
		}
		
		DeleteRequest();
	}
	
	void CancelCallback()
	{
		GUIPopupManager.GetInstance().Hide();
	}
}
