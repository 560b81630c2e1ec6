/*
 * Puts a temporary effect on an NGUI button, either a pulsing scale and colour or disabling it,
 * and removes it when a second button is clicked or after a delay. initialize stores the
 * arguments, hooks the ending condition, then calls FunctionalityOn(true).
 * ButtonFunctionUntilEventHandler reverses the effect, unhooks the click delegate, unregisters
 * from NGUIButtonUtil and destroys this component. While the blink runs, the button's own
 * UIButtonScale, TweenScale and TweenColor are disabled, and they are re-enabled afterwards. If
 * either button is null, initialize returns after storing the arguments, so no effect is applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelledorUtilities.MelledorGameObjectExtensions;

public class ButtonFunctionObject : MonoBehaviour
{
	//functionality provided to the ui
	public enum BUTTONFUNCTION
	{
		BLINK,
		DISABLE,
	}

	//target button
	public UIButton nguiButtonTarget;

	public UIButton nguiButtonCondition;
	UIEventTrigger uiet;
	EventDelegate ed;
	public BUTTONFUNCTION func;

	public enum DOUNTILEVENT
	{
		NONE,
		TIME,
		CLICKED
	}
	public DOUNTILEVENT until;


	float time;

	TweenScale tweenScale;
	TweenColor tweenColor;
	TweenScale buttonsTweenScale;
	TweenColor buttonsTweenColor;
	UIButtonScale buttonsUIButtonScale;
	Vector3 scaleTo = new Vector3(1.2f, 1.2f, 1.2f);
	float duration = 1.0f;

	/// <summary>
	/// With the defaults, the target blinks until the condition button is clicked; t is used only
	/// by the TIME ending.
	/// </summary>
	public void initialize(UIButton nguibT, UIButton nguibC, BUTTONFUNCTION f = BUTTONFUNCTION.BLINK, DOUNTILEVENT u = DOUNTILEVENT.CLICKED, float t = 1.0f)
	{
		nguiButtonTarget = nguibT;
		nguiButtonCondition = nguibC;
		func = f;
		until = u;
		time = t;
		
		if(nguiButtonTarget == null)
			return;

		if(nguiButtonCondition == null)
			return;

		switch (until)
		{
			case DOUNTILEVENT.CLICKED:
				// GetOrAddComponent reuses a trigger already on the condition button, so this
				// delegate joins any existing ones. ed is kept so that exactly this delegate can
				// be removed later.
				uiet = nguiButtonCondition.gameObject.GetOrAddComponent<UIEventTrigger>();
				ed = new EventDelegate(ButtonFunctionUntilEventHandler);
				uiet.onClick.Add(ed);
				break;
			case DOUNTILEVENT.TIME:
				StartCoroutine(Wait(time));
				break;
			case DOUNTILEVENT.NONE:
				break;
		}

		// The effect is applied only after the ending is hooked. With NONE it stays until
		// ButtonFunctionUntilEventHandler is called directly.
		FunctionalityOn(true);

	}

	void FunctionalityOn(bool toggleOn)
	{
		switch (func)
		{
			case BUTTONFUNCTION.BLINK:
				if (toggleOn)
				{
					buttonsUIButtonScale = nguiButtonTarget.gameObject.GetComponent<UIButtonScale>();
					if (buttonsUIButtonScale != null)
						buttonsUIButtonScale.enabled = false;

					buttonsTweenScale = nguiButtonTarget.gameObject.GetComponent<TweenScale>();
					if (buttonsTweenScale != null)
						buttonsTweenScale.enabled = false;
					
					// The scale pulses between the current scale and that scale multiplied by
					// scaleTo, component by component. For example, (1,1,1) goes to (1.2,1.2,1.2)
					// and back every 1 second. ignoreTimeScale keeps the pulse running when the
					// time scale is zero.
					tweenScale = nguiButtonTarget.gameObject.AddComponent<TweenScale>();
					tweenScale.from = nguiButtonTarget.transform.localScale;
					tweenScale.to = Vector3.Scale(tweenScale.from, scaleTo);
					tweenScale.style = UITweener.Style.PingPong;
					tweenScale.ignoreTimeScale = true;
					tweenScale.duration = duration;
					tweenScale.enabled = true;

					buttonsTweenColor = nguiButtonTarget.tweenTarget.gameObject.GetComponent<TweenColor>();
					if (buttonsTweenColor != null)
						buttonsTweenColor.enabled = false;

					// The colour tween goes on tweenTarget, the object whose TweenColor was
					// disabled above, and swings between the default and hover colours.
					tweenColor = nguiButtonTarget.tweenTarget.gameObject.AddComponent<TweenColor>();
					tweenColor.from = nguiButtonTarget.defaultColor;
					tweenColor.to = nguiButtonTarget.hover;
					tweenColor.style = UITweener.Style.PingPong;
					tweenColor.ignoreTimeScale = true;
					tweenColor.duration = duration;
					tweenColor.enabled = true;


				}
				else
				{
					// Destroy takes effect at the end of the frame, so tweenScale.from can still
					// be read to reset the scale wherever the ping-pong stopped. A
					// NullReferenceException, for example when the blink was never switched on, is
					// caught and ignored.
					try
					{
						
						tweenScale.enabled = false;
						tweenColor.enabled = false;

						Destroy(tweenScale);
						Destroy(tweenColor);

						//stop blinking working, back at the scale the blink started from
						nguiButtonTarget.transform.localScale = tweenScale.from;

						if (buttonsUIButtonScale != null)
							buttonsUIButtonScale.enabled = true;

						if (buttonsTweenScale != null)
							buttonsTweenScale.enabled = true;

						if (buttonsTweenColor != null)
							buttonsTweenColor.enabled = true;

					}
					catch(System.NullReferenceException)
					{

					}
				}
				break;
			case BUTTONFUNCTION.DISABLE:
				if (toggleOn)
				{
					// DISABLE sets isEnabled to false while the effect lasts and back to true when
					// it ends.
					nguiButtonTarget.isEnabled = false;
				}
				else
				{
					nguiButtonTarget.isEnabled = true;
				}
				
				break;
		}
	}

	IEnumerator Wait(float time)
	{
		Debug.Log("IENUMERATOR");
		// The loop yields once per frame until fixedTime reaches start + time. For example, a
		// start of 10.0 and a time of 1.0 end on the first frame where fixedTime >= 11.0.
		float startTime = Time.fixedTime;
		while (Time.fixedTime < startTime + time)
		{
			Debug.Log("IENUMERATOR: " + Time.realtimeSinceStartup + "<" + (startTime + time));
			yield return null;
		}

		ButtonFunctionUntilEventHandler();
		
	}

	/// <summary>
	/// Removing ed stops later clicks on the condition button from calling back into this
	/// component. removeBFO drops it from NGUIButtonUtil's list before the component is destroyed.
	/// </summary>
	public void ButtonFunctionUntilEventHandler()
	{
		FunctionalityOn(false);		
		if(uiet != null)
			uiet.onClick.Remove(ed);

		NGUIButtonUtil.removeBFO(this);

		Destroy(this);
	}



}
