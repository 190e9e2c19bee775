// Stand-in for NGUI (Tasharen): the widgets — UIRect, UIWidget, UIBasicSprite, UILabel, UISprite, UITexture, UIPanel.
// Plain data holders: nothing is drawn; the host reads texts, colours and sizes.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public virtual float alpha { get; set; } = 1f;
	// Anchors are not modelled: widgets keep the size and place they were given.
	public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public Color color { get; set; } = Color.white;
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
	}
}

public abstract class UIBasicSprite : UIWidget
{
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
	public Color gradientTop { get; set; } = Color.white;
	public Color gradientBottom { get; set; } = Color.white;
	public Color effectColor { get; set; } = Color.white;
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get; set; }
}
