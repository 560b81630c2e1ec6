using UnityEngine;

public class BridgeBehaviour : MonoBehaviour {
	public float breakForce;
	public float breakTorque;
	
	private HingeJoint[] pieces;

	// Use this for initialization
	void Start () {
		//gets all pieces 
		pieces = this.gameObject.GetComponentsInChildren<HingeJoint>();
		//set maximum force and torque on joints, except for the left and rightmost pieces
		for (int i = 1; i < pieces.Length-1; i++) {
			pieces[i].breakForce = breakForce;
			pieces[i].breakTorque = breakTorque;
		}
	}
}
