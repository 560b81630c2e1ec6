/*
 * Destroys any object that collides with this one or enters its trigger.
 */
using UnityEngine;

public class DestroyGameObjectOnTouch : MonoBehaviour {

	void OnCollisionEnter(Collision other)
	{
		Destroy(other.gameObject);
	}
	
	void OnTriggerEnter(Collider other)
	{
		Destroy(other.gameObject);
	}
}
