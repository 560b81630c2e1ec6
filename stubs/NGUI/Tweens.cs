// Stand-in for NGUI, written for this project: the tweens (UITweener, TweenPosition, TweenScale,
// TweenAlpha, TweenColor) and UIPlayTween. Tweens advance in Update on the engine's clock, apply
// their value every frame, and a Once tween that reaches its end runs onFinished and disables
// itself.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, PingPong }

	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mFactor;
	bool mReverse;
	int mPlays;

	float amountPerDelta { get { float a = duration > 0f ? 1f / duration : 1000f; return mReverse ? -a : a; } }

	float Now { get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; } }

	void BeginNow()
	{
		mStarted = true;
		mStartTime = Now;
	}

	protected virtual void Start() { Advance(0f); }
	void Update() { Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime); }
	void OnDisable() { mStarted = false; }

	void Advance(float delta)
	{
		if (!mStarted) BeginNow();
		float now = Now;
		if (now < mStartTime) return;
		delta = Mathf.Min(delta, now - mStartTime);
		mFactor += amountPerDelta * delta;

		if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mReverse = true; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mReverse = false; }
		}

		bool finished = style == Style.Once && (mReverse ? mFactor <= 1e-5f : mFactor >= 1f - 1e-5f);
		if (!finished) { Sample(mFactor, false); return; }

		mFactor = mReverse ? 0f : 1f;
		Sample(mFactor, true);
		int plays = mPlays;
		EventDelegate.Execute(onFinished);
		// A callback that played the tween again keeps it running.
		if (plays == mPlays && this != null) enabled = false;
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward)
	{
		mPlays++;
		mReverse = !forward;
		enabled = true;
		if (!mStarted) BeginNow();
	}

	// Back to the start of the current direction, waiting out the delay again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mReverse ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	// Restarts the object's T (added when missing) as a forward Once tween; the caller sets from
	// and to. Used by the button components for their color and scale changes.
	internal static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mReverse = false;
		comp.mStarted = false;
		comp.Play(true);
		return comp;
	}

	internal static Vector3 Lerp(Vector3 from, Vector3 to, float f) { return f <= 0f ? from : f >= 1f ? to : from * (1f - f) + to * f; }
	internal static float Lerp(float from, float to, float f) { return f <= 0f ? from : f >= 1f ? to : from * (1f - f) + to * f; }
	internal static Color Lerp(Color from, Color to, float f) { return f <= 0f ? from : f >= 1f ? to : from * (1f - f) + to * f; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }
}

// Tweens the alpha of the widget on its object, or else of the panel.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float mAlpha = 1f;

	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }
}

// Tweens the color of the widget on its object.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	Color mColor = Color.white;

	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
		set { mColor = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }
}

// Plays the tweens on tweenTarget (its own object when unset) on Play or on a click, and runs
// onFinished once all of them are done.
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive;

	void OnClick() { if (enabled) Play(true); }

	public void Play(bool forward)
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!go.activeInHierarchy) return;
		UITweener[] tweens = go.GetComponents<UITweener>();
		mActive = 0;
		foreach (UITweener tw in tweens)
		{
			tw.Play(forward);
			mActive++;
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
		}
	}

	void OnTweenFinished()
	{
		if (--mActive > 0) return;
		mActive = 0;
		EventDelegate.Execute(onFinished);
	}
}
