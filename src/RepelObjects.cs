using UnityEngine;

public class RepelObjects : MonoBehaviour {
	
	
	private Collider[] objectsHit;
	
	public float radius;
	public float force;
	public float upwardsModifier;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	    
	
	}
	/// <summary>
	/// On each physics step inside the trigger, pushes bodies along this object's up axis. The push
	/// is scaled by timeScale, so it is zero while paused.
	/// </summary>
	void OnTriggerStay(Collider other) {
	
	    if(other != null && other.gameObject.rigidbody != null) {
			other.gameObject.rigidbody.AddForce(gameObject.transform.up * force * Time.timeScale);
		}
	
	}
}
