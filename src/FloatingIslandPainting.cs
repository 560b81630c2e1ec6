/*
 * Makes the floating-island painting in the garage act as a portal. A left click whose ray from
 * the garage camera hits this object or a child turns the garage camera off, turns the island
 * camera on and switches garage GUI input off.
 */
using UnityEngine;

public class FloatingIslandPainting : MonoBehaviour
{
	public GameObject garageCamGO;
	public GameObject fICamGO;
	public GarageGUI garageGUI;
	private Camera garageCam;
	private Camera floatingIslandCam;

	public bool functionEnabled = true;

	// Use this for initialization
	void Start()
	{
		// Cameras left unset in the inspector are found by object name; if a lookup throws, click
		// handling is switched off rather than failing later in Update.
		try
		{
			if (garageCamGO == null)
			{
				garageCam = GameObject.Find("Garage Camera").camera;
			}
			else if (garageCamGO)
			{
				garageCam = garageCamGO.camera;
			}
			if (fICamGO == null)
			{
				floatingIslandCam = GameObject.Find("FloatingIslandCamera").camera;
			}
			else
			{
				floatingIslandCam = fICamGO.camera;
			}
		}
		catch(System.Exception)
		{
			functionEnabled = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (functionEnabled && Input.GetMouseButtonDown(0))
		{
			Debug.Log("FLOATINGISLAND Raycast");
			Ray ray = garageCam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 200))
			{
				Debug.Log("FLOATINGISLAND Ray hitted " + hit.transform.gameObject.ToString());
				if (hit.transform.gameObject.transform.IsChildOf(transform))
				{
					GoToIsland();
				}
			}
		}
	}

	void OnMouseClick()
	{
		Debug.Log("FLOATINGISLAND OnMouseClick()");
		if (functionEnabled)
		{
			GoToIsland();
		}
	}

	private void GoToIsland()
	{		
		Debug.Log("FLOATINGISLAND GoToIsland()");
		// Cleared first so further clicks do nothing until something sets functionEnabled again.
		functionEnabled = false;
		garageCam.enabled = false;
		floatingIslandCam.enabled = true;
		garageGUI.EnableInput(false);
	}
}
