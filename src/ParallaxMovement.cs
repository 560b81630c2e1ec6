/*
 * Shifts this object by a fraction of the camera's movement each frame, giving a parallax depth
 * effect.
 */
using UnityEngine;

public class ParallaxMovement : MonoBehaviour {
	public Camera cam;
	private Vector3 lastCameraPosition;

	public float xAmount;
	public float yAmount;

	public float zOffset;

	// Use this for initialization
	void Start () {
		cam = GameObject.Find("Camera").camera;
		lastCameraPosition = cam.transform.position;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, zOffset);
	}
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 deltaPos = cam.transform.position - lastCameraPosition;
		// With xAmount 0.25 and the camera moving 4 units in x, the object moves 3, so on screen
		// it drifts 1 unit back.
		Vector3 positionOffset = new Vector3(deltaPos.x * (1f-xAmount), deltaPos.y * (1f-yAmount), 0);
		transform.position += positionOffset;
		lastCameraPosition = cam.transform.position;

	}
}
