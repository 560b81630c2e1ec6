using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelledorUtilities;

public class BikeControl : MonoBehaviour {

    public enum Side
    {
        Left,
        Right
    }

    public enum Axis
    {
        Horizontal,
        Vertical
    }

    //Maximum angular velocity of the root body after reset
	private float maxAngularVelocity = 100;
	
	//velocity constant for turning the sprites
	private Vector3 TURNRIGHTVECTOR = new Vector3(0, 0, 0);
	private Vector3 TURNLEFTVECTOR = new Vector3(0, 180, 0);
	
	public NewtonBehavior newtonScript;
	
	public Transform exhaust;
	private ParticleSystem exhaustParSys;
	
	public Transform frontSuspensionCover;
	
	//--------------------------------------------------
	//-----------------ASSETS
	//--------------------------------------------------
	
	public Transform root; //the root transform
	public Transform leftWheel; //left wheel
	public Transform rightWheel; //right wheel
	public Transform bodyRoot; //body root transform
	public Transform body; //body
	public Transform leftVerticalAxel; //left wheel vertical motion
	public Transform rightVerticalAxel; //right wheel vertical motion
	public Transform leftHorizontalAxel; //left wheel horizontal motion
	public Transform rightHorizontalAxel; //right wheel horizontal motion
	public Transform leftWheelFixedJoint; //left wheel connects to this
	public Transform rightWheelFixedJoint; //right wheel connects to this
	public Transform frontSuspension; //used for suspensionmapping
	public Transform backSuspension; //used for suspensionmapping
	public Transform backSuspensionJoint; //back end of suspension
	public Transform frontSuspensionJoint; //frontend end of suspension
	public Transform additionalBackSuspension; //used for suspensionmapping
	public Transform additionalBackSuspensionJoint; //back end of suspension

	public GameObject bodyColliderRootGo;
	private ColliderUtility bodyColliderUtility;
	
	public Transform driver;
	public Transform head;
	
	private Rigidbody[] cachedRigidbodies; //all rigidbodies are cached after start or reset (when spawning mc)
	
	//--------------------------------------------------
	//------------ONGUI-UPDATED BIKE VARIABLES
	//--------------------------------------------------
	//Angular velocity that wheel is forced to adhere to
	public float wheelMaxAngularVelocity; 

	//velocity constants for accelaration
	public float accelarationTargetVelocity;
	public float acceleratingTorque;
	//velocity constants for braking
	public float brakingTorque;
	//velocity constants for rotating the body
	public float bodyRotateTargetVelocity;
	public float bodyRotateTorque;
	
	//these are prefab values:
	//main suspension
	//suspension X axis variables
	public float suspensionDistanceLimitX;
	public float suspensionBouncinessX;
	public float suspensionSpringX;
	public float suspensionDampingX;
	//suspension Y axis variables
	public float suspensionDistanceLimitY;
	public float suspensionBouncinessY;
	public float suspensionSpringY;
	public float suspensionDampingY;
	
	//Time that it takes to turn around (from left view to right view).
	//This value is used to determine the speed of the turn animation
	public float bodyTurnTime;
	
	//Offset position for the mass center of the bike
	public Vector3 centerOfMassOffset;
	//The center set in Awake (computed center plus offset), put back by Reset
	private Vector3 centerOfMassAtAwake;
	
	//Is the bike turned to the right?
	public bool turned;
	
	//Is the bike a twoWD
	public bool twoWD;

	//Main suspension distances are mutliplied by this to compensate scaling
	public float axelDistanceModifier ;
	
	public SpecialGravityObject gravity;
	
	public float accelerationCounterTorque;
	
	//Speed of the wheel driving the bike (in case of twoWD bikes)
	public float drivingWheelVelocity;
	
	public bool suspensionMappingOn;
	
	private static readonly Vector3 DefaultRootInertiaTensor = Vector3.one;
	
	//the reference to motorcycle will be destroyed
	private bool mGarageDummy = false;
	public bool garageDummy
	{
		get
		{
			return mGarageDummy;
		}
		set 
		{
			mGarageDummy = value;
			if (mGarageDummy)
			{
				OnGarageDummySet();
			}
		}
	}
	
