/*
 * Acts as a water volume for trigger contacts. A body with a Rigidbody gets waterDrag and
 * waterAngularDrag on entry, an upward acceleration for every physics step it stays inside, and
 * both drags set to zero on exit. The material's texture offset scrolls every frame.
 */
using UnityEngine;

public class Water : MonoBehaviour {

	public float waterDrag;
	public float waterAngularDrag;
	public Vector2 textureFlowingSpeed;
	public float upwardsForce;

	// Update is called once per frame
	void Update () {
		// textureFlowingSpeed is per second.
		gameObject.renderer.material.mainTextureOffset += textureFlowingSpeed * Time.deltaTime;
	}

	void OnTriggerEnter (Collider other)
	{
		if(other.gameObject.GetComponent<Rigidbody>() != null)
		{
			other.gameObject.GetComponent<Rigidbody>().drag = waterDrag;
			other.gameObject.GetComponent<Rigidbody>().angularDrag = waterAngularDrag;

			Debug.Log("Drag caused by water, affected object: " + other.gameObject.name);
		}
	}

	void OnTriggerExit (Collider other)
	{
		if(other.gameObject.GetComponent<Rigidbody>() != null)
		{
			// Drag is set to zero on exit, not to whatever the body had before it entered.
			other.gameObject.GetComponent<Rigidbody>().drag = 0;
			other.gameObject.GetComponent<Rigidbody>().angularDrag = 0;

			Debug.Log("Drag stopped on object: " + other.gameObject.name);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.GetComponent<Rigidbody>() != null)
		{
			// ForceMode.Acceleration ignores mass, so every body gains the same upwardsForce units
			// per second squared whatever its weight.
			other.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * upwardsForce, ForceMode.Acceleration);
		}
	}

}
