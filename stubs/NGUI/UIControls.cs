// Stand-in for NGUI (Tasharen): the controls and their callbacks — EventDelegate, UIButtonColor, UIButton, UIToggle, UIInput,
// UIProgressBar, UISlider, UIScrollBar. Changing a value runs its onChange list with the static `current` set to the sender.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Serializable as NGUI's: cloning an object re-points a delegate's target to the clone.
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();
	Callback mCall;
	MonoBehaviour mTarget;
	string mMethod;

	public EventDelegate(Callback call) { mCall = call; }
	// As wired in the editor: a public method on a script, its parameters (if any) left at their defaults.
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethod = methodName; }
	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethod; } }

	public bool Execute()
	{
		if (mCall != null) { mCall(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethod)) return false;
		foreach (MethodInfo m in mTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (m.Name != mMethod || System.Array.Exists(ps, p => !p.IsOptional)) continue;
			m.Invoke(mTarget, System.Array.ConvertAll(ps, p => p.DefaultValue));
			return true;
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++) if (list[i] != null) list[i].Execute();
	}
}

public class UIButtonColor : UIWidgetContainer
{
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	Color? mDefault;
	bool mEnabled = true;

	UIWidget Target { get { return GetComponent<UIWidget>(); } }
	public Color defaultColor
	{
		get { if (mDefault == null) { UIWidget w = Target; mDefault = w != null ? w.color : Color.white; } return mDefault.Value; }
		set { mDefault = value; }
	}
	// The real one switches the collider; here a flag (disabled buttons show disabledColor).
	public virtual bool isEnabled
	{
		get { return enabled && mEnabled; }
		set { if (mEnabled != value) { mDefault = defaultColor; mEnabled = value; UpdateColor(true); } }
	}
	public void UpdateColor(bool instant)
	{
		UIWidget w = Target;
		if (w != null) w.color = isEnabled ? defaultColor : disabledColor;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// NGUI's click message: runs onClick when enabled.
	public void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive, mStarted;

	// Before Start the value is startsActive; from then on setting a new value runs onChange, unless it is set from
	// another toggle's onChange (NGUI notifies only when no toggle is `current`).
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) { startsActive = value; return; }
			if (mIsActive == value) return;
			mIsActive = value;
			if (current != null) return;
			UIToggle prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = prev; }
		}
	}
	void Start() { if (!mStarted) { mIsActive = startsActive; mStarted = true; } }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mValue = "";
	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; if (label != null) label.text = mValue; }
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = prev; }
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }
