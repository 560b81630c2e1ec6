/*
 * Shows the stored minimap visibility in a toggle, writes toggle changes back and reports them
 * through OnValueChanged.
 */
using UnityEngine;

public class GameplaySettingsSubMenu : OptionsSubMenu
{
	public UIToggle minimapToggle;

	// Use this for initialization
	public void Start () {
		minimapToggle.startsActive = GameStateManager.Instance.isMinimapVisible;
	}

	
	public void OnMinimapToggleValueChanged()
	{
		GameStateManager.Instance.isMinimapVisible = minimapToggle.value;
		OnValueChanged();
	}
}
