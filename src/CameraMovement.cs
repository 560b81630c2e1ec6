/*
 * Drives one or more orthographic cameras from a single rig. Each frame it can follow a target,
 * with a smoothed and clamped look-ahead, and set the view size from the target's speed. iTween
 * tweens, found by name, handle timed moves, zooms and rotations, and their callbacks hand control
 * back to following when a target exists. Move, rotate and zoom modes live in one CameraState
 * object, which the wrapper properties read and write. pause snapshots that object into
 * previousCamState and stops the tweens. unPause restores the modes and restarts any tween that
 * was marked as running.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraMovement : MonoBehaviour {
	
	public float moveDamping = 0.15f;
	public float zoomDamping = 0.15f;
	
	private CameraState mCamState;
	/// <summary>
	/// Every assignment first copies the old state into previousCamState. Even Awake's assignment
	/// overwrites that snapshot, which is why Awake sets it back to null straight after.
	/// </summary>
	public CameraState camState
	{
		get{return mCamState;}
		set{
			previousCamState = mCamState;
			mCamState = value;
		}
	}
	
	public CameraState previousCamState;
	
	/// <summary>
	/// Like the rotate and zoom wrappers, the setter does nothing while camState is null, and the
	/// getter then reports still.
	/// </summary>
	public CameraMoveState moveState
	{
		get{return camState != null ? camState.moveState : CameraMoveState.still;}
		set{
			if(camState == null)
				return;
			camState.moveState = value;
		}
	}

	public CameraRotateState rotateState
	{
		get{return camState != null ? camState.rotateState : CameraRotateState.still;}
		set{
			if(camState == null)
				return;
			camState.rotateState = value;
		}
	}
	
	public CameraZoomState zoomState
	{
		get{return camState != null ? camState.zoomState : CameraZoomState.still;}
		set{
			if(camState == null)
				return;
			camState.zoomState = value;
		}
	}
	
	/// <summary>
	/// Only move and rotate are checked: zoom can be in any mode and the camera still counts as
	/// paused.
	/// </summary>
	public bool isPaused
	{
		get{return camState == null ? false : camState.moveState == CameraMoveState.paused && camState.rotateState == CameraRotateState.paused;}
	}

	private float mCamOrthoSize;
	/// <summary>
	/// A negative value is logged and dropped, leaving both the stored size and the cameras
	/// unchanged; zero is accepted. With a null or empty cameras array, the size is stored but
	/// reaches no camera.
	/// </summary>
	public float camOrthoSize
	{
		get{return mCamOrthoSize;}
		set{
			if(value < 0)
			{
				Debug.Log("Camera size cannot be below zero");
				return;
			}
			
			mCamOrthoSize = value;
			if(cameras != null && cameras.Length > 0)
			{
				foreach(Camera cam in cameras)
				{
					cam.orthographicSize = value;
				}
			}
			else
			{
				Debug.Log("No cameras found");
			}
		}
	}
	
	public Transform cameraTargetPoint;
	
	private float zoomSmoothDampRefVelocity;
	public Transform target;
	
	/// <summary>
	/// Multiplies the target rigidbody's velocity to get the desired look-ahead offset; zero turns
	/// look-ahead off entirely.
	/// </summary>
	public float lookAheadAmount;
	
	Vector3 followTargetRefVelocity = Vector3.zero;
	Vector3 lookAheadRefvelocity = Vector3.zero;
	Vector3 lookAheadOffset = Vector3.zero;
	public float lookAheadDamping = 1.0f;
	/// <summary>
	/// Per-axis limit in world units, applied to the already damped offset, so the stored offset
	/// never grows past it.
	/// </summary>
	public Vector2 MAXLOOKAHEADOFFSET = new Vector2(20f, 10f);
	public Camera[] cameras;
	
	public iTween.EaseType moveToTargetEaseType;
	public iTween.EaseType tweenZoomEasetype;
	public float moveToTargetTime;
	
	private float targetOrthographicSize;
	public float idleCameraSize;

	public float zoomOutLimit;

	Transform cachedTransform;
	
	private float mZOffset = -30;
	/// <summary>
	/// Besides storing the value, the setter moves the camera to the new z at once through
	/// setPosition. That call does nothing before Awake has cached the transform.
	/// </summary>
	public float zOffset
	{
		get{return mZOffset;}
		set
		{
			mZOffset = value;
			setPosition(new Vector3(transform.position.x, transform.position.y, value));
		}
	}
	
	public iTween.EaseType cameraRotationEaseType = iTween.EaseType.easeInOutQuad;
	public iTween.EaseType cameraRotationEaseTypeOngoing = iTween.EaseType.easeOutQuad;
	
	public float cameraRotationTime = 1f;
	Vector3 targetRotation = Vector3.zero;
	
	public float levelStartZoomSize = 50;
	
	/// <summary>
	/// A value of -1 marks that no tween of that kind is running. pause and unPause test against -1
	/// to decide whether to record or restart a tween.
	/// </summary>
	float moveTweenStartTime = -1;
	float moveTweenTimeLeft = -1;
	
	float rotateTweenStartTime = -1;
	float rotateTweenTimeLeft = -1;
	
	float zoomTweenStartTime = -1;
	float zoomTweenTimeLeft = -1;
	
	/// <summary>
	/// Named tweens let StopByName and the lookup in tweenRotationToValue act on one kind of tween
	/// without disturbing the others.
	/// </summary>
	string MOVETWEENNAME = "movetween";
	string ZOOMTWEENNAME = "zoomtween";
	string ROTATETWEENNAME = "rotatetween";
	
	void Awake()
	{
		camState = new CameraState(CameraMoveState.still, CameraRotateState.still, CameraZoomState.still);
		previousCamState = null; //null means the previousCamState is not initialized
		cachedTransform = transform;
		// This runs the camOrthoSize setter, so the cameras array must already be filled or only a
		// log results. cameraTargetPoint must be assigned, or the next line throws.
		camOrthoSize = levelStartZoomSize;
		cameraTargetPoint.GetComponent<Renderer>().enabled = false;
	}
	
	// Use this for initialization
	void Start () {
		if(target)
		{
			// Snaps straight onto the target at the configured depth with no damping, so the first
			// frame of following starts from rest.
			cachedTransform.position = target.position + new Vector3(0,0,zOffset);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		//cameramovement stuff
		switch (moveState){
		case CameraMoveState.followTarget:
		{
			if(target != null)
			{
				Vector3 diff = target.position - cachedTransform.position;
				// Adding diff back onto the current position gives exactly the target's position.
				Vector3 pos = cachedTransform.position + diff;
				
				if(lookAheadAmount != 0 && target.rigidbody != null)
				{
					Vector3 lookAheadPos = lookAheadAmount * target.rigidbody.velocity;
					// The offset eases toward the new value over lookAheadDamping seconds instead
					// of jumping. lookAheadRefvelocity must persist between frames for SmoothDamp
					// to work. Example: lookAheadAmount 0.5 and velocity (50, 4) give a desired
					// offset of (25, 2); once the offset reaches 20 on x it is clamped there by
					// the default limit.
					lookAheadOffset = Vector3.SmoothDamp(lookAheadOffset, lookAheadPos, ref lookAheadRefvelocity, lookAheadDamping);
					if(Mathf.Abs(lookAheadOffset.x) > MAXLOOKAHEADOFFSET.x)
					{
						lookAheadOffset.x = lookAheadOffset.x > 0 ? MAXLOOKAHEADOFFSET.x : -MAXLOOKAHEADOFFSET.x;
					}
					if(Mathf.Abs(lookAheadOffset.y) > MAXLOOKAHEADOFFSET.y)
					{
						lookAheadOffset.y = lookAheadOffset.y > 0 ? MAXLOOKAHEADOFFSET.y : -MAXLOOKAHEADOFFSET.y;
					}
					pos += lookAheadOffset;
				}
				// Replacing z with zOffset keeps the camera at its own depth whatever z the target
				// has.
				Vector3 smoothPos = new Vector3(pos.x, pos.y, zOffset);
				// moveDamping is roughly the time taken to catch up. followTargetRefVelocity
				// carries over between frames and is zeroed in reset.
				cachedTransform.position = Vector3.SmoothDamp(cachedTransform.position, smoothPos, ref followTargetRefVelocity, moveDamping);
			}
		}
			break;
		case CameraMoveState.paused:
			break;
		case CameraMoveState.still:
			break;
		case CameraMoveState.moveToTarget:
			break;
		case CameraMoveState.draggable:
			break;
		}
		
		switch(rotateState)
		{
		case CameraRotateState.paused:
			
			break;
		case CameraRotateState.rotating:
			
			break;
		case CameraRotateState.still:
			
			break;
		}
		
		switch (zoomState){
		case CameraZoomState.paused:
			break;
		case CameraZoomState.pinchZoom:
			break;
		case CameraZoomState.still:
			break;
		case CameraZoomState.tweenToValue:
			//handled by tween function
			break;
		case CameraZoomState.targetvelocityRelative:
			// The NaN check keeps a bad velocity from turning the ortho size, and with it every
			// camera, into NaN.
			if (target != null && target.rigidbody != null && !float.IsNaN(target.rigidbody.velocity.magnitude)){
				// Target size is idleCameraSize plus speed/60 times zoomOutLimit. Example: idle
				// 30, speed 60 and limit 20 give 30 + 1 × 20 = 50, which is then approached over
				// about zoomDamping seconds.
				camOrthoSize = Mathf.SmoothDamp(camOrthoSize, idleCameraSize + target.rigidbody.velocity.magnitude/60f * zoomOutLimit, ref zoomSmoothDampRefVelocity, zoomDamping);
				
			}
		
			break;
		}
		
	}
	
	/// <summary>
	/// Stops any named move tween so it cannot keep pulling the camera elsewhere. Zoom switches to
	/// speed-relative only when the target has a rigidbody; otherwise the zoom mode is left as it
	/// was. A null target throws at the rigidbody check.
	/// </summary>
	public void followTarget(Transform target){
		iTween.StopByName(MOVETWEENNAME);
		moveState = CameraMoveState.followTarget;
		this.target = target;
		
		if (target.rigidbody != null){
			zoomState = CameraZoomState.targetvelocityRelative;
		}
	}
	
	/// <summary>
	/// The destination is the target's position at call time, offset to zOffset, so the tween does
	/// not track a moving target. Start time and duration are recorded for pause. When the tween
	/// ends, moveToTargetTweenComplete switches to following. With ignoreTimeScale true by default,
	/// the tween still runs when Time.timeScale is 0.
	/// </summary>
	public void moveToTarget(Transform target, bool ignoreTimeScale = true){
		this.target = target;
		moveTweenTimeLeft = moveToTargetTime;
		moveState = CameraMoveState.moveToTarget;
		moveTweenStartTime = Time.realtimeSinceStartup;
		iTween.StopByName(MOVETWEENNAME);
		iTween.MoveTo(gameObject, iTween.Hash("name", MOVETWEENNAME, "position", target.position + new Vector3(0, 0, zOffset), "time", moveToTargetTime, "easetype", moveToTargetEaseType,
				"ignoretimescale", ignoreTimeScale, "onupdatetarget", gameObject, "onupdate", "moveToTargetUpdate", "oncompletetarget", gameObject, "oncomplete", "moveToTargetTweenComplete"));
	}
	
	void moveToTargetUpdate()
	{
	}
	
	/// <summary>
	/// The zoom duration is moveToTargetTime. Each tweened value goes through
	/// tweenZoomToValueUpdate into camOrthoSize, so every camera follows it. targetOrthographicSize
	/// is kept so that unPause can restart the same zoom.
	/// </summary>
	public void tweenZoomToValue(float f, bool ignoreTimeScale = true){
		zoomTweenTimeLeft = moveToTargetTime;
		zoomTweenStartTime = Time.realtimeSinceStartup;
		zoomState = CameraZoomState.tweenToValue;
		
		targetOrthographicSize = f;
		
		iTween.StopByName(ZOOMTWEENNAME);
		iTween.ValueTo(gameObject, iTween.Hash("name", ZOOMTWEENNAME, "from", camOrthoSize, "to", f, "time", moveToTargetTime, "easetype", this.tweenZoomEasetype, 
				"ignoretimescale", ignoreTimeScale, "onupdatetarget", gameObject, "onupdate", "tweenZoomToValueUpdate", "oncompletetarget", gameObject, "oncomplete","tweenZoomToValueComplete"));
	}
	
	void tweenZoomToValueUpdate(float f)
	{
		camOrthoSize = f;
	}
	
	public void tweenRotationToValue(Quaternion q, bool ignoreTimeScale = true)
	{
		tweenRotationToValue(q.eulerAngles, ignoreTimeScale);
	}
	
	/// <summary>
	/// If a rotate tween already exists, the ease-out type is used so the new rotation does not
	/// start from rest mid-turn; a fresh rotation uses the in-out ease. targetRotation is stored so
	/// that unPause can resume it.
	/// </summary>
	public void tweenRotationToValue(Vector3 v, bool ignoreTimeScale = true)
	{
		rotateState = CameraRotateState.rotating;
		rotateTweenTimeLeft = cameraRotationTime;
		rotateTweenStartTime = Time.realtimeSinceStartup;
		targetRotation = v;
		
		List<iTween> tweens = gameObject.GetComponents<iTween>().ToList();
		iTween rotateTween = tweens.FirstOrDefault(item => item._name == ROTATETWEENNAME);
		
		iTween.EaseType easeType = rotateTween == null ? cameraRotationEaseType : cameraRotationEaseTypeOngoing;
		
		iTween.RotateTo(gameObject, iTween.Hash("name", ROTATETWEENNAME, "rotation", v, "time", cameraRotationTime, "easetype", easeType, 
				"ignoretimescale", ignoreTimeScale, "onupdatetarget", gameObject, "onupdate", "tweenRotationToValueUpdate", "oncompletetarget", gameObject, "oncomplete", "tweenRotationToValueComplete"));
	}
	
	void tweenRotationToValueUpdate()
	{
		
	}
	
	/// <summary>
	/// Destroys every iTween on this object and its children immediately, so no completion callback
	/// can change the mode afterwards. It then clears the target, the smoothing velocities and the
	/// timing markers so the next follow starts fresh. camOrthoSize and previousCamState are left
	/// untouched.
	/// </summary>
	public void reset()
	{
		foreach(iTween tween in gameObject.GetComponentsInChildren<iTween>())
		{
			DestroyImmediate(tween);
		}
		
		StopAllCoroutines();
		
		moveState = CameraMoveState.still;
		rotateState = CameraRotateState.still;
		zoomState = CameraZoomState.still;
		
		target = null;
		zoomSmoothDampRefVelocity= 0;
		
		lookAheadOffset = Vector3.zero;
		followTargetRefVelocity = Vector3.zero;
		lookAheadRefvelocity = Vector3.zero;
		
		targetRotation = Vector3.zero;
		
		moveTweenStartTime = -1;
		moveTweenTimeLeft = -1;
		
		rotateTweenStartTime = -1;
		rotateTweenTimeLeft = -1;
		
		zoomTweenStartTime = -1;
		zoomTweenTimeLeft = -1;
		
	}
	
	/// <summary>
	/// Hands a finished move over to following only when a target is still set; otherwise the mode
	/// stays moveToTarget.
	/// </summary>
	void moveToTargetTweenComplete()
	{
		if (target != null){
			moveState = CameraMoveState.followTarget;
		}
		moveTweenTimeLeft = -1;
		moveTweenStartTime = -1;
	}
	
	void tweenRotationToValueComplete()
	{	
		rotateTweenTimeLeft = -1;
		rotateTweenStartTime = -1;
		targetRotation = Vector3.zero;
	}
	
	/// <summary>
	/// Returns to speed-relative zoom whenever a target is set. If that target has no rigidbody,
	/// Update then leaves the size where the tween ended.
	/// </summary>
	void tweenZoomToValueComplete()
	{	
		if (target != null){
			zoomState = CameraZoomState.targetvelocityRelative;
		}
		zoomTweenTimeLeft = -1;
		zoomTweenStartTime = -1;
	}
	
	public void setPosition(Vector3 pos)
	{
		if(cachedTransform)
		{
			cachedTransform.position = pos;
		}
	}
	
	public void stopTweens()
	{
		iTween.Stop(gameObject);
	}
	
	/// <summary>
	/// Turns the camera about z so the view matches gravity: Up gives 180°, Left 270°, Right 90°,
	/// and Down or any other value gives 0. An instant rotation skips the tween and leaves
	/// rotateState and targetRotation alone.
	/// </summary>
	public void OnGravityChange(GravityDirection g, bool rotateInstantly = false)
	{
		Vector3 eulerRotationToSet = Vector3.zero;
		switch(g)
		{
		case GravityDirection.Down:
		{
			eulerRotationToSet = Vector3.zero;
		} break;
		case GravityDirection.Up:
		{
			eulerRotationToSet = new Vector3(0, 0, 180);
		} break;
		case GravityDirection.Left:
		{
			eulerRotationToSet = new Vector3(0, 0, 270);
		} break;
		case GravityDirection.Right:
		{
			eulerRotationToSet = new Vector3(0 ,0, 90);
		}break;
		default:
		{
			eulerRotationToSet = Vector3.zero;
		} break;
		}
		if(rotateInstantly)
		{
			cachedTransform.rotation = Quaternion.Euler(eulerRotationToSet);
		}
		else
		{
			tweenRotationToValue(eulerRotationToSet);
		}
	}
	
	/// <summary>
	/// Tweens are stopped first, and the state is cloned before the modes are set to paused, so the
	/// snapshot holds the modes to restore. For each tween marked as running, the seconds elapsed
	/// since it began are stored in its time-left field; that field no longer being -1 is what
	/// unPause checks.
	/// </summary>
	public void pause()
	{
		iTween.Stop(gameObject);
		// Assigned directly rather than through camState, because the setter would otherwise
		// replace the snapshot.
		previousCamState = camState.Clone();
		moveState = CameraMoveState.paused;
		rotateState = CameraRotateState.paused;
		zoomState = CameraZoomState.paused;
		
		if(moveTweenStartTime != -1){
			moveTweenTimeLeft = Time.realtimeSinceStartup - moveTweenStartTime;
		}
		if(rotateTweenStartTime != -1){
			rotateTweenTimeLeft = Time.realtimeSinceStartup - rotateTweenStartTime;
		}
		if(zoomTweenStartTime != -1){
			zoomTweenTimeLeft = Time.realtimeSinceStartup - zoomTweenStartTime;
		}
	}
	
	/// <summary>
	/// Does nothing until a snapshot exists; after Awake, previousCamState is null. Each restarted
	/// tween runs its full duration again from the current position or size toward the stored
	/// destination. Example: pausing mid-move leaves moveState moveToTarget and moveTweenTimeLeft
	/// set, so moveToTarget(target) starts over. The paused state is then kept as the new
	/// previousCamState.
	/// </summary>
	public void unPause()
	{
		if(previousCamState != null)
		{
			CameraState tmpCamState = camState.Clone();
			moveState = previousCamState.moveState;
			if( moveState == CameraMoveState.moveToTarget && target != null && moveTweenTimeLeft != -1 ){
				moveToTarget(target);
			}
			rotateState = previousCamState.rotateState;
			if(rotateState == CameraRotateState.rotating && rotateTweenTimeLeft != -1){
				tweenRotationToValue(targetRotation);
			}
			zoomState = previousCamState.zoomState;
			if(zoomState == CameraZoomState.tweenToValue && zoomTweenTimeLeft != -1){
				tweenZoomToValue(targetOrthographicSize);
			}
			previousCamState = tmpCamState;
		}
	}
}
