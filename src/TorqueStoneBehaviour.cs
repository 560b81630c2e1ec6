/*
 * Forces a rigidbody to spin about z at ANGULARVELOCITY each physics step while its parent's first
 * child exists.
 */
using UnityEngine;

public class TorqueStoneBehaviour : MonoBehaviour {

	public float ANGULARVELOCITY;
	private Transform trigger;
	
	// Use this for initialization
	void Start () {
		trigger = gameObject.transform.parent.GetChild(0);
	}
	
	void FixedUpdate () {
		if(trigger != null){
			gameObject.rigidbody.angularVelocity = new Vector3(0,0,ANGULARVELOCITY);
		}
	}
}
