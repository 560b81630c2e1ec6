using UnityEngine;

/// <summary>
/// The garage's main screen, on the "GarageUI" object.
/// </summary>
public class GarageGUI : MonoBehaviour
{
	public UIButton mapPackButton;
	public GarageStand garageStand;

	/// <summary>
	/// Turns clicks on every button under this object on or off by enabling their UIButton
	/// components. A button's own isEnabled, which the buy tutorial turns off, is left as it is.
	/// </summary>
	public void EnableInput(bool enable)
	{
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			button.enabled = enable;
		}
	}

	public void ShowVehicle(int vehicleIndex)
	{
		garageStand.ShowVehicle(vehicleIndex);
	}
}
