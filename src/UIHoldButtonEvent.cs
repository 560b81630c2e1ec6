/*
 * OnPress(true) makes Update run the onPress delegates every frame; OnPress(false) stops the
 * repeat and runs onRelease once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHoldButtonEvent : MonoBehaviour 
{
    private bool m_buttonPressed;

	public List<EventDelegate> onPress;
    public List<EventDelegate> onRelease;

	private void Update () 
	{
		if (m_buttonPressed) 
		{
			EventDelegate.Execute (onPress);
		}
	}

	public void OnPress (bool pressed) 
	{
		m_buttonPressed = pressed;

		if (!pressed) 
		{
			EventDelegate.Execute (onRelease);
		}
	}
}
