/*
 * Base behaviour for UI panels managed by GUIManager, holding visibility state, a timed alpha fade
 * and a server timeout helper. StartFadeIn or StartFadeOut only arm a fade; UpdateGUIScript must
 * then be called repeatedly to advance it by Time.deltaTime until FinishFade settles IsShow. A
 * completed fade-out asks the owning manager to destroy this panel's slot, so CurGUIManager and
 * m_curType must be set first. Subclasses can arm a timeout that offers to retry a stored action
 * through the popup manager.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour {
	[SerializeField]
	private GUIManager m_curGUIManager;

	[SerializeField]
	private bool m_isShow;
	[SerializeField]
	private bool m_isFadeIn;
	[SerializeField]
	private bool m_isFadeOut;

	public TweenAlpha[] m_fadeComponents;

	public int m_curType;

	public UIPanel m_panelGUI;

	public UITexture m_profilePic;
	public UISprite m_tempProfilePic;

	private float m_curFadeOutTimer;
	private float m_curFadeInTimer;

	protected float m_timeOutCoolDown = 30;
	protected float m_timeOutServerTime;
	protected bool m_isTimeOutServer = false;
	public UILabel[] m_labelUpdatableByConstants;
	protected System.Action m_confirmAction;
	protected GUIPopupManager.FunctionToCall m_cancelAction;

	public float CurFadeOutTimer
	{
		get {
			return m_curFadeOutTimer;
		}
		set { 
			m_curFadeOutTimer = value;
		}

	}

	public bool IsShow
	{
		get
		{
			return m_isShow;
		}
		set
		{
			m_isShow = value;
		}
	}

	public bool IsFadeIn
	{
		get
		{
			return m_isFadeIn;
		}
		set
		{
			m_isFadeIn = value;
		}
	}

	public bool IsFadeOut
	{
		get
		{
			return m_isFadeOut;
		}
		set
		{
			m_isFadeOut = value;
		}
	}

	public GUIManager CurGUIManager
	{
		get
		{
			return m_curGUIManager;
		}
		set
		{
			m_curGUIManager = value;
		}
	}

	public void StartFadeIn()
	{
		if (m_panelGUI != null)
		{
			m_panelGUI.alpha = 0;
			m_curFadeInTimer = 0.0f;
			m_isFadeIn = true;
		}
	}

	public virtual void StartFadeOut()
	{
		if (m_panelGUI != null)
		{
			m_panelGUI.alpha = 1.0f;
			m_curFadeOutTimer = 0.0f;
			m_isFadeOut = true;
		}
	}

	public virtual void FinishFade()
	{
		if (m_isFadeIn)
		{
			m_isShow = true;
			m_isFadeIn = false;
		}
		if (m_isFadeOut)
		{
			m_isShow = false;
			m_isFadeOut = false;

			// m_curType is the slot index that GUIManager assigned, so the panel destroyed here is
			// this one.
			m_curGUIManager.DestroyGUI(m_curType);
		}
	}

	public void VerifyFadeOut(float increaseTime)
	{
		if (m_isFadeOut)
		{
			m_curFadeOutTimer += increaseTime;
			// Both fades last 0.6472 seconds; 0.3236 seconds in, alpha is 0.5, and the clamp keeps
			// any overshoot from pushing alpha below 0.
			m_panelGUI.alpha = Mathf.Clamp(1.0f - (m_curFadeOutTimer / 0.6472f),0f, 1f);
			if (m_curFadeOutTimer >= 0.6472f)
			{
				FinishFade();
			}
		}
	}

	public void VerifyFadeIn(float increaseTime)
	{
		if (m_isFadeIn)
		{
			m_curFadeInTimer += increaseTime;
			m_panelGUI.alpha = Mathf.Clamp(m_curFadeInTimer / 0.6472f, 0f, 1f);
			if (m_curFadeInTimer >= 0.6472f)
			{
				FinishFade();
			}
		}
	}

	public virtual void UpdateLabelByConstant()
	{
		// NOTHING;
	}

	public void SetTex(Texture tex)
	{
		// Both the texture and its temporary sprite must be assigned; otherwise the picture is
		// left unchanged.
		if(m_profilePic == null || m_tempProfilePic == null)
		{
			return;
		}
		m_profilePic.mainTexture = tex;
		m_tempProfilePic.gameObject.SetActive(false);
		m_profilePic.gameObject.SetActive(true);
	}

	public virtual void UpdateGUIScript()
	{
		VerifyFadeIn(Time.deltaTime);
		VerifyFadeOut(Time.deltaTime);
	}

	protected void EnableTimeOutServer(System.Action currentAction)
	{
		m_timeOutServerTime = 0f;
		m_isTimeOutServer = true;
		m_confirmAction = currentAction;
	}

	/// <summary>
	/// Adds the frame delta, and once more than m_timeOutCoolDown seconds have passed (30 by
	/// default) shows an OK/cancel popup whose confirm button retries the action stored by
	/// EnableTimeOutServer.
	/// </summary>
	protected virtual void VerifyTimeOut(float curDelta)
	{
		m_timeOutServerTime += curDelta;
		if (m_timeOutServerTime > m_timeOutCoolDown)
		{
			GUIPopupManager.GetInstance().Show(GUIPopupManager.Type.OkCancel, Localization.Get("POPUP_TIME_OUT_SERVER_MESSAGE"), Localization.Get("POPUP_TIME_OUT_SERVER_TITLE"), TimeOutException, m_cancelAction);
		}
	}

	protected void TimeOutException()
	{
		Debug.Log(m_confirmAction.Method.ToString());
		m_confirmAction();
	}

	protected void DisableTimeOutServer()
	{
		m_isTimeOutServer = false;
	}
}
