/*
 * A minimal two-state popup that switches between a waiting view and a message view, raising its
 * panel to depth 1 when shown and dropping it to -1 on hide.
 */
using UnityEngine;

public class GUIPopupTemp : GUIScript
{

	public GameObject AguardePopup;
	public GameObject MessagePopup;
	public UILabel MessageLabel;
	public enum Type
	{
		Aguarde,
		Message
	}

	public void Show(Type type)
	{
		AguardePopup.SetActive(false);
		MessagePopup.SetActive(false);
		m_panelGUI.depth = 1;
		switch (type)
		{
			case Type.Aguarde:
				AguardePopup.SetActive(true);
				break;
			case Type.Message:
				MessagePopup.SetActive(true);
				break;
		}
	}

	public void Hide()
	{
		m_panelGUI.depth = -1;
		AguardePopup.SetActive(false);
		MessagePopup.SetActive(false);
	}

}
