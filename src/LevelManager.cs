/*
 * Runs one play session of a level. Awake finds the scene's bike, camera, input, collectables,
 * goal and timer objects by name or tag. It leaves the level waiting for a first tap with time
 * stopped. TapStart starts the timer and sets the gameplay time scale. Reaching the exit point
 * saves results through UpdateGameState. The death paths (OutOfBoundaries, HeadHit, WheelCrush) go
 * through LevelFailed and then call Restart, either after a time tween callback or after a
 * real-time delay. The flags playerDead, levelOver, waitingForTapToStart and isGamePaused are
 * shared by all these paths, and Restart sets each of them back.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelledorUtilities;

public class LevelManager : MonoBehaviour
{
	[HideInInspector] public BikeControl bike;
	Transform bikeRoot;
	[HideInInspector] public BikeStunts bikeStunts;
	[HideInInspector] public InputManager inputMgr;
	[HideInInspector] public Collectables collectables;
	[HideInInspector] public GoalManager gm;
	[HideInInspector] public Timer timer;
	
		
	public Transform spawnpoint;
	
	public CameraMovement cameraMovement;
	
	public GameplayUI ngui;
	
	public ParticleSystem starSystem;
	
	/// <summary>
	/// True from Awake, and again after each Restart, until TapStart clears it.
	/// </summary>
	public bool waitingForTapToStart;
	public bool isGamePaused = false;
	public bool playerDead = false;
	public bool levelOver = false;
	public bool newRecordTime = false;
	/// <summary>
	/// Chooses how HeadHit and WheelCrush restart: true waits for the time-stop tween callback,
	/// false uses RestartWithDelay with restartDelay.
	/// </summary>
	public bool tweenTimeToZeroAfterDeath = true;
	
	public AnimatedExplosion explosion; 
	
	List<Camera> m_gamePlayCameras = new List<Camera>();
	public List<Camera> gamePlayCameras
	{
		get { return m_gamePlayCameras; }	
	}
	
	ParticleSystem instantiatedStarSystem;
	LevelObjects levelObjects;
			
	/// <summary>
	/// Seconds of real time, not scaled time, before a delayed restart.
	/// </summary>
	public float restartDelay = 0;	
	/// <summary>
	/// PauseGame stops all coroutines, so these two fields remember a pending delayed restart; -1
	/// in timeLeftToRestart means nothing remains to resume.
	/// </summary>
	bool restarting = false;
	
	float timeLeftToRestart = -1f;


	
//******************************************************************
//								AWAKE
	
	void Awake ()
	{		
		//DO this first so that the level stats can be updated correctly
		GameStateManager gsm = Singleton<GameStateManager>.Instance;
		// FindWithTag returns null when no object has the tag, so a scene without a GoalManager
		// fails here.
		gm = GameObject.FindWithTag("GoalManager").GetComponent<GoalManager>();
		
		//Main camera
		var cameraObject = GameObject.Find("Camera");
		cameraMovement = cameraObject.GetComponent<CameraMovement>();
		// Replaces the initial empty list with every Camera under the object named "Camera".
		m_gamePlayCameras = cameraObject.GetAllComponentsInChildren<Camera>().ToList();
			
		//Bike
		bikeRoot = GameObject.Find("/Bike root").transform;
		bike = bikeRoot.GetComponent<BikeControl>();
		bikeStunts = bikeRoot.GetComponent<BikeStunts>();

		//InputManager
		inputMgr = GameObject.Find("InputManager").GetComponent<InputManager>();

		//Collectables 
		collectables = GameObject.Find("Collectables").GetComponent<Collectables>();
		
		spawnpoint = GameObject.Find("spawnpoint").transform;
				
		// PhysicsObjects is optional; when it is absent, levelObjects stays null and Restart skips
		// it.
		if (GameObject.Find("PhysicsObjects") != null)
			levelObjects = GameObject.Find("PhysicsObjects").GetComponent<LevelObjects>();
		
		
		// The star effect is created once, kept inactive, and then reused by each head-hit
		// animation.
		instantiatedStarSystem = Instantiate(starSystem, Vector3.zero, Quaternion.identity) as ParticleSystem;
		instantiatedStarSystem.gameObject.SetActive (false);
		
		waitingForTapToStart = true;
		playerDead = false;
		levelOver = false;
		isGamePaused = false;
		
		timer = GameObject.Find("Timer").GetComponent<Timer>();

		// Until the first tap the camera follows bike.root; TapStart switches it to the cached
		// bikeRoot.
		cameraMovement.followTarget(bike.root);
		
		GA.API.Design.NewEvent("LevelStart:" + gsm.currentLevelId + ":" + gsm.currentVehicleId);
	}
//******************************************************************
	
	void Start () {
		GameStateManager gsm = Singleton<GameStateManager>.Instance;
		
		// The golden apple is hidden when the saved level state already marks it as collected;
		// Restart repeats this check.
		CollectableApple goldenApple = collectables.goldenApple;
		
		if(goldenApple != null) {
			if(gsm.currentLevel.isGoldenAppleCollected.ToBool()) 
				goldenApple.SetEnabled(false);
			else
				goldenApple.SetEnabled(true);
		}		
			
		Singleton<GravityManager>.Instance.InitGravity(Singleton<GameStateManager>.Instance.DefaultGravity, Singleton<GameStateManager>.Instance.DefaultGravityMagnitude);
		// Time stays stopped until TapStart sets the gameplay time scale.
		Singleton<TimeManager>.Instance.StopTime();		
	}
	//******************************************************************
	
	void PlayHeadHitAnimation (Vector3 position)
	{
		instantiatedStarSystem.gameObject.SetActive (true);
		instantiatedStarSystem.transform.position = position;
		
		instantiatedStarSystem.Play ();
	}
	
	
	//******************************************************************
	//						OFFICIAL LEVEL WIN
	//
		
		//triggered by exit point trigger
		public void OnExitPointHit()
		{
			// This guard makes a second exit hit, or an exit hit after a failure, do nothing.
			if (levelOver)
				return;

			GameStateManager gsm = Singleton<GameStateManager>.Instance;

			//Acquire apples from collectables manager.
			gsm.apples += collectables.applesCollected;
			if (collectables.isGoldenAppleCollected)
				gsm.goldenApples++;

			bikeStunts.stuntRecognitionOn = false;
			gm.OnExitPointHit();
			// The timer is stopped before UpdateGameState, so the time that gets saved and
			// compared is final.
			timer.stopTimer();
			levelOver = true;
			inputMgr.inputEnabled = false;
			
			//Save to gamestate manager
			UpdateGameState();	
			
			//continue time
			Singleton<TimeManager>.Instance.TweenStopTime();
			
			StartCoroutine(ngui.OnLevelCompleted());
			Singleton<AudioManager>.Instance.levelCompleted();
			
			GA.API.Design.NewEvent("LevelEnd:Success:" + gsm.currentLevelId);
		}
		//******************************************************************
	
	
	
	void TimeTweeningComplete()
	{
		Restart();
	}

	/// <summary>
	/// Counts the delay in real time, so it still advances while time is stopped or tweened. It
	/// writes the remaining time every frame: with time 2 and a pause after 0.5 s,
	/// timeLeftToRestart is about 1.5, and ContinueGame restarts the wait with that value.
	/// </summary>
	IEnumerator RestartWithDelay(float time)
	{
		restarting = true;
		var start = Time.realtimeSinceStartup;
		while(start + time > Time.realtimeSinceStartup)
		{
			timeLeftToRestart = start + time - Time.realtimeSinceStartup;
			yield return null;
		}
		
		Restart();
		
		restarting = false;
		timeLeftToRestart = -1f;
	}
	
//******************************************************************
//						  UPDATE STATE
	void UpdateGameState ()
	{
		GameStateManager gsm = Singleton<GameStateManager>.Instance;

		//all time shortest
		if(timer != null && timer.timePassed > 0 && timer.timePassed < gsm.currentLevel.allTime.time)
            newRecordTime = true;
		
		
        gsm.OnLevelWasCompleted(gsm.currentLevelId, timer.timePassed, gm.completedGoalArray(), collectables.isGoldenAppleCollected);		
	}
//******************************************************************


//******************************************************************
//									TAP START
	public void TapStart()
	{
		// Time starts running only here, after Start and Restart stopped it.
		Singleton<TimeManager>.Instance.SetGameplayTimeScale();	
		timer.startTimer();
		waitingForTapToStart = false;
		
		cameraMovement.followTarget(bikeRoot);
		
		ngui.OnFirstTap();
	}
//******************************************************************

	IEnumerator waitForEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
	}

//******************************************************************
//                                 RESTART
	public void Restart ()
	{	
		GameStateManager gsm = Singleton<GameStateManager>.Instance;

		
		
		//Stop game:
		StopAllCoroutines();
		// Stopping coroutines and tweens first keeps a pending delayed restart or time tween from
		// firing again after this reset; a delayed restart stopped here is no longer pending.
		restarting = false;
		timeLeftToRestart = -1f;
		iTween.Stop(gameObject);
		Singleton<TimeManager>.Instance.StopTime();
		
		//Play a sound:
		Singleton<AudioManager>.Instance.levelReset();
			waitForEndOfFrame();
		
		//Actions (move player back to spawnpoint etc)
		bike.Reset();
		bikeStunts.reset();
		bikeStunts.stuntRecognitionOn = true;
		// Gravity on the bike returns to down before it is moved back to the spawnpoint pose.
		bike.gravity.gravity = GravityDirection.Down;
		bikeRoot.position = spawnpoint.position;
		bikeRoot.rotation = spawnpoint.rotation;
		
		if (levelObjects != null)
			levelObjects.reset();
		if (instantiatedStarSystem)
			instantiatedStarSystem.Clear ();
		
		
		//UI
		ngui.levelRestarted();
		collectables.Reset();	
		inputMgr.Reset();
		
		//Gamestate
		gm.reset();
		playerDead = false;
		levelOver = false;
		
		// Global gravity returns to the default, which undoes any change made by a gravity apple.
		Singleton<GravityManager>.Instance.ChangeGravity(Singleton<GameStateManager>.Instance.DefaultGravity);
		timer.resetTimer();
		isGamePaused = false;
		newRecordTime = false;

		waitingForTapToStart = true;
		cameraMovement.reset();
		
		// The camera tweens its rotation back to zero, its position to the bike and its zoom to
		// the level start size.
		cameraMovement.tweenRotationToValue(Quaternion.Euler(Vector3.zero), true);
		cameraMovement.moveToTarget(bikeRoot, true);
		cameraMovement.tweenZoomToValue(cameraMovement.levelStartZoomSize, true);
		
		
		//collectables
		CollectableApple goldenApple = collectables.goldenApple;
		if(goldenApple != null) {
			if(gsm.currentLevel.isGoldenAppleCollected.ToBool()) 
				goldenApple.SetEnabled(false);
			else
				goldenApple.SetEnabled(true);
		}
		
	}
//******************************************************************

//******************************************************************
//						PAUSE/CONTINUE

	public void PauseGame()
	{
		// Stopping all coroutines also halts a running RestartWithDelay. Its restarting flag and
		// remaining time are left set so that ContinueGame can resume it.
		if (!isGamePaused) {
			//Pause game
			iTween.Pause(gameObject);
			StopAllCoroutines();
			Singleton<TimeManager>.Instance.Pause();
			inputMgr.inputEnabled = false;
			
			//Sound
			Singleton<AudioManager>.Instance.pause();
			cameraMovement.pause();
			isGamePaused = true;
		}
	}
//******************************************************************
	
	public void ContinueGame()
	{
		if (isGamePaused)
		{
			//Continue game 
			iTween.Resume(gameObject);
			// Resumes a delayed restart that PauseGame interrupted, using only the time that was
			// left.
			if(restarting && timeLeftToRestart != -1f)
				StartCoroutine(RestartWithDelay(timeLeftToRestart));

			Singleton<TimeManager>.Instance.Continue();
			isGamePaused = false;
			Singleton<AudioManager>.Instance.unPause();
			cameraMovement.unPause();
			
			// Input stays disabled after a win or a failure, even when play is unpaused.
			if (levelOver)
				inputMgr.inputEnabled = false;
			else 
				inputMgr.inputEnabled = true;
		}
	}

	
//*********************COLLECTABLE LOGIC**************************

	public void OnAppleCollected()
	{
	}
	
	/// <summary>
	/// Changes global gravity, the bike's own gravity and the camera orientation together, so all
	/// three agree.
	/// </summary>
	public void OnGravityAppleCollected(GravityDirection g)
	{		
		Singleton<GravityManager>.Instance.ChangeGravity(g);
		bike.gravity.gravity = g;
		cameraMovement.OnGravityChange(g, false);
	}
	
	public void OnGoldenAppleCollected()
	{
	}
	
	public void OnThingBroken()
	{
		gm.OnThingBroken();
	}
	
	/// <summary>
	/// Shared failure steps; callers set playerDead themselves and then choose how the restart
	/// happens.
	/// </summary>
	public void LevelFailed()
	{
		bike.ReleaseDriver();
		bike.SetBodyCollidersTrigger(false);

		bikeStunts.stuntRecognitionOn = false;
		collectables.SetExitPointCollectable(false);
		timer.stopTimer();
		levelOver = true;
		inputMgr.inputEnabled = false;
		
		Singleton<AudioManager>.Instance.levelFailed();
		
		
		GA.API.Design.NewEvent("LevelEnd:Fail:" + Singleton<GameStateManager>.Instance.currentLevelId);
	}

	/// <summary>
	/// Always restarts through RestartWithDelay, whatever tweenTimeToZeroAfterDeath is set to.
	/// </summary>
	public void OutOfBoundaries()
	{
		if (!playerDead) {
			
			playerDead = true;
			LevelFailed();
			
			cameraMovement.followTarget(bike.head);
			StartCoroutine(RestartWithDelay(restartDelay));
		}
	}

	public void HeadHit()
	{
		// The playerDead guard lets only the first death event of a run start a restart.
		if (!playerDead) {
			Vector3 starPosition = new Vector3(bike.head.position.x, bike.head.position.y, 5);
			playerDead = true;
			
			LevelFailed();
			
			PlayHeadHitAnimation(starPosition);
			cameraMovement.followTarget(bike.head);
				
				
			if (tweenTimeToZeroAfterDeath)
			Singleton<TimeManager>.Instance.TweenStopTime(gameObject, "TimeTweeningComplete");
			else
				StartCoroutine(RestartWithDelay(restartDelay));
	
			
		}
	}
	
	//called from wheels (childtriggers)
	public void SpikeHit(Collision col = null)
	{
		
		// Called with no collision, this does nothing; otherwise the wheel whose tag was hit is
		// detached.
		if (col != null)
		{
			
			var tagCollided = col.gameObject.tag;
			if(tagCollided == "LeftWheel")
				bike.DetachLeftWheel();
			
			if(tagCollided == "RightWheel")
				bike.DetachRightWheel();
		}
	}
	
	public void WheelCrush()
	{
		if (!playerDead) {
			playerDead = true;
			LevelFailed();
			
			if (tweenTimeToZeroAfterDeath)
				Singleton<TimeManager>.Instance.TweenStopTime(gameObject, "TimeTweeningComplete");
			else
				StartCoroutine(RestartWithDelay(restartDelay));
		}
	}
		
	public void OnLeftWheelDamaged()
	{
		bike.DetachLeftWheel();
	}
	
	public void OnRightWheelDamaged()
	{
		bike.DetachRightWheel();
	}

	/// <summary>
	/// Plays the head-hit visuals and releases the driver, but it leaves playerDead, levelOver, the
	/// timer and input as they are.
	/// </summary>
	public void DeathButPassed()
	{
		bikeStunts.stuntRecognitionOn = false;
		Vector3 starPosition = new Vector3(bike.head.position.x, bike.head.position.y, 5);
		bikeRoot.GetComponent<BikeControl>().ReleaseDriver();
		PlayHeadHitAnimation(starPosition);
		cameraMovement.followTarget(bike.head);
	}
	
}
