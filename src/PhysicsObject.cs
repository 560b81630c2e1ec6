/*
 * Remembers a physics object's starting world pose and restores it on Reset, assigns a physics
 * material from materialType, and lets the enabled property hide and freeze the whole object.
 * Awake caches the transform, its own and child rigidbodies, colliders and renderers, so later
 * reset and enable calls act on that fixed set.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PhysicsObject : MonoBehaviour, IResettable {

	[HideInInspector]
	public int materialID;
	
	Vector3 initPosition;
	Quaternion initRotation;

	[HideInInspector]
	public Transform cachedTransform;
	[HideInInspector]
	public Rigidbody cachedRigidbody;
	[HideInInspector]
	public Rigidbody[] cachedRigidbodies;
	public bool Kinematic;
	Collider[] cachedColliders;
	Renderer[] cachedRenderers;

	public MATERIAL materialType = MATERIAL.WOOD;

	private bool mEnabled = true;

	void Awake(){
		cachedTransform = transform;

		cachedRigidbody = gameObject.GetComponent<Rigidbody>();

		cachedRigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();

		cachedColliders = gameObject.GetComponentsInChildren<Collider>();

		cachedRenderers = gameObject.GetComponentsInChildren<Renderer>();

		// Set material int
		materialID = DestructibleMaterialInfo.ID(materialType);
		
		// load physicmaterial based on materialType
		PhysicMaterial physicsMat = Resources.Load(DestructibleMaterialInfo.PHYSICSMATERIAL(materialType)) as PhysicMaterial;
		// If the material is not found, colliders keep their current material and only a log
		// message is written.
		if(physicsMat != null) {
			foreach(Collider col in gameObject.GetComponentsInChildren<Collider>()) {
				col.material = physicsMat;
			}
		} else {
			Debug.Log("Right physics material for destructible object not found. Are the physics materials located under Resources/ ?");
		}

		initPosition = cachedTransform.position;
		initRotation = cachedTransform.rotation;
	}

	public void OnCollisionEnter(Collision hit){
	}

	public void Reset(){
		foreach(Rigidbody rb in cachedRigidbodies) {
			// The Kinematic field decides the state after reset; velocities are cleared only for
			// bodies left non-kinematic.
			rb.isKinematic = Kinematic;
			if(!Kinematic) {
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;
			}
		}

		cachedTransform.position = initPosition;
		cachedTransform.rotation = initRotation;
	}
	/// <summary>
	/// This property hides Behaviour.enabled, so through a PhysicsObject reference it toggles
	/// colliders, renderers and rigidbodies rather than the component; setting the current value
	/// does nothing.
	/// </summary>
	public bool enabled {
		set {
			if (mEnabled != value) {
				mEnabled = value;
				enableColliders(value);
				enableRenderers(value);
				enableRigidbodies(value);
			}
		}
		get {
			return mEnabled;
		}
	}

	private void enableColliders(bool b) {
		foreach(Collider col in cachedColliders) {
			col.enabled = b;
		}
	}

	private void enableRenderers(bool b) {
		foreach(Renderer rend in cachedRenderers) {
			rend.enabled = b;
		}
	}

	private void enableRigidbodies(bool b) {
		foreach(Rigidbody rb in cachedRigidbodies) {
			// Disabling puts bodies to sleep and makes them kinematic; enabling restores the
			// Kinematic choice rather than forcing simulation.
			if(!b) {
				rb.Sleep();
				rb.isKinematic = true;
			} else {
				rb.isKinematic = Kinematic;
			}
			rb.detectCollisions = b;
		}
	}
}
