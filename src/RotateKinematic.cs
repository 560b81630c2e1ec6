using UnityEngine;

public class RotateKinematic : MonoBehaviour {
	public Vector3 rotateVelocity;
	
	void Start(){
	}
	
	void FixedUpdate() {
		// Adds rotateVelocity, in degrees a second, to the current Euler angles each physics step,
		// after the last MoveRotation has taken effect. The step time is already scaled, so the
		// rotation stops while paused.
		rigidbody.MoveRotation(Quaternion.Euler(rigidbody.rotation.eulerAngles + rotateVelocity * Time.deltaTime));
	}

}