	private void OnGarageDummySet()
	{
		// Removes the gameplay-only parts so the bike becomes a static model for the garage.
		HeadScript oldHead = head.GetComponent<HeadScript>();
		if (oldHead)
		{
			Destroy(oldHead);
		}
		if (newtonScript)
		{
			// DestroyImmediate is used where the object must be gone right away, before the axels,
			// joints and rigidbodies below are removed.
			DestroyImmediate(newtonScript);
		}
		
		DestroyImmediate(driver.gameObject);

		WheelScript oldLeftWheel = leftWheel.GetComponent<WheelScript>();
		if (oldLeftWheel)
		{
			Destroy(oldLeftWheel);
		}
		
		WheelScript oldRightWheel = rightWheel.GetComponent<WheelScript>();
		if (oldRightWheel)
		{
			Destroy(oldRightWheel);
		}
		
		// FindChild returns null when a wheel has no "crushing detector" child, and then this line
		// throws.
		leftCrushDetector = leftWheel.FindChild("crushing detector").GetComponent<CrushDetection>();
		rightCrushDetector = rightWheel.FindChild("crushing detector").GetComponent<CrushDetection>();
		if (leftCrushDetector)
		{
			Destroy(leftCrushDetector);
		}
		if (rightCrushDetector)
		{
			Destroy(rightCrushDetector);
		}
		
		BikeStunts bikeStunts = root.GetComponent<BikeStunts>();
		if (bikeStunts)
		{
			Destroy(bikeStunts);
		}
		
		if (exhaust)
		{
			Destroy(exhaust.gameObject);
		}
		
		Transform minimapMarker = bodyRoot.FindChild("MiniMapMarker");
		if (minimapMarker) 
		{
			Destroy(minimapMarker.gameObject);
		}
		
		DestroyImmediate(rightHorizontalAxel.gameObject);
		DestroyImmediate(leftHorizontalAxel.gameObject);
		DestroyImmediate(rightVerticalAxel.gameObject);
		DestroyImmediate(leftVerticalAxel.gameObject);
		DestroyImmediate(leftWheelFixedJoint.gameObject);
		DestroyImmediate(rightWheelFixedJoint.gameObject);
		
		// The drive joints are removed before the rigidbodies because Unity refuses to remove a
		// Rigidbody that a joint still depends on.
		DestroyImmediate(leftDriveJoint);
		DestroyImmediate(rightDriveJoint);
		
		// Rigidbodies are gathered again after the immediate destroys, so bodies on objects that
		// were already removed are not included.
		cachedRigidbodies = gameObject.GetAllComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in cachedRigidbodies)
		{
			Destroy(rb);
		}
	} 
	
	void Awake()
    {
		//the original distance between the wheels is how the center
		//of gravity current offset gets scaled
		axelDistanceModifier = Vector3.Distance(rightWheel.position, leftWheel.position);
		cachedRigidbodies = gameObject.GetAllComponentsInChildren<Rigidbody>();
		
		gravity = gameObject.GetComponent<SpecialGravityObject>();
		
		//Ignore the collisions between the wheels and the head
        Physics.IgnoreCollision(leftWheel.GetComponent<Collider>(), rightWheel.GetComponent<Collider>());
        Physics.IgnoreCollision(head.GetComponent<Collider>(), rightWheel.GetComponent<Collider>());
        Physics.IgnoreCollision(head.GetComponent<Collider>(), leftWheel.GetComponent<Collider>());
		
        //Disable driver colliders (head will be left)
        Collider[] driverColliders = driver.GetComponentsInChildren<Collider>();
		
		// StartCoroutine runs the coroutine at once up to its first yield, so the body colliders
		// of ColliderInfos that are already initialized get set up before the lines below run.
		StartCoroutine(InitializeBodyCollidersAfterInitialized());
		
        foreach(Collider c in driverColliders)
        {
            c.enabled = false;
        }

        // The head collider is turned back on after all driver colliders are disabled, so it is
        // the only driver collider left active.
        head.collider.enabled = true;
		root.rigidbody.maxAngularVelocity = 10000f;
		//set the mc's center of gravity
        rigidbody.centerOfMass += centerOfMassOffset;
        centerOfMassAtAwake = rigidbody.centerOfMass;

        //JointDrive describes the configuration of how angular velocity motor drives the bike
        leftDriveJoint = leftWheel.GetComponent<ConfigurableJoint>();
        rightDriveJoint = rightWheel.GetComponent<ConfigurableJoint>();
        leftDrive = new JointDrive();
        rightDrive = new JointDrive();

        leftDrive.mode = JointDriveMode.None;
        rightDrive.mode = JointDriveMode.None;
		
		leftDrive.maximumForce = acceleratingTorque;
		rightDrive.maximumForce = acceleratingTorque;
		
		// Until Brake or Reset changes it, the drive targets accelarationTargetVelocity with the
		// mode set to None.
		leftDriveJoint.targetAngularVelocity = new Vector3(0, 0, 1 * accelarationTargetVelocity);
        rightDriveJoint.targetAngularVelocity = new Vector3(0, 0, 1 * accelarationTargetVelocity);
		
        leftDriveJoint.angularYZDrive = leftDrive;
        rightDriveJoint.angularYZDrive = rightDrive;	
		
        UpdateSuspensionJoints();

        turned = false;
        drivingWheelVelocity = 0f;
		
		//turn on interpolation to patch rotation choppiness
		//(done in awake since the bike can be spawned many times)
		gameObject.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		leftHorizontalAxel.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		leftVerticalAxel.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		leftWheel.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		rightHorizontalAxel.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		rightVerticalAxel.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		rightWheel.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		
		
		//set initial positions
		leftWheelPos = leftWheel.localPosition;
		rightWheelPos = rightWheel.localPosition;
		
		backSuspensionJointPos = backSuspensionJoint.position;
		frontSuspensionJointPos = frontSuspensionJoint.position;
		initialBackSuspensionDistance = Vector3.Distance(leftWheel.position, backSuspensionJoint.position);
		initialFrontSuspensionDistance = Vector3.Distance(rightWheel.position, frontSuspensionJoint.position);
		
		newtonScript = driver.gameObject.GetComponent<NewtonBehavior>();
		
		if (additionalBackSuspension) {
			initialAdditionalBackSuspensionDistance = Vector3.Distance(leftWheel.position, additionalBackSuspensionJoint.position);
			additionalBackSuspensionJointPos = additionalBackSuspensionJoint.position;
		}
		
		rootRigidbody = root.rigidbody;
		// The inertia tensor is forced to a fixed value instead of the one Unity derives from the
		// colliders, so rotation response does not depend on the body collider shapes.
		rootRigidbody.inertiaTensor = DefaultRootInertiaTensor;
		rightWheelRigidbody = rightWheel.rigidbody;
		leftWheelRigidbody = leftWheel.rigidbody;
		
		leftWheelInitialPosition = leftWheel.localPosition;
		rightWheelInitialPosition = rightWheel.localPosition;
		
		leftWheelScript = leftWheel.GetComponent<WheelScript>();
		rightWheelScript = rightWheel.GetComponent<WheelScript>();
		
		// WHEELRADIUS keeps its inspector value when the wheel has no SphereCollider. Accelerate
		// divides by it, so it must not be zero.
		if(rightWheel.GetComponent<SphereCollider>())
			WHEELRADIUS = rightWheel.GetComponent<SphereCollider>().radius; 
		else
			Debug.Log("No sphere collider detected in wheels!");
		
		exhaustParSys = exhaust.GetComponent<ParticleSystem>();
		
		bodyColliderUtility = bodyColliderRootGo.GetOrAddComponent<ColliderUtility>();
		// Body-to-wheel collision ignoring is applied again every time the body colliders are
		// enabled.
		bodyColliderUtility.onCollidersEnabled.Add(new EventDelegate(IgnoreBodyWheelCollisions));
	}
	
	public void IgnoreBodyWheelCollisions()
	{
		bodyColliderUtility.IgnoreCollisions(true, leftWheel);
		bodyColliderUtility.IgnoreCollisions(true, rightWheel);
	}
	
	public void SetBodyCollidersTrigger(bool isTrigger)
	{
		// The second argument is the negation of isTrigger, so making the colliders solid passes
		// true and making them triggers passes false.
		bodyColliderUtility.ExecuteAction(c => {c.isTrigger = isTrigger;}, !isTrigger);
		// Changing colliders makes Unity recompute the inertia tensor, so the fixed value is
		// applied again after every trigger switch.
		rootRigidbody.inertiaTensor = DefaultRootInertiaTensor;
	}
	
	private IEnumerator InitializeBodyCollidersAfterInitialized()
	{
        if (bodyColliderRootGo == null)
        {
            yield break;
        }
		ColliderInfo[] ci = bodyColliderRootGo.GetComponentsInChildren<ColliderInfo>();
		
		foreach (ColliderInfo individualColliderInfo in ci)
		{
			float initializeWaitStartTime = Time.realtimeSinceStartup;
			// Waits for each ColliderInfo to report isInitialized, but gives up after one second
			// of real time so a ColliderInfo that never initializes cannot stall the loop. Real
			// time is used, so a paused or slowed timeScale does not stretch the wait.
			while (!individualColliderInfo.isInitialized && initializeWaitStartTime + 1 > Time.realtimeSinceStartup)
			{
				yield return null;
			}
			// Runs even when the wait timed out, so the colliders of an uninitialized ColliderInfo
			// are still enabled as triggers.
			foreach(Collider individualCollider in individualColliderInfo.cachedColliders)
			{
				individualCollider.enabled = true;
		        individualCollider.isTrigger = true;
				Physics.IgnoreCollision(individualCollider, rightWheel.collider);
				Physics.IgnoreCollision(individualCollider, leftWheel.collider);
			}
		}
	}
	
    void Update () {

        if (!garageDummy)
        {
            // The driving wheel is the rear one. That is the right wheel when turned and the left
            // one otherwise, and only the size of its spin is kept.
            if(turned)
			{
				//if bike is turned and moving to the right, then the right wheel is spinning
				drivingWheelVelocity = Mathf.Abs(rightWheelRigidbody.angularVelocity.z);
			}
			//else scope is looking left and the left wheel is spinning
			else
			{
				drivingWheelVelocity = Mathf.Abs(leftWheelRigidbody.angularVelocity.z);
			}
        }		
		
		// Suspension graphics are updated each frame, separately from the physics step.
		if (suspensionMappingOn) {
			MapSuspension();
		}
        
    }
	
	void FixedUpdate()
	{
		if (!garageDummy)
		{
			// The drives are applied in the physics step, so changes to the drive copies reach the
			// joints within one fixed step.
			UpdateJointDrives();
		}
	}
	
	public void Reset()
	{
		// The running turn tween is stopped first so it cannot overwrite the rotation set by
		// TurnInstantly below.
		iTween.Stop(gameObject, true);
		StopAllCoroutines();
		bodyColliderUtility.StopAllCoroutines();
		SetBodyCollidersTrigger(true);
		
		// After a reset the root's angular speed is capped at maxAngularVelocity (100), which is
		// lower than the 10000 set in Awake.
		root.rigidbody.maxAngularVelocity = maxAngularVelocity;
        
		rigidbody.centerOfMass = centerOfMassAtAwake;
		
		leftDriveJoint = leftWheel.GetComponent<ConfigurableJoint>();
        rightDriveJoint = rightWheel.GetComponent<ConfigurableJoint>();
		
		GetAxel(Side.Left, Axis.Horizontal).gameObject.SetActive(true);
		GetAxel(Side.Left, Axis.Vertical).gameObject.SetActive(true);
		GetAxel(Side.Right, Axis.Horizontal).gameObject.SetActive(true);
		GetAxel(Side.Right, Axis.Vertical).gameObject.SetActive(true);

        leftDrive = new JointDrive();
        rightDrive = new JointDrive();

        leftDrive.mode = JointDriveMode.None;
        rightDrive.mode = JointDriveMode.None;
 
        leftDrive.maximumForce = acceleratingTorque;
        rightDrive.maximumForce = acceleratingTorque;
		
		turned = false;


        bodyRoot.localRotation = Quaternion.identity;

        drivingWheelVelocity = 0f;

		// Kinematic bodies are skipped because Unity does not support setting velocity on them.
		foreach(Rigidbody r in cachedRigidbodies)
		{
            if (!r.isKinematic)
            {
                r.velocity = Vector3.zero;
                r.angularVelocity = Vector3.zero;
            }
		}    
		// The driver is returned from ragdoll before the wheels and joints are moved back to their
		// prefab positions.
		ResetDriver();

        //back to the prefab configuration

        //--------------------------------------------------
        //---------------- original wheel positions

        leftWheel.localPosition = leftWheelInitialPosition;
        leftVerticalAxel.localPosition = leftWheelInitialPosition;
        leftHorizontalAxel.localPosition = leftWheelInitialPosition;
        leftWheelFixedJoint.localPosition = leftWheelInitialPosition;

        rightWheel.localPosition = rightWheelInitialPosition;
        rightVerticalAxel.localPosition = rightWheelInitialPosition;
        rightHorizontalAxel.localPosition = rightWheelInitialPosition;
        rightWheelFixedJoint.localPosition = rightWheelInitialPosition;

        //--------------------------------------------------
        ResetSuspensionJoints();
        ResetDriveJoints();
		
		SetSuspensionVisible(true);
		
        //--------------------------------------------------
		//Turn body towards right or left, depending if the spawnpoint is facing right
		//or left
		if(!GameObject.Find("spawnpoint").GetComponent<Spawnpoint>().facingRightAtStart)
		{
			TurnInstantly(Side.Left);
		}
		else
		{
			TurnInstantly(Side.Right);
		}
		
		// Clears smoke particles left over from before the reset.
		exhaustParSys.Clear();
	}
	
	private void ResetDriveJoints()
	{
		ResetJoint(Side.Left);
		ResetJoint(Side.Right);
	}
	
	private void ResetJoint(Side side)
	{
		// After DetachWheel destroys the drive joint it is null. It is rebuilt here with every
		// motion locked except rotation about Z, so the wheel can only spin around its axel.
		ConfigurableJoint joint = GetJoint(side);
		if (joint == null)
		{
			joint = GetWheel(side).gameObject.AddComponent<ConfigurableJoint>();
			SetJoint(side, joint);
			
			joint.secondaryAxis = Vector3.up;
			joint.xMotion = ConfigurableJointMotion.Locked;
            joint.yMotion = ConfigurableJointMotion.Locked;
            joint.zMotion = ConfigurableJointMotion.Locked;
            joint.angularXMotion = ConfigurableJointMotion.Locked;
            joint.angularYMotion = ConfigurableJointMotion.Locked;
		    joint.angularZMotion = ConfigurableJointMotion.Free;
			
			joint.connectedBody = GetAxel(side, Axis.Horizontal).rigidbody;
		}
		// The drive is taken from the current leftDrive/rightDrive copy, so the mode Reset chose
		// (None) is applied right away.
		joint.targetAngularVelocity = new Vector3(0, 0, wheelMaxAngularVelocity);
		joint.angularYZDrive = GetDrive(side);
	}
	
	private void ResetSuspensionJoints()
	{
        //destroy all old joints
		Destroy(leftWheelFixedJoint.GetComponent<FixedJoint>());
		// Each wheel chain runs root -> fixed joint -> vertical axel (Y limited) -> horizontal
		// axel (X limited) -> wheel drive joint. Every link is destroyed and added again so each
		// joint starts with fresh anchors.
		FixedJoint leftFixedJoint = leftWheelFixedJoint.gameObject.AddComponent<FixedJoint>();
		leftFixedJoint.connectedBody = rootRigidbody;
		
		Destroy(leftVerticalAxel.GetComponent<ConfigurableJoint>());
		leftVertConfJoint = leftVerticalAxel.gameObject.AddComponent<ConfigurableJoint>();
		
		leftVertConfJoint.axis = Vector3.right;
		leftVertConfJoint.secondaryAxis = Vector3.up;
		
		leftVertConfJoint.xMotion = ConfigurableJointMotion.Locked;
		leftVertConfJoint.yMotion = ConfigurableJointMotion.Limited;
		leftVertConfJoint.zMotion = ConfigurableJointMotion.Locked;
		leftVertConfJoint.angularXMotion = ConfigurableJointMotion.Locked;
		leftVertConfJoint.angularYMotion = ConfigurableJointMotion.Locked;
		leftVertConfJoint.angularZMotion = ConfigurableJointMotion.Locked;
		
		leftVertConfJoint.linearLimit = suspensionLimitY;
		
		leftVertConfJoint.connectedBody = leftWheelFixedJoint.rigidbody;
		
		Destroy(leftHorizontalAxel.GetComponent<ConfigurableJoint>());
		leftHorizConfJoint = leftHorizontalAxel.gameObject.AddComponent<ConfigurableJoint>();
		
		leftHorizConfJoint.axis = Vector3.right;
		leftHorizConfJoint.secondaryAxis = Vector3.up;
		
		leftHorizConfJoint.xMotion = ConfigurableJointMotion.Limited;
		leftHorizConfJoint.yMotion = ConfigurableJointMotion.Locked;
		leftHorizConfJoint.zMotion = ConfigurableJointMotion.Locked;
		leftHorizConfJoint.angularXMotion = ConfigurableJointMotion.Locked;
		leftHorizConfJoint.angularYMotion = ConfigurableJointMotion.Locked;
		leftHorizConfJoint.angularZMotion = ConfigurableJointMotion.Locked;
		
		leftHorizConfJoint.linearLimit = suspensionLimitX;
		leftHorizConfJoint.connectedBody = leftVerticalAxel.rigidbody;
		
		
		
		
		
		Destroy(rightWheelFixedJoint.GetComponent<FixedJoint>());
		FixedJoint rightFixedJoint = rightWheelFixedJoint.gameObject.AddComponent<FixedJoint>();
		rightFixedJoint.connectedBody = rootRigidbody;
		
		 Destroy(rightVerticalAxel.GetComponent<ConfigurableJoint>());
		rightVertConfJoint = rightVerticalAxel.gameObject.AddComponent<ConfigurableJoint>();
		
		rightVertConfJoint.axis = Vector3.right;
		rightVertConfJoint.secondaryAxis = Vector3.up;
		
		rightVertConfJoint.xMotion = ConfigurableJointMotion.Locked;
		rightVertConfJoint.yMotion = ConfigurableJointMotion.Limited;
		rightVertConfJoint.zMotion = ConfigurableJointMotion.Locked;
		rightVertConfJoint.angularXMotion = ConfigurableJointMotion.Locked;
		rightVertConfJoint.angularYMotion = ConfigurableJointMotion.Locked;
		rightVertConfJoint.angularZMotion = ConfigurableJointMotion.Locked;
		
		rightVertConfJoint.linearLimit = suspensionLimitY;
		
		rightVertConfJoint.connectedBody = rightWheelFixedJoint.rigidbody;
		
		Destroy(rightHorizontalAxel.GetComponent<ConfigurableJoint>());
		rightHorizConfJoint = rightHorizontalAxel.gameObject.AddComponent<ConfigurableJoint>();
		
		rightHorizConfJoint.axis = Vector3.right;
		rightHorizConfJoint.secondaryAxis = Vector3.up;
		
		rightHorizConfJoint.xMotion = ConfigurableJointMotion.Limited;
		rightHorizConfJoint.yMotion = ConfigurableJointMotion.Locked;
		rightHorizConfJoint.zMotion = ConfigurableJointMotion.Locked;
		rightHorizConfJoint.angularXMotion = ConfigurableJointMotion.Locked;
		rightHorizConfJoint.angularYMotion = ConfigurableJointMotion.Locked;
		rightHorizConfJoint.angularZMotion = ConfigurableJointMotion.Locked;
		
		rightHorizConfJoint.linearLimit = suspensionLimitX;
		rightHorizConfJoint.connectedBody = rightVerticalAxel.rigidbody;
	}
	
	//map main suspension graphics to dual spring configuration
	private void MapSuspension()
	{
		//put positions culled for optimization
		leftWheelPos = leftWheel.position;
		rightWheelPos = rightWheel.position;
		
		backSuspensionJointPos = backSuspensionJoint.position;
		frontSuspensionJointPos = frontSuspensionJoint.position;
		
		// Which wheel is rear swaps with the turn, so back and front springs attach to opposite
		// wheels in the two branches.
		if (!turned) {
			//map backSuspension vertical axis graphics start
			backNewPos.x = (backSuspensionJointPos.x + leftWheelPos.x) / 2;
			backNewPos.y = (backSuspensionJointPos.y + leftWheelPos.y) / 2;
			backNewPos.z = (backSuspensionJointPos.z + leftWheelPos.z) / 2;
		
			backSuspension.position = backNewPos;
		
			// Stretch is the current length over the spawn length. Example: 1.2 / 1.0 gives a
			// scale of 1.2 along the mesh's length axis.
			backNewScale = Vector3.Distance(leftWheelPos, backSuspensionJointPos) / 
							initialBackSuspensionDistance;
		
			//y is length 
			backSuspension.localScale = new Vector3(backNewScale, 1, 1);
		
		
			// LookAt points the spring at the wheel. The fixed Rotate that follows lines up the
			// mesh's own length axis, and that axis differs per mesh.
			backSuspension.LookAt(leftWheel, bodyRoot.forward);
			backSuspension.Rotate(new Vector3(90, 0, 90));
			//map backSuspension vertical axis graphics end
		
			//map frontSuspension vertical axis graphics start
			frontNewPos.x = (frontSuspensionJointPos.x + rightWheelPos.x) / 2;
			frontNewPos.y = (frontSuspensionJointPos.y + rightWheelPos.y) / 2;
			frontNewPos.z = (frontSuspensionJointPos.z + rightWheelPos.z) / 2;
		
			frontSuspension.position = frontNewPos;
		
			frontNewScale = Vector3.Distance(rightWheelPos, frontSuspensionJointPos) / 
								initialFrontSuspensionDistance;
		
			//y is length 
			frontSuspension.localScale = new Vector3(1, frontNewScale, 1);
			
			frontSuspension.LookAt(rightWheel, bodyRoot.forward);
			frontSuspension.Rotate(new Vector3(-90, 0, 0));
			//map frontSuspension vertical axis graphics end
			
		}
		
		else {
			//map backSuspension vertical axis graphics start
			backNewPos.x = (backSuspensionJointPos.x + rightWheelPos.x) / 2;
			backNewPos.y = (backSuspensionJointPos.y + rightWheelPos.y) / 2;
			backNewPos.z = (backSuspensionJointPos.z + rightWheelPos.z) / 2;
		
			backSuspension.position = backNewPos;
		
			backNewScale = Vector3.Distance(rightWheelPos, backSuspensionJointPos) / 
							initialBackSuspensionDistance;
		
			//y is length 
			backSuspension.localScale = new Vector3(backNewScale, 1, 1);
		
		
			backSuspension.LookAt(rightWheel, bodyRoot.forward);
			backSuspension.Rotate(new Vector3(90, 0, 90));
			//map backSuspension vertical axis graphics end
			
			//map frontSuspension vertical axis graphics start
			frontNewPos.x = (frontSuspensionJointPos.x + leftWheelPos.x) / 2;
			frontNewPos.y = (frontSuspensionJointPos.y + leftWheelPos.y) / 2;
			frontNewPos.z = (frontSuspensionJointPos.z + leftWheelPos.z) / 2;
		
			frontSuspension.position = frontNewPos;
		
			frontNewScale = Vector3.Distance(leftWheelPos, frontSuspensionJointPos) / 
								initialFrontSuspensionDistance;
		
			//y is length 
			frontSuspension.localScale = new Vector3(1, frontNewScale, 1);
			
			frontSuspension.LookAt(leftWheel, bodyRoot.forward);
			frontSuspension.Rotate(new Vector3(-90, 0, 0));
			//map frontSuspension vertical axis graphics end
		}
		
		
		if (additionalBackSuspension) {
			additionalBackSuspensionJointPos = additionalBackSuspensionJoint.position;
			
			if (!turned) {
				//map additionalBackSuspension vertical axis graphics start
				additionalBackNewPos.x = (additionalBackSuspensionJointPos.x + leftWheelPos.x) / 2;
				additionalBackNewPos.y = (additionalBackSuspensionJointPos.y + leftWheelPos.y) / 2;
				additionalBackNewPos.z = (additionalBackSuspensionJointPos.z + leftWheelPos.z) / 2;
			
				additionalBackSuspension.position = additionalBackNewPos;
			
				additionalBackNewScale = Vector3.Distance(leftWheelPos, additionalBackSuspensionJointPos) / 
									initialAdditionalBackSuspensionDistance;
				
				//y is length 
				additionalBackSuspension.localScale = new Vector3(1, additionalBackNewScale, 1);
			
				additionalBackSuspension.LookAt(leftWheel, bodyRoot.forward);
				additionalBackSuspension.Rotate(new Vector3(90, 0, 0));
				//map additionalBackSuspension vertical axis graphics end
			}
			
			else {
				//map additionalBackSuspension vertical axis graphics start
				additionalBackNewPos.x = (additionalBackSuspensionJointPos.x + rightWheelPos.x) / 2;
				additionalBackNewPos.y = (additionalBackSuspensionJointPos.y + rightWheelPos.y) / 2;
				additionalBackNewPos.z = (additionalBackSuspensionJointPos.z + rightWheelPos.z) / 2;
			
				additionalBackSuspension.position = additionalBackNewPos;
			
				additionalBackNewScale = Vector3.Distance(rightWheelPos, additionalBackSuspensionJointPos) / 
									initialAdditionalBackSuspensionDistance;
			
				//y is length 
				additionalBackSuspension.localScale = new Vector3(1, additionalBackNewScale, 1);
			
			
				additionalBackSuspension.LookAt(rightWheel, bodyRoot.forward);
				additionalBackSuspension.Rotate(new Vector3(90, 0, 0));
				//map additionalBackSuspension vertical axis graphics end
			}
		}
	}
	
	//The bikes horizontal axel's are connected to the wheels with ConfigurableJoint
    public void Accelerate()
    {
        // Drive modes are set to None so the joint drives do not fight the torque added directly
        // to the wheel.
        leftDrive.mode = JointDriveMode.None;
        rightDrive.mode = JointDriveMode.None;
        if (turned) {
			// The cap is wheel speed divided by wheel radius, which turns a rim speed into an
			// angular speed. Example: wheelMaxAngularVelocity 20 and WHEELRADIUS 0.5 give a cap of
			// 40. Torque is only added while the wheel spins slower than that.
			if (rightWheelRigidbody.angularVelocity.magnitude < wheelMaxAngularVelocity / WHEELRADIUS ) {
				// VelocityChange ignores the wheel's mass. The right wheel gets +z and the left
				// wheel gets -z because the body is mirrored 180 degrees about Y when turned.
				rightWheelRigidbody.AddTorque(0, 0, acceleratingTorque / WHEELRADIUS * 1.41875f, ForceMode.VelocityChange);
			}
		}
			
		if (!turned) {
			if (leftWheelRigidbody.angularVelocity.magnitude < wheelMaxAngularVelocity / WHEELRADIUS ) {
				leftWheelRigidbody.AddTorque(0, 0, -acceleratingTorque / WHEELRADIUS * 1.41875f, ForceMode.VelocityChange);
			}
        }
		
		exhaustParSys.enableEmission = true;
        newtonScript.accelerateBegin();
    }

    public void Brake()
    {
		// Below lockBrakesThreshold the brakes lock with unlimited force, so a slow bike stops
		// fully instead of creeping. Above it, braking is limited to brakingTorque.
		if (rootRigidbody.velocity.magnitude < lockBrakesThreshold) {
			// A wheel that has been detached has no drive joint, and it is skipped here.
			if (rightDriveJoint)
			{
				rightDrive.maximumForce = Mathf.Infinity;
				rightDriveJoint.targetAngularVelocity = Vector3.zero;
				rightDrive.mode = JointDriveMode.Velocity;
			}
			if (leftDriveJoint)
			{
				leftDrive.maximumForce = Mathf.Infinity;
				leftDriveJoint.targetAngularVelocity = Vector3.zero;
				leftDrive.mode = JointDriveMode.Velocity;
			}
		}
		else {			
			if (rightDriveJoint)
			{
				rightDrive.maximumForce = brakingTorque;
				rightDriveJoint.targetAngularVelocity = Vector3.zero;
				rightDrive.mode = JointDriveMode.Velocity;
			}
			if (leftDriveJoint)
			{
				leftDrive.maximumForce = brakingTorque;
				leftDriveJoint.targetAngularVelocity = Vector3.zero;
				leftDrive.mode = JointDriveMode.Velocity;
			}
		}
			
		// JointDrive is a struct, so the edited copies have no effect until they are assigned back
		// to the joints. This call does that now instead of waiting for the next FixedUpdate.
		UpdateJointDrives();
			
		exhaustParSys.enableEmission = false;
        newtonScript.brakeBegin();				
    }
	
    public void RotateLeft()
    {
        RotateLeft(1);
    }
	
    public void RotateRight()
    {
        RotateRight(1);
    }
	
	public void RotateLeft(float f)
	{
        float f_ = f;
        // Input is clamped to 0..1. Example: 1.5 becomes 1 and -0.2 becomes 0.
        if (f < 0) f_ = 0;
        if (f > 1) f_ = 1;

        // Torque is added only while the spin is below bodyRotateTargetVelocity, which limits how
        // fast the body turns.
        if (rootRigidbody.angularVelocity.z < bodyRotateTargetVelocity) {
            rootRigidbody.AddTorque(0, 0, f_ * bodyRotateTorque * axelDistanceModifier / 6.8499994f, ForceMode.VelocityChange);
		}
	}

    public void RotateRight(float f)
    {
        float f_ = f;
        if (f < 0) f_ = 0;
        if (f > 1) f_ = 1;

        if (rootRigidbody.angularVelocity.z > -bodyRotateTargetVelocity) {
            rootRigidbody.AddTorque(0, 0, -f_ * bodyRotateTorque * axelDistanceModifier / 6.8499994f, ForceMode.VelocityChange);
		}
	}
	
    public void FreeRoll()
    {
        leftDrive.mode = JointDriveMode.None;
        rightDrive.mode = JointDriveMode.None;
        UpdateJointDrives();
		
        exhaustParSys.enableEmission = false;
        newtonScript.brakeEnd();
        newtonScript.accelerateEnd();
    }

    public void Turn()
    {
		// turned means the body is currently at TURNLEFTVECTOR, so the tween goes to the other
		// rotation before the flag flips.
		Hashtable iTweenProperties = turned ? iTween.Hash("rotation", TURNRIGHTVECTOR, "islocal", true, "time", bodyTurnTime, "easetype", BodyTurnEaseType) : iTween.Hash("rotation", TURNLEFTVECTOR, "islocal", true, "time", bodyTurnTime, "easetype", BodyTurnEaseType);
        iTween.RotateTo(bodyRoot.gameObject, iTweenProperties);
        turned = !turned;
		
		// Visibility is worked out after the flag flips because which spring counts as front
		// depends on turned.
		SetUnbrokenWheelSuspensionVisible();
		MapSuspension();
    }
    
    public void TurnInstantly()
    {
		iTween.Stop(gameObject, true);
		
        if (!turned)
        {
            bodyRoot.localRotation = Quaternion.Euler(TURNLEFTVECTOR);
            turned = !turned;
        }

        else
        {
            bodyRoot.localRotation = Quaternion.Euler(TURNRIGHTVECTOR);
            turned = !turned;
        }
		MapSuspension();
    }
	
    public void TurnInstantly(Side side)
    {
		iTween.Stop(gameObject, true);
		
		switch(side)
		{
		case(Side.Left):
            bodyRoot.localRotation = Quaternion.Euler(TURNLEFTVECTOR);
            turned = true;
			break;
		default:
            bodyRoot.localRotation = Quaternion.Euler(TURNRIGHTVECTOR);
            turned = false;
			break;
		}

		MapSuspension();
    }

	private void SetSuspensionVisible(bool visible)
	{
		SetSuspensionVisible(Side.Left, visible);
		SetSuspensionVisible(Side.Right, visible);
	}
	
	//all suspension holes are located behind head, thus hide the suspension of broken wheels
	private void SetUnbrokenWheelSuspensionVisible()
	{
		// A wheel whose drive joint is gone has broken off, and its suspension stays hidden.
		SetSuspensionVisible(Side.Left, leftDriveJoint != null);
		SetSuspensionVisible(Side.Right, rightDriveJoint != null);
	}
	
	private void SetSuspensionVisible(Side suspensionSide, bool visible)
	{
		// Front is the right wheel when not turned and the left wheel when turned.
		bool isFront = suspensionSide == Side.Right && !turned || suspensionSide == Side.Left && turned;
		if (isFront)
		{
			foreach(Renderer r in frontSuspension.GetComponentsInChildren<Renderer>())
			{
				// Each renderer is only written when its state actually changes.
				if (r.enabled != visible)
				{
					r.enabled = visible;
				}
			}
		}
		else
		{
			foreach(Renderer r in backSuspension.GetComponentsInChildren<Renderer>())
			{
				if (r.enabled != visible)
				{
					r.enabled = visible;
				}
			}
			
			if (additionalBackSuspension)
			{
				foreach(Renderer r in additionalBackSuspension.GetComponentsInChildren<Renderer>())
				{
					if (r.enabled != visible)
					{
						r.enabled = visible;
					}
				}
			}
		}
	}

    public void DetachLeftWheel()
    {
        DetachWheel(Side.Left);
    }

    public void DetachRightWheel()
    {
		DetachWheel(Side.Right);
	}

	public void DetachWheel(Side side)
	{
		// Destroy is deferred, so GetJoint still returns the old joint until the end of the frame.
		SetSuspensionVisible(side, false);
		Destroy(GetJoint(side));
		
        //hide wheelEndPiece
		GetAxel(side, Axis.Horizontal).gameObject.SetActive(false);
        // and wheelEndPiece horizontal axel
		GetAxel(side, Axis.Vertical).gameObject.SetActive(false);
    }

    public void ResetDriver()
    {
        newtonScript.disableRagdoll();
    }

    /// <summary>
    /// Updates driving the wheels using JointDrives. JointDrive mode and max torque must be defined before calling this method.
    /// </summary>
    private void UpdateJointDrives()
    {
        // A destroyed joint compares equal to null in Unity. Only joints with a positive
        // breakForce get the drive.
        if (leftDriveJoint != null && leftDriveJoint.breakForce > 0)
        {
            leftDriveJoint.angularYZDrive = leftDrive;
        }
		if (rightDriveJoint != null && rightDriveJoint.breakForce > 0)
        {
            rightDriveJoint.angularYZDrive = rightDrive;
        }
    }
	
	
	//The driver reference will be destroyed when spawning next MC, that is why
    //this method exists
	public void ReleaseDriver()
	{
		newtonScript.enableRagdoll();
		newtonScript.giveVelocity(rootRigidbody);
	}
	
	//When the wheel is touching the ground (actually collider), the wheel's script detects the collision 
	//We don't use basic wheelcolliders, because they use raycasting 
	//  --> performance is high, but glitching may occur
	public bool IsInAir()
	{
        // The bike counts as airborne only when neither wheel is touching anything.
        return !rightWheelScript.inCollision && !leftWheelScript.inCollision;
	}
	
	public bool IsFreeRolling()
	{
		// IsFreeRolling is true when both drives have mode None, which is also the state
		// Accelerate leaves them in.
		return leftDrive.mode == JointDriveMode.None && rightDrive.mode == JointDriveMode.None;
	}
	
	public bool IsAccelerating()
	{
		// The torque fields are compared exactly, so this only matches values that were copied
		// straight from them.
		return leftDrive.maximumForce == acceleratingTorque && rightDrive.maximumForce == acceleratingTorque &&
			(rightDrive.mode == JointDriveMode.Velocity || leftDrive.mode == JointDriveMode.Velocity);
	}
	
	public bool IsBraking()
	{
		return leftDrive.maximumForce == brakingTorque && rightDrive.maximumForce == brakingTorque && 
			(rightDrive.mode == JointDriveMode.Velocity && leftDrive.mode == JointDriveMode.Velocity);
	}
	
	public void SetAccelerationTorque(float f)
	{
		acceleratingTorque = f;
	}
	
	public void SetBrakingTorque(float f)
	{
		brakingTorque = f;
	}
	
	public void SetWheelMaxAngularVelocity(float f)
	{
		// The target velocity is kept equal to the angular velocity cap.
		wheelMaxAngularVelocity = f;
        accelarationTargetVelocity = f;
	}
		
	public void SetBodyRotateTorque(float f)
	{
		bodyRotateTorque = f;
	}

	//refresh suspension joints by setting update springjoint configuration
	public void SetSuspensionSpringForce(float springForce)
	{
		// One spring force is applied to both axes, and the other settings are kept from the
		// current limits.
		SetSuspension(suspensionBouncinessX, suspensionLimitX.damper, springForce, suspensionLimitX.limit,
					 suspensionBouncinessY, suspensionLimitY.damper, springForce, suspensionLimitY.limit);
	}
	
	//refresh suspension joints by setting update springjoint configuration
	public void SetSuspensionDamping(float damping)
	{
		SetSuspension(suspensionBouncinessX, damping, suspensionLimitX.spring, suspensionLimitX.limit,
					 suspensionBouncinessY, damping, suspensionLimitY.spring, suspensionLimitY.limit);
	}
	
	public void SetSuspension(float spring, float damping)
	{
		SetSuspension(suspensionBouncinessX, damping, spring, suspensionLimitX.limit,
					 suspensionBouncinessY, damping, spring, suspensionLimitY.limit);
	}
	
	//refresh suspension joints by setting update springjoint configuration
	public void SetSuspension(float bouncinessX, float dampingX, float springX, float limitX,
							  float bouncinessY, float dampingY, float springY, float limitY)
	{
		//set field to remember values upon resetting
		suspensionBouncinessX = bouncinessX;
		suspensionBouncinessY = bouncinessY;
		
		suspensionDampingX = dampingX;
		suspensionDampingY = dampingY;
		
		suspensionSpringX = springX;
		suspensionSpringY = springY;
		
		suspensionDistanceLimitX = limitX;
		suspensionDistanceLimitY = limitY;
		
		//update suspension configuration
		UpdateSuspensionJoints();
	}
	
	/// <summary>
	/// Updates suspension springs. New spring properties must be set before calling this method.
	/// </summary>
	private void UpdateSuspensionJoints()
	{
		// SoftJointLimit is a struct, so the new limits must be assigned back to each joint for
		// them to take effect.
		suspensionLimitX = new SoftJointLimit();
		suspensionLimitX.bounciness = suspensionBouncinessX;
		suspensionLimitX.damper = suspensionDampingX;
		suspensionLimitX.spring = suspensionSpringX;
		suspensionLimitX.limit = suspensionDistanceLimitX;
	
		suspensionLimitY = new SoftJointLimit();
		suspensionLimitY.bounciness = suspensionBouncinessY;
		suspensionLimitY.damper = suspensionDampingY;
		suspensionLimitY.spring = suspensionSpringY;
		suspensionLimitY.limit = suspensionDistanceLimitY;
		
		//update axels configurable joint linear limits
		leftHorizontalAxel.transform.GetComponent<ConfigurableJoint>().linearLimit = suspensionLimitX;
		rightHorizontalAxel.transform.GetComponent<ConfigurableJoint>().linearLimit = suspensionLimitX;
		leftVerticalAxel.transform.GetComponent<ConfigurableJoint>().linearLimit = suspensionLimitY;
		rightVerticalAxel.transform.GetComponent<ConfigurableJoint>().linearLimit = suspensionLimitY;
    }

    public void SetMaterial(Material m)
    {
        // Nothing is painted until paintableParts is filled in.
        if (paintableParts == null || paintableParts.Count <= 0)
        {
            Debug.LogWarning("Paintable parts not initialized");
            return;
        }

        if (m == null)
        {
            Debug.LogWarning("Invalid argument");
            return;
        }

        foreach (Renderer r in paintableParts)
        {
            bool paintChanged = false;

            // sharedMaterials changes the material asset shared by every renderer using it, and
            // the array is only written back when a slot was replaced.
            Material[] materials = r.sharedMaterials;
            for (int i = 0; i < materials.Length; ++i)
            {
                // Only material slots whose name contains "bikebodypaint_" are replaced.
                if (materials[i].name.Contains("bikebodypaint_"))
                {
                    materials[i] = m;
                    paintChanged = true;
                }
            }

            if (paintChanged)
            {
                r.sharedMaterials = materials;
            }
        }
    }

	private ConfigurableJoint GetJoint(Side side)
	{
		return side == Side.Left ? leftDriveJoint : rightDriveJoint;
	}
	
	private void SetJoint(Side side, ConfigurableJoint joint)
	{
		if (side == Side.Left)
		{
			leftDriveJoint = joint;
		}
		else if (side == Side.Right)
		{
			rightDriveJoint = joint;
		}
		else
		{
			// Reachable only with a Side value cast from an integer outside the enum.
			throw new ArgumentOutOfRangeException("Side " + side + " not supported");
		}
	}
	
	private JointDrive GetDrive(Side side)
	{
		// This returns a copy of the struct, so edits to the result do not change leftDrive or
		// rightDrive.
		return side == Side.Left ? leftDrive : rightDrive;
	}
	
	private Transform GetAxel(Side side, Axis axis)
	{
		switch (side)
		{
		case Side.Left:
			switch (axis)
			{
			case Axis.Horizontal:
				return leftHorizontalAxel;
			case Axis.Vertical:
				return leftVerticalAxel;
			default:
				throw new ArgumentOutOfRangeException("axis");
			}
		case Side.Right:
			switch (axis)
			{
			case Axis.Horizontal:
				return rightHorizontalAxel;
			case Axis.Vertical:
				return rightVerticalAxel;
			default:
				throw new ArgumentOutOfRangeException("axis");
			}
		default:
			throw new ArgumentOutOfRangeException("side");
		}
	}
	
	private Transform GetWheel(Side side)
	{
		return side == Side.Left ? leftWheel : rightWheel;
	}
	
	/// <summary>
	/// Other scripts read this field; this class never reads it.
	/// </summary>
	public bool exhaustOn;
	
	
	
	//The variables will be instantiated and referenced only when needed
	//This is useful in case of spawning, when some wheels have been previously destroyed
    
    //ConfigurableJoint-type is equivalent to HingeJoint, but more customizable
    // motor/drive (http://docs.unity3d.com/Documentation/ScriptReference/ConfigurableJoint-angularYZDrive.html)
    // suspension:
    // spring joints are basically additional limits (http://docs.unity3d.com/Documentation/ScriptReference/SpringJoint.html)
    private ConfigurableJoint leftDriveJoint;
    private ConfigurableJoint rightDriveJoint;
    
    private JointDrive leftDrive;
    private JointDrive rightDrive;
    
    private SoftJointLimit suspensionLimitX;
	private SoftJointLimit suspensionLimitY;
	private ConfigurableJoint leftHorizConfJoint;
	private ConfigurableJoint leftVertConfJoint;
	private ConfigurableJoint rightHorizConfJoint;
	private ConfigurableJoint rightVertConfJoint;
	
	//when bike slows down without visible acceleration to the wheels, force the wheels to roll
	//this describes the velocity threshold between accelerated braking and not hitting the brakes
	public float lockBrakesThreshold;
	
	private Vector3 leftWheelInitialPosition;
	private Vector3 rightWheelInitialPosition;
	private WheelScript rightWheelScript;
	private WheelScript leftWheelScript;
	
	public bool thursterOn;
	public float thursterForce;
	/// <summary>
	/// Radius of the wheel SphereCollider, read in Awake. Accelerate divides by it.
	/// </summary>
	public float WHEELRADIUS;
	
	public List<Renderer> paintableParts;
	
	
	/*=================================================================================
	-------------------------Suspension Mapping-------------------------------------
	---------------------------------------------------------------------------------*/
	
	//When the bike is not turned, the right suspension is attached to backSuspensionJoint and the wheel (actually wheelFixedJoint at wheel)
	//after turn, backSuspensionJoint is attached to left wheel
	//the physics is calculated to so that suspensions graphics are attached to correct joints and wheels 
	private Vector3 leftWheelPos;
	private Vector3 rightWheelPos;

	private float initialBackSuspensionDistance;
	private float initialFrontSuspensionDistance;

	private Vector3 backNewPos;		//culling optimization
	private float backNewScale;		//culling optimization
	
	private Vector3 frontNewPos;	//culling optimization
	private float frontNewScale;	//culling optimization
	
	private Vector3 backSuspensionJointPos;
	private Vector3 frontSuspensionJointPos;
	
    //TWD-version of the bike has two suspensions in back wheel: 
    //one to look like a similarity to 125 bike, and other in-between wheels in turning axis
	private Vector3 additionalBackSuspensionJointPos;

	private float initialAdditionalBackSuspensionDistance;

	private Vector3 additionalBackNewPos;		//culling optimization
	private float additionalBackNewScale;		//culling optimization
	/*---------------------------------------------------------------------------------
	-------------------------Suspension Mapping end-------------------------------------
	---------------------------------------------------------------------------------*/
	
	private Rigidbody rootRigidbody;
	private Rigidbody rightWheelRigidbody;
	private Rigidbody leftWheelRigidbody;

    //references to crush detectors, colliders which crush bike if they hit the player inside the bike
	private CrushDetection leftCrushDetector;
	private CrushDetection rightCrushDetector;
	
	/// <summary>
	/// Easing used by Turn for the body rotation tween; bodyTurnTime sets its length.
	/// </summary>
	private iTween.EaseType BodyTurnEaseType = iTween.EaseType.easeInOutQuad;
}
