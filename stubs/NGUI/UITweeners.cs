// Stand-in for NGUI (Tasharen): the tweens and the click sound — UITweener, TweenAlpha, TweenScale, UIPlaySound.
// A tween moves its factor from 0 to 1 (forward) or back (reverse) over `duration` seconds of game time in Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;
	int mDirection = 1;

	public void PlayForward() { Play(1); }
	public void PlayReverse() { Play(-1); }
	void Play(int direction) { mDirection = direction; enabled = true; }

	public void ResetToBeginning()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		OnUpdate(mFactor);
	}

	void Update()
	{
		mFactor = Mathf.Clamp01(mFactor + mDirection * (duration > 0f ? Time.deltaTime / duration : 1f));
		OnUpdate(mFactor);
		if (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f) enabled = false;
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float factor)
	{
		transform.localScale = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor, from.z + (to.z - from.z) * factor);
	}
}

public class UIPlaySound : MonoBehaviour
{
	// No audio here: a play is logged.
	public void Play()
	{
		if (!enabled) return;
		Debug.Log("UIPlaySound: " + name);
	}
}
