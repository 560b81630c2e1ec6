/*
 * Collects a garage apple when a click's ray hits this exact object. It bursts particles, hides
 * every renderer after the first, adds one apple to GameStateManager, plays a sound and removes
 * this component.
 */
using UnityEngine;

public class GarageAppleBehavior : MonoBehaviour
{
	public GarageGUI ui;
	private GameStateManager gd;
	public Camera cam;
	public bool functionEnabled = true;

	// Use this for initialization
	void Start()
	{
		cam = Camera.main;
	}

	// Update is called once per frame
	void Update()
	{
		if (functionEnabled && Input.GetMouseButtonDown(0) && cam.enabled)
		{
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 200) && hit.transform.gameObject == gameObject)
			{
				particleSystem.enableEmission = true;
				particleSystem.Emit(100);
				Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
				for (int i = 0; i < renderers.Length; i++)
				{
					if (i > 0)
					{
						renderers[i].enabled = false;
					}
				}
				Singleton<GameStateManager>.Instance.apples++;
				Singleton<AudioManager>.Instance.playApple();
				// Destroying only this component leaves the object and its particles in place but
				// stops it being collected twice.
				Destroy(this);
			}
		}

	}

	void OnCollisionEnter()
	{
		// Any collision removes the component, so an apple that has touched something can no
		// longer be clicked.
		Destroy(this);
	}
}
