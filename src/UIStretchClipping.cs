/*
 * At Start only, sizes the panel's clip region to the full screen in UIRoot units, keeping the
 * panel's position: a 1920x1080 screen with manualHeight 720 gives 1280x720.
 */
using UnityEngine;

public class UIStretchClipping : MonoBehaviour 
{
	public UIRoot UIRoot;
	
	private UIPanel thisPanel;
	
	// Use this for initialization
	void Start () 
	{
		thisPanel = this.gameObject.GetComponent<UIPanel>();
		
		if(thisPanel != null && UIRoot != null)
		{
			thisPanel.baseClipRegion = new Vector4(thisPanel.transform.localPosition.x, thisPanel.transform.localPosition.y, Screen.width * ((float)UIRoot.manualHeight / Screen.height), UIRoot.manualHeight);
		}
	}		
}
