using UnityEngine;

/// <summary>
/// Shows the control buttons of the current scheme and hides the others. A button under this
/// object belongs to a scheme when its object's name contains the scheme's name, as
/// GameplayUI.SetAllButtons reads it; "small" in the name marks the small version of a button, and
/// a name without it is the big one. Only the buttons in use keep their UIButton enabled, and
/// SetAllButtons picks only enabled buttons, so it finds the right size.
/// </summary>
public class InputUIManager : MonoBehaviour
{
	private ControlScheme currentScheme;
	private bool schemeSet = false;
	private UIButton[] buttons_m;
	
	private UIButton[] buttons
	{
		get
		{
			if (buttons_m == null)
			{
				buttons_m = GetComponentsInChildren<UIButton>(true);
			}
			return buttons_m;
		}
	}
	
	public void SetControlScheme (ControlScheme scheme)
	{
		currentScheme = scheme;
		schemeSet = true;
		
		bool big = Singleton<GameStateManager>.Instance.isBigButtons;
		foreach (UIButton b in buttons)
		{
			if (schemeOf(b) != null)
			{
				b.enabled = isInUse(b, big);
			}
		}
	}
	
	/// <summary>
	/// true shows the current scheme's buttons and hides the other schemes'; false hides them all.
	/// </summary>
	public void ShowCurrentControlScheme (bool show)
	{
		// Enables the buttons of the current size, which the options may have changed since.
		SetControlScheme(schemeSet ? currentScheme : Singleton<GameStateManager>.Instance.controlScheme);
		
		foreach (UIButton b in buttons)
		{
			if (schemeOf(b) != null)
			{
				b.gameObject.SetActive(show && b.enabled);
			}
		}
		// GameplayUI keeps the enabled buttons it found; after a size change it finds them again.
		SendMessageUpwards("SetAllButtons", SendMessageOptions.DontRequireReceiver);
	}
	
	private bool isInUse (UIButton b, bool big)
	{
		string name = b.gameObject.name.ToLower();
		if (!name.Contains(currentScheme.ToString().ToLower()))
		{
			return false;
		}
		return name.Contains("small") ? !big : big;
	}
	
	/// <summary>
	/// The scheme named in the button's object name, or null for other buttons (pause, restart...).
	/// </summary>
	private static ControlScheme? schemeOf (UIButton b)
	{
		string name = b.gameObject.name.ToLower();
		foreach (ControlScheme s in System.Enum.GetValues(typeof(ControlScheme)))
		{
			if (name.Contains(s.ToString().ToLower()))
			{
				return s;
			}
		}
		return null;
	}
}
