/*
 * Shows the apple or golden apple count from GameStateManager in a label. The count is copied each
 * LateUpdate, and a tween plays whenever the shown value changes.
 */
using System;
using UnityEngine;

public class UpdateAppleLabel : MonoBehaviour {
	
	public UILabel valueLabel;
	
	public AppleType type;
	private int currentValue_m;
	
	public UITweener updateAnimationTweener;	
	
	public bool autoUpdateEveryFrame = true;
	public bool updateAnimationOn = true;
	
	public int currentValue 
	{ 
		set
		{
			// Also rewrites the label when its text no longer matches the value, so text changed
			// elsewhere is put back.
			if (currentValue_m != value || !valueLabel.text.Equals (value.ToString ()))
			{
				UpdateCurrentValueInstantly (value, updateAnimationOn);
			}
		}
		get
		{
			return currentValue_m;
		}
	}
	
	void LateUpdate () 
	{
		if (autoUpdateEveryFrame == true)
		{
			GameStateManager gsm = GameStateManager.Instance;
			if (gsm != null && valueLabel != null)
			{
				switch (type)
				{
				case AppleType.Normal:
					currentValue = gsm.apples;
					break;
				case AppleType.GoldenApple:
					currentValue = gsm.goldenApples;
					break;
				default:
					throw new NotSupportedException ("AppleType not supported");
				}
			}
		}
	}
	
	/// <summary>
	/// The animation restarts only when animated is set.
	/// </summary>
	public void UpdateCurrentValueInstantly (int newValue, bool animated = true)
	{
		currentValue_m = newValue;
		valueLabel.text = currentValue_m.ToString ();
		
		if (animated)
		{
			updateAnimationTweener.ResetToBeginning ();
			updateAnimationTweener.PlayForward ();
		}
	}

    void OnEnable()
    {
        if(autoUpdateEveryFrame)
        {
            // Refreshes at once on enable, so a re-enabled label shows the current count
            // immediately.
            LateUpdate();
        }
    }
}
