using UnityEngine;

public class RotateKinematic : MonoBehaviour {
	public Vector3 rotateVelocity;
	
	void Start(){
	}
	
	void Update() {
		// Adds rotateVelocity, in degrees, to the current Euler angles each frame. The extra
		// timeScale factor stops the rotation while paused.
		Quaternion deltaRotation = Quaternion.Euler(rigidbody.rotation.eulerAngles + rotateVelocity * Time.deltaTime * Time.timeScale);
		rigidbody.MoveRotation(deltaRotation);
	}

}
