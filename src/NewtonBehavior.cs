/*
 * Switches a rider character between an Animator-driven pose and a physics ragdoll. Awake
 * snapshots the transform's starting parent and local pose, gathers the rigidbodies and colliders
 * returned by GetComponentsInChildren, sets one Animator flag from the current vehicle type, and
 * starts in the animated state. enableRagdoll and disableRagdoll flip those same cached bodies and
 * colliders between simulated and kinematic and toggle the Animator. giveVelocity seeds the
 * ragdoll's motion once per ragdoll episode, and the accelerate and brake methods set Animator
 * booleans so that starting one clears the other.
 */
using UnityEngine;

public class NewtonBehavior : MonoBehaviour {
	Animator newton;
	public bool useRigidbodyGravity = false;
	VEHICLETYPE bikeType;
	Rigidbody[] rigidbodies;
	Collider[] colliders;

	public bool ragdollTEST = false;
	public bool reviveTEST = false;
	Quaternion groinRotation;

	public Transform groin;
	public Transform head;


	bool velocityGiven;

	// caching transform & its values to lower GC
	private Transform groinParent;
	private Transform m_cachedTransform;
	/// <summary>
	/// Snapshot taken in Awake; disableRagdoll restores parent and local pose from it, undoing the
	/// unparenting done by enableRagdoll.
	/// </summary>
	private MelledorUtilities.TransformValues m_cachedTransformValues;

	void Awake () {
		m_cachedTransform = transform;
		m_cachedTransformValues = m_cachedTransform.ToTransformValues();

		newton = GetComponent<Animator>();
		groinParent = transform.FindChild("Armature");

		if(groin == null) {
			groin = groinParent.FindChild("body_groin");
		}

		bikeType = Singleton<GameStateManager>.Instance.currentVehicle.type;

		// Filled once here, so later ragdoll switches act only on the components present at Awake.
		rigidbodies = getRigidbodies();
		colliders = getColliders();

		groinRotation = groin.localRotation;

		newton.updateMode = AnimatorUpdateMode.Normal;
		newton.applyRootMotion = false;

		head = GameObject.FindWithTag("DriverHead").transform;

		// Must come after groin, head and the arrays are assigned, since disableRagdoll uses all
		// of them.
		disableRagdoll();

		switch(bikeType) {
			case VEHICLETYPE.enduro:
				newton.SetBool("bikeIsEnduro", true);
				break;
			case VEHICLETYPE.chimp:
				newton.SetBool("bikeIsChimp", true);
				break;
			case VEHICLETYPE.grandpa:
				newton.SetBool("bikeIsGrandPa", true);
				break;
			case VEHICLETYPE.scooter:
				newton.SetBool("bikeIsScooter", true);
				break;
			default:
				// Any other vehicle type throws here, so the Animator update below is skipped.
				throw new System.Exception("NewtonBehavior: No bike id set.");
		}

		// Advances the Animator by 0.1 seconds at once so the pose reflects the bike flag before
		// the first frame.
		newton.Update(0.1f);
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if(ragdollTEST) {
			enableRagdoll();
			ragdollTEST = false;
		} else if(reviveTEST) {
			disableRagdoll();
			reviveTEST = false;
		}
	}

	public CharacterJoint[] getJoints() {
		return gameObject.GetComponentsInChildren<CharacterJoint>();
	}

	public Rigidbody[] getRigidbodies() {
		return gameObject.GetComponentsInChildren<Rigidbody>();
	}

	public Collider[] getColliders() {
		return gameObject.GetComponentsInChildren<Collider>();
	}

	public void disableRagdoll() {
		// resetting transform to make sure newton behavior is in proper position
		m_cachedTransform.parent = m_cachedTransformValues.parent;
		m_cachedTransform.localPosition = m_cachedTransformValues.localPosition;
		m_cachedTransform.localRotation = m_cachedTransformValues.localRotation;

		newton.SetBool("ragdoll", false);

		// Velocities are cleared while the body is non-kinematic, and the body is then left
		// kinematic with gravity off so the Animator drives it.
		foreach(Rigidbody rb in rigidbodies) {
			rb.isKinematic = false;
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			rb.interpolation = RigidbodyInterpolation.None;
			rb.useGravity = false;
			rb.isKinematic = true;
		}

		foreach(Collider col in colliders) {
			col.enabled = false;
		}

		// With every cached collider off, only the head, found by tag in Awake, keeps a live
		// collider and a non-kinematic body while animated.
		head.gameObject.collider.enabled = true;
		head.gameObject.rigidbody.isKinematic = false;

		newton.enabled = true;

		groin.localRotation = groinRotation;

		// Must not detect collision with collectables
		Physics.IgnoreLayerCollision(13, 14, true);

		// Re-arms giveVelocity for the next ragdoll episode.
		velocityGiven = false;
	}

	public void enableRagdoll() {
		//Disabling parent
		m_cachedTransform.parent = null;

		newton.SetBool("ragdoll", true);

		foreach(Rigidbody rb in rigidbodies) {
			rb.isKinematic = false;
			rb.interpolation = RigidbodyInterpolation.Interpolate;
			if(useRigidbodyGravity) {
				rb.useGravity = true;
			}
		}

		foreach(Collider col in colliders) {
			col.enabled = true;
		}

		newton.enabled = false;

		// Can detect collision with collectables
		Physics.IgnoreLayerCollision(13, 14, false);
	}

	public void giveVelocity(Vector3 velocity, Vector3 angular) {
		// Acts only in ragdoll mode (Animator off) and only once until disableRagdoll resets the
		// flag; later calls are ignored.
		if(!newton.enabled && !velocityGiven) {
			foreach(Rigidbody rb in rigidbodies) {
				rb.velocity = velocity;
				rb.angularVelocity = angular;
			}
			velocityGiven = true;
		}
	}

	public void giveVelocity(Rigidbody bikeRigidbody) {
		if(!newton.enabled && !velocityGiven) {
			foreach(Rigidbody rb in rigidbodies) {

				// Each body takes the bike's velocity at that body's own world position, so the
				// bike's spin is carried over, not just its linear speed.
				rb.velocity = bikeRigidbody.GetPointVelocity(rb.transform.position);
			}
			velocityGiven = true;
		}
	}

	public void stopActions () {
		accelerateEnd();
		brakeEnd();
	}

	public void accelerateBegin() {
		brakeEnd();
		newton.SetBool("accelerate", true);
	}
	public void accelerateEnd() {
		newton.SetBool("accelerate", false);
	}
	public void brakeBegin() {
		accelerateEnd();
		newton.SetBool("brake", true);
	}
	public void brakeEnd() {
		newton.SetBool("brake", false);
	}
}
