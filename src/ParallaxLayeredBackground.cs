using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the background centred on the camera at zOffset and hands each layer the camera's movement
/// for the frame.
/// </summary>
public class ParallaxLayeredBackground : MonoBehaviour {
	public float zOffset = 0; // Offset the background z for effect
	public Camera cam;
	private Transform camTransform;
	private Vector3 lastCameraPosition;
	private Transform cachedTransform;
	public GameObject[] layerObjects;
	private List<ParallaxingLayer> layers;
	private float initialCamSize;

	public float parallaxingMultiplier = 1f; // modifier to layers
	public Vector2 maxParallaxOffset = new Vector2(Mathf.Infinity, 10f); // limit parallax speed

	public bool scaleRelativeToCameraOrthoSize = true; // whether to scale this object relative to camera.orthosize (useful if using parallax bg's with dynamically zooming cameras)

	// Use this for initialization
	void Start () {


		cachedTransform = transform;
		if(cam == null ) {
			cam = Camera.main;
		} 

		if(cam == null) {
			Debug.Log("No camera found, ParallaxLayeredBackground self destroying");
			// Destroys only this component; the GameObject stays.
			Destroy(this);
			return;
		}

		camTransform = cam.transform;
		lastCameraPosition = camTransform.position;
		cachedTransform.position = new Vector3(cachedTransform.position.x, cachedTransform.position.y, zOffset);
		initialCamSize = cam.orthographicSize;
			
		layers = new List<ParallaxingLayer>();
		for(int i = 0; i < layerObjects.Length; i++) {
			ParallaxingLayer layer = layerObjects[i].GetComponent<ParallaxingLayer>();
			if(layer == null) {
				// Any layer object without a ParallaxingLayer gets one added.
				layer = layerObjects[i].AddComponent<ParallaxingLayer>();
			}
			if(layer == null) {
				Debug.Log("layer null");
			}
			layers.Add(layer);
			layer.parallaxingAmount *= parallaxingMultiplier;
			// Dividing by 1/(i+1) multiplies by i+1, so later layers get a larger cap. With 4
			// layers and a y limit of 10, layer 0 gets 2.5 and layer 3 gets 10.
			layer.maxParallaxOffset = maxParallaxOffset / (1f / (i+1f)) / layerObjects.Length;
		}
	}
	
	// Update is called once per frame
	void Update() {


		// The delta must be read before lastCameraPosition is overwritten.
		Vector3 deltaPos = camTransform.position - lastCameraPosition;
		lastCameraPosition = camTransform.position;
		foreach(ParallaxingLayer layer in layers) {
			layer.updateParallaxing(deltaPos);
		}

		cachedTransform.position = new Vector3(camTransform.position.x, camTransform.position.y, zOffset); // apply the z offset

		// apply ortho camera scalemultiplier
		if(scaleRelativeToCameraOrthoSize && cam) {
			// Scale follows zoom: when the camera's size doubles from its starting value, the
			// background is drawn twice as large.
			cachedTransform.localScale = Vector3.one * (cam.orthographicSize / initialCamSize);
		}
	}
}
