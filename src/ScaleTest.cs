using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class ScaleTest : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnEnable ()
	{
		// The ScaleGesture on this object must be a SimpleScaleGesture, or this cast throws.
		var gesture = (SimpleScaleGesture) GetComponent<ScaleGesture> ();
		gesture.Scaled += OnScaled;
	}

	void OnDisable ()
	{
		GetComponent<ScaleGesture> ().Scaled -= OnScaled;
	}

	void OnScaled (object sender, System.EventArgs args)
	{
		Debug.Log ("Scaled");
	}
}
