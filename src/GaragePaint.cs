/*
 * When clicked, paints the bike on the stand with this object's editor-set colour if the stand
 * reports an owned bike selected; otherwise it only plays a disabled-click sound.
 */
using UnityEngine;

public class GaragePaint : MonoBehaviour {
	
	
	public GarageStand stand;
	public PaintColor color; //setting from editor
	public bool functionEnabled = true;
	
	// Use this for initialization
	void Start () {
		
	}
	
	
	void OnMouseDown() {
		if (functionEnabled)
		{
			if (stand.isOwnedBikeSelected())
			{
				paintVehicle();
				Singleton<AudioManager>.Instance.playPaintClicked();
			}
			else
			{
				Singleton<AudioManager>.Instance.playButtonClickDisabled();
			}
		}
    }
	
	
	void paintVehicle() {
		
		stand.SetVehicleColor(color);
	}
}
