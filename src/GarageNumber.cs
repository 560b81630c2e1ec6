/*
 * Toggles the numpad from clicks on this object. A press whose ray from the Garage Camera hits
 * this object sets show, and the release of that press arms hideNext. The release of the next
 * click anywhere clears both flags, and the result is pushed to the numpad every frame.
 */
using UnityEngine;

public class GarageNumber : MonoBehaviour {
	
	
	private bool show;
	private bool hideNext;
	
	private GarageNumGUI numpad;
	
	// Use this for initialization
	void Start () {
		
		
		
		numpad = (GarageNumGUI) GameObject.Find("Numpad").GetComponent("GarageNumGUI");
		numpad.numpadActive(false);
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// While shown, presses skip this branch; only releases move the state on.
		if(Input.GetMouseButtonDown(0)&&!show){
			
			Ray ray = GameObject.Find("Garage Camera").camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
               if (Physics.Raycast(ray, out hit,200)) {
				 
				   if(hit.transform.gameObject == gameObject){
	 
						show = true;
							 
				   }
			} 
		}
		else if(show && !hideNext && Input.GetMouseButtonUp(0)){
			
			hideNext = true;
			
			}
		else if(show && hideNext && Input.GetMouseButtonUp(0)){
			hideNext = false;
			show = false;
		}
		
		
		
		
		
		
		numpad.numpadActive(show);
		
	}
}
