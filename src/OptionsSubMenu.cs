using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of the options menu. OptionsMenu shows the page whose type is chosen and registers a
/// delegate here to learn that a setting changed.
/// </summary>
public class OptionsSubMenu : MonoBehaviour
{
	public OptionsSubMenuType type;

	public List<EventDelegate> onValueChanged = new List<EventDelegate>();

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void AddOnValueChanged(EventDelegate valueChangedDelegate)
	{
		EventDelegate.Add(onValueChanged, valueChangedDelegate);
	}

	/// <summary>
	/// Subclasses call this after changing a setting.
	/// </summary>
	public void OnValueChanged()
	{
		EventDelegate.Execute(onValueChanged);
	}
}
