// Stand-in for NGUI, written for this project: the interactive components (UIButtonColor,
// UIButton, UIButtonScale, UIButtonMessage, UIEventTrigger, UIToggle, UISlider). They react to
// the OnPress/OnClick messages that UICamera sends.
using System.Collections.Generic;
using UnityEngine;

// Tints the widget on tweenTarget by state: defaultColor (the widget's own color when first
// used), hover, pressed or disabledColor, tweened over duration seconds.
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	protected State mState = State.Normal;
	protected bool mInitDone;
	Color mDefaultColor = Color.white;
	TweenColor mTween;

	public State state { get { return mState; } set { SetState(value, false); } }
	public Color defaultColor { get { Init(); return mDefaultColor; } set { Init(); mDefaultColor = value; } }
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }
	protected virtual void Start() { Init(); }

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
	}

	protected virtual void OnEnable()
	{
		State wanted = isEnabled ? State.Normal : State.Disabled;
		if (mInitDone && mState != wanted) SetState(wanted, true);
		// As NGUI: a touch still holding the object presses it again.
		if (UICamera.IsPressed(gameObject)) OnPress(true);
	}
	protected virtual void OnDisable() { if (mInitDone && mState != State.Normal) SetState(State.Normal, true); }

	// On release the button goes back to Normal, as on a touch screen.
	protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }

	public virtual void SetState(State state, bool instant)
	{
		Init();
		if (mState == state && !instant) return;
		mState = state;
		Color c = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
		if (tweenTarget == null) return;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w == null) return;
		if (instant || duration <= 0f || !tweenTarget.activeInHierarchy)
		{
			if (mTween != null && mTween.enabled) mTween.enabled = false;
			w.color = c;
			return;
		}
		mTween = UITweener.Begin<TweenColor>(tweenTarget, duration);
		mTween.from = w.color;
		mTween.to = c;
	}
}

// A button: onClick runs on OnClick while the button is enabled (the behaviour and isEnabled).
// isEnabled false shows the Disabled state and turns the collider off
// when there is one; UICamera's taps then no longer reach the object.
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	internal bool acceptsInput { get { return mIsEnabled; } }

	public override bool isEnabled
	{
		get
		{
			if (!enabled || !mIsEnabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			mIsEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		EventDelegate.Execute(onClick);
	}
}

// Scales tweenTarget (its own transform when unset) by pressed while pressed.
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mInitDone;
	TweenScale mTween;

	void Start() { Init(); }

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnDisable()
	{
		if (!mInitDone || tweenTarget == null) return;
		if (mTween != null) mTween.enabled = false;
		tweenTarget.localScale = mScale;
	}

	void OnPress(bool isPressed) { if (enabled) { Init(); ScaleTo(isPressed ? Vector3.Scale(mScale, pressed) : mScale); } }

	void ScaleTo(Vector3 scale)
	{
		if (tweenTarget == null) return;
		if (duration <= 0f || !tweenTarget.gameObject.activeInHierarchy) { tweenTarget.localScale = scale; return; }
		mTween = UITweener.Begin<TweenScale>(tweenTarget.gameObject, duration);
		mTween.from = tweenTarget.localScale;
		mTween.to = scale;
	}
}

// Only holds its place: nothing here gives it a message to send, so it sends none.
public class UIButtonMessage : MonoBehaviour
{
}

// Runs its onClick list when the object is clicked.
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() { if (enabled) EventDelegate.Execute(onClick); }
}

// A check box. startsActive is applied at Start, which counts as a change; onChange runs on every
// change. A click flips it.
public class UIToggle : MonoBehaviour
{
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else Set(value);
		}
	}

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (mIsActive == state) return;
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}
}

// A value from 0 to 1; onChange runs when it changes while the slider is active and enabled, and
// once at Start. The arrow keys move it while it is selected.
public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return rawValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == rawValue) return;
			rawValue = v;
			if (enabled && gameObject.activeInHierarchy) Changed();
		}
	}

	void Start() { Changed(); }

	// NGUI's keyboard control: left and right step the selected slider by an eighth.
	void OnKey(KeyCode key)
	{
		if (!enabled) return;
		if (key == KeyCode.LeftArrow) value = rawValue - 0.125f;
		else if (key == KeyCode.RightArrow) value = rawValue + 0.125f;
	}

	void Changed() { EventDelegate.Execute(onChange); }
}
