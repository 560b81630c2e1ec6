/*
 * Moves a platform object endlessly through ordered waypoints with iTween, looping back to the
 * first after the last. The waypoints are the children of pointParent, read once in Awake. Each
 * leg's tween names moveToNextPoint as its completion callback, and that callback starts the next
 * leg. Reset and the enableTween property stop motion by destroying the iTween components, then
 * restart from the initial pose at point 0.
 */
using UnityEngine;
using System.Collections;


public class MovingPlatfrom : MonoBehaviour, IResettable {
	
	private int nextPoint;
	public float movingSpeed;
	public bool tweenEnabledAtStart = true;
	
	private Vector3[] pointPositions;
	private Quaternion[] pointRotations;
	public string easyOutMode; // Sets the ease type of the tween between points. 
	public Transform pointParent; // The root parent object
	public Transform movingObject; // this will appear to move around the points.
	
	private Vector3 initPos;
	private Quaternion initRot;
	
	private bool enableTween_m = true;
	public float platformZOffset;
	
	private void Awake () {
		Transform[] pointObjects = pointParent.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren includes pointParent itself at index 0, so that entry is skipped
		// and the arrays are one shorter.
		pointPositions = new Vector3[pointObjects.Length - 1];
		pointRotations = new Quaternion[pointObjects.Length - 1];
		for(int i = 1; i < pointObjects.Length; i++){
			pointPositions[i - 1] = pointObjects[i].position;
			pointRotations[i - 1] = pointObjects[i].rotation;
		}
		// disable the point renderers
		foreach(Transform pointObject in pointObjects){
			if(pointObject.renderer != null){
				pointObject.renderer.enabled = false;
			}
			if(pointObject.collider != null){
				pointObject.collider.enabled = false;
			}
		}
		
		movingObject.position = new Vector3(movingObject.position.x, movingObject.position.y, platformZOffset);
		initPos = movingObject.position;
		initRot = movingObject.rotation;
		
		nextPoint = 0;
	}
	
	private void Start(){
		nextPoint = 0;
		// The point flattened to the platform's depth plane.
		Vector3 target = new Vector3(pointPositions[nextPoint].x, pointPositions[nextPoint].y, platformZOffset);
		float distance = Vector3.Distance(movingObject.position, target);
		// The duration is derived from distance so that speed stays constant; for example, 6 units
		// at movingSpeed 2 gives a 3-second leg.
		float tweenTime = distance / movingSpeed;
		if(tweenEnabledAtStart){
			
			iTween.MoveTo(movingObject.gameObject, iTween.Hash(
					"position", target,
					"oncomplete", "moveToNextPoint",
					"oncompletetarget", gameObject,
					"time", tweenTime,
					"easetype", easyOutMode));
			iTween.RotateTo(movingObject.gameObject, iTween.Hash(
					"rotation", pointRotations[nextPoint].eulerAngles,
					"time", tweenTime,
					"easetype", easyOutMode));
			
		}
		// This is normally a no-op when true, since enableTween_m starts true; when false, no
		// tweens exist yet and the flag is simply recorded.
		enableTween = tweenEnabledAtStart;
	}
	
	private void moveToNextPoint(){
		nextPoint++;
		// The index wraps to the first point; with 3 points, nextPoint goes from 2 to 3 and is
		// then reset to 0.
		if(nextPoint == pointPositions.Length){
			nextPoint = 0;
		}
		Vector3 target = new Vector3(pointPositions[nextPoint].x, pointPositions[nextPoint].y, platformZOffset);
		float distance = Vector3.Distance(movingObject.position, target);
		float tweenTime = distance / movingSpeed;
		
		iTween.MoveTo(movingObject.gameObject, iTween.Hash(
					"position", target,
					"oncomplete", "moveToNextPoint",
					"oncompletetarget", gameObject,
					"time", tweenTime,
					"easetype", easyOutMode));
		iTween.RotateTo(movingObject.gameObject, iTween.Hash(
					"rotation", pointRotations[nextPoint].eulerAngles,
					"time", tweenTime,
					"easetype", easyOutMode));
		
	}
	
	public void Reset()
	{
		if(movingObject.GetComponent<iTween>() != null)
		{
			iTween[] tweens = movingObject.GetComponents<iTween>();
			foreach(iTween tween in tweens)
			{
				Destroy(tween);
			}
		}
		movingObject.position = initPos;
		movingObject.rotation = initRot;
		// With the tween switched off, setting enableTween below starts the tweens itself.
		if(tweenEnabledAtStart && enableTween_m)
		{
			StartCoroutine(addTweensAfterDestroy());
		}
		// If tweenEnabledAtStart is false, this leaves the platform parked at its initial pose
		// with tweening off.
		enableTween = tweenEnabledAtStart;
	}
	
	IEnumerator addTweensAfterDestroy()
	{
		// Destroy removes components only at the end of the frame, so this waits until every
		// destroyed iTween is gone before adding new ones.
		while(movingObject.GetComponent<iTween>() != null)
		{
			yield return new WaitForSeconds(.001f);
		}
		nextPoint = 0;
		Vector3 target = new Vector3(pointPositions[nextPoint].x, pointPositions[nextPoint].y, platformZOffset);
		// The distance is measured from initPos rather than the current position, because every
		// caller has already moved the object there.
		float distance = Mathf.Abs(Vector3.Distance(initPos, target));
		float tweenTime = distance / movingSpeed;
		iTween.MoveTo(movingObject.gameObject, iTween.Hash(
				"position", target,
				"oncomplete", "moveToNextPoint",
				"oncompletetarget", gameObject,
				"time", tweenTime,
				"easetype", easyOutMode));
		iTween.RotateTo(movingObject.gameObject, iTween.Hash(
				"rotation", pointRotations[nextPoint].eulerAngles,
				"time", tweenTime,
				"easetype", easyOutMode));
	}
	
	public bool enableTween
	{
		get {return enableTween_m;}
		set
		{
			// Disabling destroys the tweens and leaves the platform where it stopped. Enabling
			// from off returns it to the initial pose and restarts at point 0, and enabling while
			// already on changes nothing.
			if(value == false)
			{
				if(movingObject.GetComponent<iTween>() != null)
				{
					iTween[] tweens = movingObject.GetComponents<iTween>();
					foreach(iTween tween in tweens)
					{
						Destroy(tween);
					}
				}
			}
			else
			{
				if(enableTween_m != value)
				{
					movingObject.position = initPos;
					movingObject.rotation = initRot;
					StartCoroutine(addTweensAfterDestroy());
				}
			}
			enableTween_m = value;
		}
	}
	
	public void SetTweenEnabled()
	{
		// This is the parameterless form of enableTween = true, so it has no effect while tweening
		// is already on.
		enableTween = true;
	}
	
}
