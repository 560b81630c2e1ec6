using UnityEngine;

public class GarageBackgroundAppleBehavior : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnTriggerEnter()
	{
		// Destroying the GameObject also removes this component, so the second call adds nothing.
		Destroy(gameObject);
		Destroy(this);
	}
}
