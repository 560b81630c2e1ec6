/*
 * Plays a group of tweens together as one appear animation and reports its end through
 * onAnimationComplete. Awake gives every tween appearAnimationDuration and hooks completion only
 * on the first tween, clearing the other tweens' finish delegates, so the event fires once per
 * play.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStarController : MonoBehaviour 
{
	public List<EventDelegate> onAnimationComplete = new List<EventDelegate>();

	public float appearAnimationDuration = 0.5f;
	[HideInInspector]
	public UITweener[] appearAnimationTweens;

	private void Awake()
	{
		if (appearAnimationTweens != null) 
		{
			for (int i = 0; i < appearAnimationTweens.Length; i++) 
			{
				UITweener tween = appearAnimationTweens[i];
				if (i == 0) 
				{
					tween.AddOnFinished (OnAnimationComplete);
				} 
				else 
				{
					// clear any possibly hard-coded delegates
					appearAnimationTweens[i].onFinished.Clear(); 
				}
				tween.duration = appearAnimationDuration; // Assign the same duration to all
			}
		}
	}

	public void OnAnimationComplete()
	{
		EventDelegate.Execute (onAnimationComplete);
	}

	public void PlayAppearAnimation()
	{
		if (appearAnimationTweens != null) 
		{
			foreach (UITweener tween in appearAnimationTweens) 
			{
				tween.ResetToBeginning ();
				// ResetToBeginning before PlayForward restarts tweens that have already run.
				tween.PlayForward ();
			}
		}
	}
}
