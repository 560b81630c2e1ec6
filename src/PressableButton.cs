using UnityEngine;
using System;
using System.Collections.Generic;
/**
 * Script for adding a single button that triggers other objects to activate.
 * Should be attached to the button object and other rigidbody physics should be set (compare for example to Ramp_final_spanish prefab) 
 **/
[RequireComponent(typeof(PhysicsObject))]
public class PressableButton : MonoBehaviour, IResettable {

	public Transform button; // button maxTransform 
	public Transform stand;
	public float buttonTreshold; //activation threshold on how muchbutton must move to down from init positionE
	
	Vector3 initPos;
	Quaternion initRot;
	public bool pressableOnlyOnce = false;
	bool pressed = false;
	
	public ConfigurableJoint buttonJoint; // configurable joint for button, constraints changed on click in order for button to stay
	public Rigidbody buttonRigidbody; //rigidbody of the button, will be set kinematic if pressed once
	
	public float newPressTimeThreshold; // Time need to pass since last push to trigger on again
	public float timeCounter;
	
	public List<MonoBehaviour> objectsToActivate;
	
	void Awake(){
		// Stops the button and its stand from colliding with each other.
		Physics.IgnoreCollision(button.collider, stand.collider);
		timeCounter = 0;
		pressed = false;
		// Position is stored in local space and rotation in world space; Reset restores each in
		// the same space.
		initPos = button.localPosition;
		initRot = button.rotation;
	}
	// Update is called once per frame
	void Update () {
		// The cooldown only counts down on repeatable buttons.
		if(pressableOnlyOnce == false && timeCounter > 0) {
			timeCounter -= Time.deltaTime;
		}
		// A press is a move of more than buttonTreshold from the local rest position. With no
		// targets, nothing fires and pressed stays false.
		if(objectsToActivate != null && objectsToActivate.Count > 0 && !pressed && Vector3.Distance(button.localPosition,initPos) > buttonTreshold){
			if(pressableOnlyOnce) {
				Debug.Log("Object activated");
				// Once-only buttons are frozen and made kinematic so they stay down; pressed
				// blocks further activation until Reset.
				buttonRigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
				buttonRigidbody.isKinematic = true;
				pressed = true;
				foreach(MonoBehaviour target in objectsToActivate) {
					// Only IActivatable targets are messaged. SendMessage calls Activate on every
					// component of that GameObject.
					if(target != null && target is IActivatable) {
						target.SendMessage("Activate");
					}
				}
			} else if(timeCounter <= 0) {
				// A button held down keeps firing, once every newPressTimeThreshold seconds.
				timeCounter = newPressTimeThreshold;
				foreach(MonoBehaviour target in objectsToActivate) {
					if(target != null && target is IActivatable) {
						target.SendMessage("Activate");
					}
				}
			}
		}
	}
	
	public void Reset(){
		// Rotation stays frozen but position is freed so the button can be pressed again.
		buttonRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		timeCounter = 0;
		pressed = false;
		buttonRigidbody.isKinematic = false;
		button.localPosition = initPos;
		button.rotation = initRot;
	}
}
