/*
 * Implements an explosive that pushes and damages nearby objects and reports hits on objects
 * tagged LeftWheel, RightWheel or DriverHead to the LevelManager. A damage event plays a warning
 * animation and schedules Activate after a real-time delay, while a destroy event calls Activate
 * at once. Activate gathers targets through InitAffectedObjects, applies impulse forces and
 * distance-scaled damage, then kills its own Destructible. The exploded flag allows a single
 * explosion until Reset clears it and cancels any pending delayed activation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MelledorUtilities.MelledorGameObjectExtensions;

[RequireComponent(typeof(Destructible))]
public class TNT : MonoBehaviour, IActivatable, IResettable {
	public float explosionForce = 30.0f;
	public float explosionForceRadius = 15.0f;
	/// <summary>
	/// Distance from the centre within which a tagged wheel or driver head counts as hit; only
	/// colliders already inside explosionForceRadius are checked, so a larger value adds nothing.
	/// </summary>
	public float killRadius;
	public float upwardsModifier = 1.0f;
	public float onDamagedExplodeDelay = 2.5f;
	public float destructibleDamage = 10.0f;
	
	//Private variables
	private List<Rigidbody> affectedRigidbodies = new List<Rigidbody>();
	private List<Destructible> affectedDestructibles = new List<Destructible>();
	
	/// <summary>
	/// Set by the first Activate call, so later calls from repeated damage or from a destroy event
	/// raised during the explosion do nothing until Reset.
	/// </summary>
	private bool exploded;
	
	public ParticleSystem parSys;
	
	private LevelManager lvlMgr;
	
	//Animations
	public iTweenEvent aboutToExplodeAnimation;
	
	//Visuals
	public SpriteRenderer spriteRenderer;
	
	
	private Destructible cachedDestructible;
	private PhysicsObject cachedPhysObject;
	
	/// <summary>
	/// Recomputed by every InitAffectedObjects call and read by Activate right after it.
	/// </summary>
	private bool leftWheelAffected = false;
	private bool rightWheelAffected = false;
	private bool headAffected = false;
	

	// Use this for initialization
	void Start () {
		lvlMgr = GameObject.FindWithTag("LevelManager").GetComponent<LevelManager>();
		parSys = transform.gameObject.GetComponentInChildren<ParticleSystem>();
		cachedDestructible = transform.gameObject.GetComponent<Destructible>();
		cachedPhysObject = transform.gameObject.GetComponent<PhysicsObject>();
	}
	
	#region Event functions
	
	void OnEnable() {
		// OnEnable runs before Start, so the component is fetched here as well; the handlers need
		// it before Start would assign it.
		cachedDestructible = transform.gameObject.GetComponent<Destructible>();
		cachedDestructible.Destroyed += OnDestroyed;
		cachedDestructible.Damaged += OnDamaged;
	}
	
	void OnDisable() {
		cachedDestructible.Destroyed -= OnDestroyed;
		cachedDestructible.Damaged -= OnDamaged;
	}
	
	#endregion

	
	#region Functions
	
	public void Activate() {
		if(!exploded) {
			exploded = true;
			
			Singleton<AudioManager>.Instance.playTNT();
			
			if(parSys != null) {
				parSys.enableEmission = true;
				parSys.Play();
			}
			
			InitAffectedObjects();
			
			foreach(Rigidbody rigid in affectedRigidbodies) {
				// Impulse mode applies the whole force at once, centred on this object's cached
				// transform.
				rigid.AddExplosionForce(explosionForce, cachedPhysObject.cachedTransform.position, explosionForceRadius, upwardsModifier, ForceMode.Impulse);
			}
			foreach(Destructible dest in affectedDestructibles) {
				// Damage falls off with inverse distance: with destructibleDamage 10, a target 2
				// units away takes 5 and one 0.5 units away takes 20.
				float distance = Vector3.Distance(cachedPhysObject.cachedTransform.position, dest.cachedPhysicsObject.cachedTransform.position);
				dest.Damage(destructibleDamage/distance);
			}
			
			
			
			if(leftWheelAffected){
				lvlMgr.OnLeftWheelDamaged();
			}
			if(rightWheelAffected){
				lvlMgr.OnRightWheelDamaged();
			}
			if(headAffected){
				lvlMgr.HeadHit();
			}
			// Dies only after targets are gathered and damaged; any Activate this triggers returns
			// at once because exploded is already set.
			cachedDestructible.Die();
		}
	}
	
	/// <summary>
	/// Refills the target lists and hit flags from every collider in the explosion sphere, handling
	/// each GameObject at most once.
	/// </summary>
	void InitAffectedObjects() {
		//First clear the current lists
		affectedRigidbodies.Clear();
		affectedDestructibles.Clear();
		
		leftWheelAffected = false;
		rightWheelAffected = false;
		headAffected = false;
		
		List<GameObject> allObjects = new List<GameObject>();
		
		Collider[] cols = Physics.OverlapSphere(cachedPhysObject.cachedTransform.position, explosionForceRadius);
		
		if(cols != null) {
			
			foreach(Collider col in cols) {
				if(col.gameObject.tag == "LeftWheel"){
					// The kill check measures to the collider's transform position, not to its
					// closest point.
					if(Vector3.Distance(cachedPhysObject.cachedTransform.position, col.transform.position) < killRadius){
					leftWheelAffected = true;
					}
				}
				if(col.gameObject.tag == "RightWheel"){
					if(Vector3.Distance(cachedPhysObject.cachedTransform.position, col.transform.position) < killRadius){
					rightWheelAffected = true;
					}
				}
				if(col.gameObject.tag == "DriverHead"){
					if(Vector3.Distance(cachedPhysObject.cachedTransform.position, col.transform.position) < killRadius){
					headAffected = true;
					}
				}
				
				// allObjects keeps a GameObject whose rigidbody was already taken, directly or as
				// an ancestor, from being processed twice.
				if(!allObjects.Contains(col.gameObject)) {
					allObjects.Add(col.gameObject);
					
					if(col.rigidbody) {
						//Only rigidbodies that are not kinematic are affected
						if(!col.rigidbody.isKinematic) {
							affectedRigidbodies.Add(col.rigidbody);
						}
						
						// Destructibles are collected even on kinematic bodies, and this TNT's own
						// Destructible is excluded so it never damages itself.
						Destructible dest = col.gameObject.GetComponent<Destructible>();
						if(dest != null && dest != cachedDestructible && !affectedDestructibles.Contains(dest)) {
							affectedDestructibles.Add(dest);
						}
					}
					
					//Get the rigidbody of the collider's parent
					Rigidbody rigid = col.gameObject.GetComponentInAncestor<Rigidbody>();
					// Skipped if that ancestor's object was already handled through its own
					// collider or through another child.
					if(rigid != null && !allObjects.Contains(rigid.gameObject)) {
						//Only rigidbodies that are not kinematic are affected
						if(!rigid.isKinematic) {
							affectedRigidbodies.Add(rigid);
						}
											
						Destructible dest = rigid.gameObject.GetComponent<Destructible>();
						if(dest != null && dest != cachedDestructible && !affectedDestructibles.Contains(dest)) {
							affectedDestructibles.Add(dest);
						}
						
						allObjects.Add(rigid.gameObject);
					}
				}
			}
		}
	}

	
	public void ActivateWithDelay(float time) {
		StartCoroutine(ActivateWithDelayRoutine(time));
	}
	
	IEnumerator ActivateWithDelayRoutine(float time) {
		float startTime = Time.realtimeSinceStartup;
		// Waits in real time, so the delay still runs out when Time.timeScale is zero or slowed.
		while(startTime+time > Time.realtimeSinceStartup) {
			yield return null;
		}
		Activate();
	}
	
	#endregion

	
	#region Event listeners
	
	//When the health of the destructible reahces zero
	public void OnDestroyed(object sender, EventArgs args) {
		Activate();
	}
	
	public void OnDamaged(object sender, EventArgs args) {
		aboutToExplodeAnimation.Play();
		// Each damage event starts another countdown; the first to finish explodes and the rest
		// find exploded already set.
		ActivateWithDelay(onDamagedExplodeDelay);
	}	
	
	public void Reset() {
		aboutToExplodeAnimation.Stop();
		spriteRenderer.renderer.material.color = Color.white;
		
		if(parSys != null) {
			parSys.Stop();
			parSys.Clear();
		}
		
		// Cancels pending delayed activations so a reset charge does not explode later; clearing
		// exploded re-arms Activate.
		StopAllCoroutines();
		exploded = false;
	}
	
	#endregion
	
	
	#region Editor functions
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, explosionForceRadius);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, killRadius);
	}
	
	#endregion


	#region IActivatable implementation
	
	public bool IsActive ()
	{
		throw new NotImplementedException ("IActivateable.IsActive has not been implemented!");
	}

	public void Deactivate ()
	{
		throw new NotImplementedException ("IActivateable.Deactivate has not been implemented!");
	}

	public void Toggle ()
	{
		throw new NotImplementedException ("IActivateable.Toggle has not been implemented!");
	}

	public void Toggle (bool active)
	{
		throw new NotImplementedException ("IActivateable.Toggle(bool) has not been implemented!");
	}

	public void SetActivatable (bool activatable)
	{
		throw new NotImplementedException ("IActivateable.SetActivatable(bool) has not been implemented!");
	}

	public bool IsActivatable ()
	{
		throw new NotImplementedException ("IActivateable.IsActivatable has not been implemented!");
	}
	
	#endregion
}
