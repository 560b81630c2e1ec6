using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garage's main screen, on the "GarageUI" object.
/// </summary>
public class GarageGUI : MonoBehaviour
{
	public UIButton mapPackButton;
	public GarageStand garageStand;
	public List<Camera> garageCameras;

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

	/// <summary>
	/// The map button: opens the world map over the garage's cameras, as GameplayUI's does. An
	/// owned bike on the stand becomes the one the levels are ridden with.
	/// </summary>
	public void OnLevelSelectButtonClicked()
	{
		if (garageStand.isOwnedBikeSelected())
		{
			Singleton<GameStateManager>.Instance.SetCurrentVehicle(garageStand.standVehicleIndex);
		}
		Singleton<WorldMap>.Instance.Show(true, garageCameras);
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
	}

	public void ShowVehicle(int vehicleIndex)
	{
		garageStand.ShowVehicle(vehicleIndex);
	}
}
