/*
 * Shows a vehicle description and forwards the buy click to one delegate set in the editor.
 * EventDelegate.Execute takes a list, so the delegate is wrapped in a one-item list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyVehicleWindow : MonoBehaviour {
	public UIPriceTag priceTag;
	public UILabel vehicleDescriptionLabel;
	public UIScrollView descriptionScrollView;
	public GameObject buyVehicleButtonRoot;
	
	public EventDelegate buyButtonClickedDelegate;

	public void SetVehicleDescription(string text) {
		vehicleDescriptionLabel.text = text;
	}
	
	public void OnBuyVehicleButtonClicked() {
		List<EventDelegate> d = new List<EventDelegate>();
		d.Add(buyButtonClickedDelegate);
		EventDelegate.Execute(d);
	}
	
	public void show(bool b) {
		gameObject.SetActive(b);
		// The description scroll is reset on every show or hide call.
		descriptionScrollView.ResetPosition();
	}
}
