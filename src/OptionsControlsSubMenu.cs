/*
 * Options page for picking a control scheme and switching big buttons. Start colours the scheme
 * buttons from the stored scheme and sets the toggle's starting state. Clicking a
 * SelectControlSchemeButton stores its scheme in GameStateManager, recolours the buttons, signals
 * OnValueChanged and sends a design event through GA.API.
 */
using UnityEngine;

public class OptionsControlsSubMenu : OptionsSubMenu
{
	public SelectControlSchemeButton[] selectControlButtons;
	public UIToggle bigButtonsToggle;

	public Color activeControlButtonColor = Color.green;
	public Color inActiveControlButtonColor = Color.gray;
	public Color hoverControlButtonColor = Color.green;
	public Color pressedControlButtonColor = Color.green;

	
	// Use this for initialization
	void Start () {
		GameStateManager gsm = GameStateManager.Instance;
		UpdateSelectControlSchemeButtonColors(selectControlButtons, gsm.controlScheme);
		bigButtonsToggle.startsActive = gsm.isBigButtons;
	}
	
	public void OnSelectControlSchemeButtonClicked()
	{
		// The selected object is taken as the clicked one. Anything that is not a
		// SelectControlSchemeButton is ignored, with no click sound.
		GameObject selectedGameObject = UICamera.selectedObject;
		
		if (selectedGameObject != null)
		{
			SelectControlSchemeButton ctrlSchemeButton = selectedGameObject.GetComponent<SelectControlSchemeButton>();
			
			if (ctrlSchemeButton != null)
			{
				SetControlScheme(ctrlSchemeButton.scheme);
				AudioManager.Instance.playButtonClickEnabled();
			}
		}
	}
	

	public void OnBigButtonsToggleValueChanged()
	{
		GameStateManager.Instance.isBigButtons = bigButtonsToggle.value;
		OnValueChanged();
	}
	
	void SetControlScheme(ControlScheme cs)
	{
		GameStateManager gsm = GameStateManager.Instance;
		// Acts only on a real change, so clicking the current scheme neither marks the options as
		// changed nor sends the event.
		if (gsm.controlScheme != cs)
		{
			gsm.controlScheme = cs;
			UpdateSelectControlSchemeButtonColors(selectControlButtons, cs);
			OnValueChanged();
			GA.API.Design.NewEvent("Options:ControlsSchemeSet:" + cs.ToString());
		}
	}
	
	void UpdateSelectControlSchemeButtonColors(SelectControlSchemeButton[] buttons, ControlScheme cs)
	{
		foreach(SelectControlSchemeButton csb in buttons)
		{
			UIButton uiButton = csb.uiButton;
			uiButton.hover = hoverControlButtonColor;
			uiButton.pressed = pressedControlButtonColor;
			
			// Only the button whose scheme matches cs gets the active colour. Every button gets
			// the same hover and pressed colours.
			Color c = csb.scheme == cs ? activeControlButtonColor : inActiveControlButtonColor;
			uiButton.defaultColor = c;
			
			//NGUI hackage to force the color change to occur
			UISprite sprite = uiButton.tweenTarget.GetComponent<UISprite>();
			if (sprite)
			{
				sprite.color = c;
				
				//disable the tween color from now on so it won't overwrite the pressed/hover colors.
				TweenColor tc = sprite.GetComponent<TweenColor>(); 
				if (tc != null)
					tc.enabled = false;
			}
		}
	}
}
