/*
 * Links a button to the control scheme it selects and to its UIButton.
 */
using UnityEngine;

public class SelectControlSchemeButton : MonoBehaviour {
	public ControlScheme scheme;
	public UIButton uiButton;
}
