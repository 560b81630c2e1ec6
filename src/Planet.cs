/*
 * Spins a rigidbody at a fixed Euler rate and, each physics step, accelerates every other
 * rigidbody with a collider inside a sphere of radius range. Positive gravityMagnitude pushes
 * bodies away and negative pulls them in.
 */
using UnityEngine;
using System.Collections.Generic;

public class Planet : MonoBehaviour {
	static Color PULLGRAVITY = Color.red;
	static Color PUSHGRAVITY = Color.blue;
	const float MAXGRAVITYMAGNITUDE = 15;

	public Vector3 rotateVelocity;
	public float range = 1000;
	public float gravityMagnitude = 10;
	float gravityMultiplier = 500;

	void Awake() {
		// Only the upper bound is clamped; the gizmo colours assume values between -15 and 15.
		if(gravityMagnitude > MAXGRAVITYMAGNITUDE) {
			gravityMagnitude = MAXGRAVITYMAGNITUDE;
		}
	}

	void Update() {
		rigidbody.MoveRotation(Quaternion.Euler(rigidbody.rotation.eulerAngles + rotateVelocity * Time.deltaTime));
	}

	void FixedUpdate () {
		Collider[] colliders = Physics.OverlapSphere(transform.position, range);

		List<Rigidbody> attractedBodies = new List<Rigidbody>();
		foreach(Collider col in colliders) {
			Rigidbody otherBody = col.attachedRigidbody;

			// Dont apply gravity twice to Rigidbody
			if(otherBody != null && otherBody != rigidbody && !attractedBodies.Contains(otherBody)) {
				attractedBodies.Add(otherBody);

				Vector3 forceVector = transform.position - col.transform.position;

				// The acceleration scales as 1/distance: gravityMagnitude 10 at 50 units gives 10
				// * 500 / 50 = 100 units/s², directed away from the planet.
				otherBody.AddForce(forceVector / forceVector.sqrMagnitude * -gravityMagnitude * gravityMultiplier, ForceMode.Acceleration);


			}
		}
	}

	void OnDrawGizmos() {
		// Lerp factor maps -15 to red, 0 to halfway and 15 to blue.
		Color color = Color.Lerp(PULLGRAVITY, PUSHGRAVITY, (gravityMagnitude + MAXGRAVITYMAGNITUDE) / (MAXGRAVITYMAGNITUDE + MAXGRAVITYMAGNITUDE));
		
		color.a = Mathf.Abs(gravityMagnitude) / MAXGRAVITYMAGNITUDE;
		Gizmos.color = color;
		Gizmos.DrawWireSphere(transform.position, range / 3f);

		color.a = Mathf.Abs(gravityMagnitude) / (MAXGRAVITYMAGNITUDE + 15);
		Gizmos.color = color;
		Gizmos.DrawWireSphere(transform.position, 2 * range / 3f);

		color.a = Mathf.Abs(gravityMagnitude) / (MAXGRAVITYMAGNITUDE + 30);
		Gizmos.color = color;
		Gizmos.DrawWireSphere(transform.position, range);
	}
}
