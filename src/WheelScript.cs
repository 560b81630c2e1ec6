/*
 * Tracks the objects a wheel's collider is touching and switches that collider's physics material
 * between a default and a pushing material. The wheel counts as pushing when it touches more than
 * one object and these include both something on the PhysicsObject layer and something on another
 * layer. Every collision enter and exit re-evaluates this.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WheelScript : MonoBehaviour {
	public ParticleSystem accelerateParSysPrefab;
	public bool leftWheel;
	public PhysicMaterial defaultWheelPhysicsMaterial;
	public PhysicMaterial pushingPhysicsMaterial;
	public List<GameObject> collidingObjects = new List<GameObject>();

	public bool inCollision 
	{ 
		get{return collidingObjects.Count > 0;} 
	}

	private Collider cachedCollider;
	private PhysicMaterial mCurrentPhysicsMaterial;
	public bool onRail;

	/// <summary>
	/// The setter writes to the collider only when the value changes. Awake seeds it from the
	/// collider's own material.
	/// </summary>
	public PhysicMaterial currentPhysicsMaterial
	{
		get { return mCurrentPhysicsMaterial; }
		set
		{
			if(mCurrentPhysicsMaterial != value)
			{
				mCurrentPhysicsMaterial = value;

				if(cachedCollider != null)
				{
					cachedCollider.material = value;
				}
			}
		}
	}

	private int physicsObjectLayer;
	public float radius;

	void Awake()
	{
		physicsObjectLayer = LayerMask.NameToLayer("PhysicsObject");
		cachedCollider = gameObject.collider;
		currentPhysicsMaterial = cachedCollider.material;
		// Requires a SphereCollider on the same object; its radius is copied once here.
		radius = transform.GetComponent<SphereCollider>().radius;
	}

	void OnCollisionEnter(Collision hit) {
		// The list holds each GameObject at most once, even if it makes several contacts.
		if(!collidingObjects.Contains(hit.gameObject))
		{
			collidingObjects.Add(hit.gameObject);
		}

		determinePhysicsMaterial();
	}

	void OnCollisionExit(Collision other)
	{
		if(collidingObjects.Contains(other.gameObject))
		{
			collidingObjects.Remove(other.gameObject);
		}

		determinePhysicsMaterial();
	}

	private void determinePhysicsMaterial()
	{
		if(isWheelPushing())
		{
			currentPhysicsMaterial = pushingPhysicsMaterial;
		}
		else
		{
			currentPhysicsMaterial = defaultWheelPhysicsMaterial;
		}
	}

	//If wheel is in collision with more than number of colliders than one
	//and one of the collider is considered physics object
	//then we're pushing
	private bool isWheelPushing()
	{
		bool containsPhysicsObject = false;
		bool containsNonPhysicsObject = false;

		// Example: touching ground on another layer and a crate on PhysicsObject returns true;
		// touching only two crates returns false, and a single contact always returns false.
		if(collidingObjects.Count > 1)
		{
			if(collidingObjects.Any (item => (item.layer == physicsObjectLayer)))
				containsPhysicsObject = true;

			if(collidingObjects.Any (item => (item.layer != physicsObjectLayer)))
				containsNonPhysicsObject = true;
		}

		return containsPhysicsObject && containsNonPhysicsObject;
	}
}
