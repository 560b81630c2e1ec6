using UnityEngine;

/// <summary>
/// Outputs the object that is currently selected in NGUI. (eg. the object that does button presses.)
/// </summary>
public class NGUIDebugger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The if check is because otherwise this would just output object "<null>" every time.
        if (UICamera.selectedObject != null)
        {
            Debug.Log("UICamera selected object: " + UICamera.selectedObject);
        }
	}
}
