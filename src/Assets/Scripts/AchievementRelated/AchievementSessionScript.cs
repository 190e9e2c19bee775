/*
 * Fills one achievement row: title, description, percent and reward labels. Earned rows are shown
 * as full and coloured, and the anchors and click collider are then refreshed to fit the row's new
 * height.
 */
using UnityEngine;

public class AchievementSessionScript : MonoBehaviour
{
	public UILabel m_name;
	public UILabel m_complement;
	public UILabel m_percent;
	public UILabel m_reward;
	public UISprite m_percentSprite;

	public Color m_disabledColor;
	public Color m_completedColor;

	public void InitSession(string id,float curPercent,int reward,bool isCompleted)
	{
		// The localized text for ACHIEVE_ plus the id must contain a comma: the part before it is
		// the title and the part after it is the description.
		string[] textSplit = Localization.Get("ACHIEVE_" + id).Split(',');
		InitSession(textSplit[0],textSplit[1],curPercent,reward,isCompleted);
	}

	public void InitSession(string title,string desc, float curPercent,int reward,bool isCompleted)
	{
		m_name.text = title;
		m_complement.text = desc;
		// Percent is floored, e.g. 0.456 becomes "45%".
		m_percent.text = Mathf.FloorToInt(curPercent * 100f).ToString() + "%";
		m_reward.text = "+" + reward;

		if(isCompleted)
		{
			gameObject.name = "A" + gameObject.name;
			m_percent.text = "100%";
			m_percentSprite.fillAmount = 1;
			m_percentSprite.GetComponent<UISprite>().color = m_completedColor;
		}
		else
		{
			GetComponent<UISprite>().color = m_disabledColor;
			m_percentSprite.fillAmount = curPercent;
		}
		
		UIWidget[] widgetList = GetComponentsInChildren<UIWidget>();
		for(int i=0;i<widgetList.Length;i++)
		{
			widgetList[i].UpdateAnchors();
		}
		
		GetComponent<UISprite>().UpdateAnchors();
		// Anchors are updated first so the collider takes the sprite's final height; a height of
		// 120 gives a collider 120 tall, centred at 60.
		UpdateSizeCollider(GetComponentInChildren<BoxCollider>(),GetComponent<UISprite>().height);
	}

	private void UpdateSizeCollider(BoxCollider curCollider,float finalHeight)
	{
		Vector3 finalSize = curCollider.size;
		Vector3 finalCenter = curCollider.center;
		
		finalSize.y = finalHeight;
		finalCenter.y = finalHeight/2f;
		
		curCollider.size = finalSize;
		curCollider.center = finalCenter;
	}
}
