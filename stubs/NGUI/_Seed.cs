// SEED (temporary): throwaway signatures to be replaced by the real stand-in and then deleted.
// NGUI (Tasharen) surface used by the snapshot. Real NGUI 3.x hierarchy, only used members.
using System.Collections.Generic;
using UnityEngine;
public abstract class UIRect : MonoBehaviour
{
    public virtual float alpha { get { throw null; } set { } }
    public void UpdateAnchors() { }
}
public class UIWidget : UIRect
{
    public Color color { get { throw null; } set { } }
    public int width { get { throw null; } set { } }
    public int height { get { throw null; } set { } }
}
public abstract class UIBasicSprite : UIWidget
{
    public float fillAmount { get { throw null; } set { } }
}
public class UILabel : UIWidget
{
    public string text { get { throw null; } set { } }
    public Color gradientTop { get { throw null; } set { } }
    public Color gradientBottom { get { throw null; } set { } }
    public Color effectColor { get { throw null; } set { } }
}
public class UISprite : UIBasicSprite
{
    public string spriteName { get { throw null; } set { } }
}
public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get { throw null; } set { } }
}
public class UIPanel : UIRect
{
    public int depth { get { throw null; } set { } }
}
public class UIWidgetContainer : MonoBehaviour { }
public class UIGrid : UIWidgetContainer
{
    public bool repositionNow { set { } }
    public void Reposition() { }
    public List<Transform> GetChildList() { throw null; }
    public Transform GetChild(int index) { throw null; }
}
public class UITable : UIWidgetContainer
{
    public Vector2 padding;
    public bool repositionNow { set { } }
    public void Reposition() { }
}
public class UIButtonColor : UIWidgetContainer
{
    public Color hover;
    public Color pressed;
    public Color defaultColor { get { throw null; } set { } }
    public virtual bool isEnabled { get { throw null; } set { } }
    public void UpdateColor(bool instant) { }
}
public class UIButton : UIButtonColor { }
public class EventDelegate
{
    public delegate void Callback();
    public EventDelegate(Callback call) { }
}
public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;
    public bool startsActive;
    public List<EventDelegate> onChange;
    public bool value { get { throw null; } set { } }
}
public class UIInput : MonoBehaviour
{
    public string value { get { throw null; } set { } }
}
public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange;
    public float value { get { throw null; } set { } }
}
public class UISlider : UIProgressBar { }
public class UIScrollBar : UISlider { }
public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}
public class UIWrapContent : MonoBehaviour
{
    public void SortAlphabetically() { }
}
public abstract class UITweener : MonoBehaviour
{
    public float duration;
    public void PlayForward() { }
    public void PlayReverse() { }
    public void ResetToBeginning() { }
}
public class TweenAlpha : UITweener { }
public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;
}
public class UIPlaySound : MonoBehaviour
{
    public void Play() { }
}
public class UILocalize : MonoBehaviour
{
    public string key;
}
public class UIDragScrollView : MonoBehaviour { }
public static class Localization
{
    public static string language { get { throw null; } set { } }
    public static string Get(string key) { throw null; }
}
