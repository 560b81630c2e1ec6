/*
 * Spins target, defaulting to this transform, around one chosen axis in the given space at a
 * constant rate.
 */
using UnityEngine;

public class RotateAroundAxis : MonoBehaviour {
	public enum ROTATEAXIS {x,y,z};
	public ROTATEAXIS rotateAxis;
	public float rotateSpeed = 0f;
	public Space space;
	public Transform target;

	private float m_rotateSpeedMultiplier = 60f;
	private Vector3 rotationVector = Vector3.forward;

	// Use this for initialization
	void Start() {
		if(target == null) {
			target = transform;
		}

		switch(rotateAxis) {
			case ROTATEAXIS.x:
				rotationVector = Vector3.right;
			break;
			case ROTATEAXIS.y:
				rotationVector = Vector3.up;
			break;
			case ROTATEAXIS.z:
				rotationVector = Vector3.forward;
			break;
			default:
				Debug.Log("Invalid rotation axis.");
			break;
		}
		// Scaled once in Start, so rotateSpeed 1 becomes 60 degrees per second in Update.
		rotateSpeed *= m_rotateSpeedMultiplier;
	}

	// Update is called once per frame
	void Update() {
		target.Rotate(rotationVector, rotateSpeed * Time.deltaTime, space);
	}
}
