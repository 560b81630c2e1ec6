using UnityEngine;

/// <summary>
/// Class that opens achievements page when clicked on.
/// </summary>
public class OpenAchievements : MonoBehaviour {

    public GameObject garageCamGO; // Garage camera, used for doing raycasts.
    private Camera garageCam; // Garage camera, used for doing raycasts. (Note: Same as the GameObject above, but the component.)
    private Camera floatingIslandCam;
    public GarageGUI garageGUI;
    public bool functionEnabled= true; // If the function is enabled. Used eg. to stop multiple panels opening at the same time.

	// Use this for initialization
	void Start () {
        // The camera lookup never throws for a missing camera; garageCam can stay null, and Update
        // would then fail.
        try {
            if (garageCamGO == null)
            {
                garageCam = Camera.main;
            }
            else
            {
                garageCam = garageCamGO.GetComponent<Camera>();
            }
        }
        catch (System.Exception) // No camera found
        {
            functionEnabled = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (functionEnabled)
        {
            if (Input.GetMouseButtonDown(0) && garageCam.enabled)
            {
                Ray ray = garageCam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Clicks on any child collider of this object count as a hit.
                if (Physics.Raycast(ray, out hit,200) && hit.transform.gameObject.transform.IsChildOf(this.transform))
                {
                    openAchievements();
                    Singleton<AudioManager>.Instance.playButtonClickEnabled();
                }
            }
        }
    }

    public void achievementExit()
    {
        // Called when the achievements panel closes; it re-enables the click and the garage input
        // that openAchievements turned off.
        functionEnabled = true;
        garageGUI.EnableInput(true);
    }

    public void openAchievements()
    {
        functionEnabled = false;
        garageGUI.EnableInput(false);
            
    }
}
