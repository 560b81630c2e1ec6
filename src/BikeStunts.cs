using UnityEngine;
using System.Collections.Generic;

/**
 * Class for recognizing and instantiating stunts performed with a bike.
 * Uses FollowingText prefab in instantiating texts. FollowingText prefab
 * must be set in the editor before using, because it can't be loaded from
 * hard drive at runtime.
 * 
 * Usage: Load a instance of this class as a component in the bike gameObject
 * in the editor.
 * */

public class BikeStunts : MonoBehaviour {
		/// <summary>
		/// Master switch; when false, Update runs neither flip nor wheelie recognition, whatever
		/// the two flags below say.
		/// </summary>
		public bool stuntRecognitionOn = true;
		public bool flipRecognitionOn = true;
		public bool wheelieRecognitionOn = true;
		public float WHEELIETEXTDISTANCETHRESHOLD = 5f;
		public string WHEELIESTRING = "m wheelie!";
		/// <summary>
		/// Time allowed with both wheels off the ground or in an unrecognized state before a
		/// wheelie is cancelled; reset each frame a single wheel touches.
		/// </summary>
		public float wheelieTimeWindow = 1;					//in seconds
		public float distanceCoeffiecient = 1;
		private const int WHEELIEFONTSIZE = 50;
		private const float WHEELIECHARSIZE = 0.5f;
		private Vector2 SHADOWOFFSET = new Vector2(0.3f, -0.3f);
		private Vector2 OUTLINEOFFSET = new Vector2(0.1f, 0.1f);
		
		//some constants for flip recognition
		public const float TWISTNEEDEDTOFIRSTFLIP = 270;
 		public const float TWISTNEEDEDTOFLIP = 360;
		public const int FLIPFONTSIZE = 100;
		public const float FLIPCHARSIZE = 0.5f;
		
		//local variables
		private Transform bikeTransform;
		private BikeControl bike;

		////////////////////////////////
		//FOR INSTANTIATING FOLLOWING TEXTS
		public FollowingText followingTextPrefab;
		////////////////////////////////////
		
		////////////////////////////////
		//WHEELIE RECOGNITION VARIABLES
		public float wheelieDistance = 0;			//for showing the text & writing the scores
		private WheelScript rightWheelScript;
		private WheelScript leftWheelScript;
		
		/// <summary>
		/// Signed degrees of wheel rotation during the current wheelie; the sign depends on the
		/// wheel's angular velocity direction.
		/// </summary>
		private float wheelTwistCounter = 0;		//for counting the distance of the wheelie
		/// <summary>
		/// Filled from the wheel radius in Start, so the distance formula uses radius, not
		/// diameter.
		/// </summary>
		private float wheelRadius;				//for calculating the distance of the wheelie
		private bool wheelieOnGoing = false;		//if we are currently doing a wheelie
		private bool wheelieLeftOnGoing = false;	//for determining which wheel is doing the wheelie
		private bool wheelieRightOnGoing = false;	//for determining which wheel is doing the wheelie
		private float wheelieTimer = 0;				//for calculating the time in air, wheelies can happen if it's within a time window (wheelieTimeWindow)
		private Quaternion lastWheelRotation = Quaternion.identity;				//for counting the amount of wheel rotation during wheelie
		private FollowingText wheelieText = null;
		private Transform wheelieTextInstance = null;
		
		/////////////////////////////////
		//FLIP RECOGNITION VARIABLES
		public string BACKFLIPSTRING = "Backflip!";
		public string FRONTFLIPSTRING = "Frontflip!";
		public int initialPoolSize = 3;
		/// <summary>
		/// Signed accumulated bike roll in degrees since the bike left the ground; positive and
		/// negative mean opposite flip directions.
		/// </summary>
		private float twistCounter = 0;
		private float lastAngle;
		/// <summary>
		/// Reset to true whenever both wheels touch the ground, so each airborne run starts with a
		/// 270 degree flip.
		/// </summary>
		private bool firstFlip = true; 				//the only flip that's only 270 degrees
		private int flipNumber = 1;					//nth flip, should be incremented by one after firstFlip
		private List<FollowingText> flipTextPool;
		//the maximum distance of a wheelie
		private float _maxWheelieDistance = 0;
		public float maxWheelieDistance {
			get {
				return _maxWheelieDistance;
			} set {
				_maxWheelieDistance = value;
			}
		}
		
		private int _backflips = 0;
		private int _frontflips = 0;
		public int backflips {
			get{
				return _backflips;
			} set {
				_backflips = value;
			}
		}
		
		public int frontflips {
			get {
				return _frontflips;
			} set {
				_frontflips = value;
			}
		}
		
		public int flips {
			get {
				return frontflips + backflips;
			}
		}
		
		///////////////////////////////////////////////////////////
		// Standard MonoBehaviour-functions
		///////////////////////////////////////////////////////////
		// Use this for initialization
		void Start () {
			bikeTransform = gameObject.transform;
			// Requires a BikeControl on the same GameObject with rightWheel, leftWheel and head
			// set; Start fails otherwise.
			bike = bikeTransform.GetComponent<BikeControl>();
			
			rightWheelScript = bike.rightWheel.GetComponent<WheelScript>();
			leftWheelScript = bike.leftWheel.GetComponent<WheelScript>();
			wheelieOnGoing = false;	
			wheelieRightOnGoing = false;
			wheelieLeftOnGoing = false;
			wheelieTimer = 0;
			wheelRadius = rightWheelScript.radius;
			lastWheelRotation = Quaternion.identity;

			// Seeds the previous angle so the first frame does not count a spurious twist.
			lastAngle = bikeTransform.rotation.eulerAngles.z;
			
			// One dedicated wheelie text is kept apart from the flip pool and reused for every
			// wheelie.
			wheelieText = Instantiate(followingTextPrefab, Vector3.zero, Quaternion.identity) as FollowingText;
			wheelieText.gameObject.name = "Following Text (BikesStunts/Wheelie)";
			wheelieText.dynamicText.setFontSize(WHEELIEFONTSIZE);
			wheelieText.dynamicText.setCharacterSize(WHEELIECHARSIZE);
			wheelieText.dynamicText.setShadowOffset(SHADOWOFFSET);
			wheelieText.dynamicText.setOutlineOffset(OUTLINEOFFSET);
			wheelieText.setTarget(bike.head);
			wheelieText.disable();
			
			flipTextPool = new List<FollowingText>();
			// Pre-warms the pool; instantiateFollowingText adds each instance to flipTextPool
			// itself.
			for(int i = 0; i < initialPoolSize; i++)
				instantiateFollowingText().disable();
		}
		
		// Update is called once per frame
		void Update () {
			if(stuntRecognitionOn) {
				recognizeFlip();
				recognizeWheelie();
			}
		}
		
		///////////////////////////////////////////////////////////
		// Flip and wheelie recognition
		///////////////////////////////////////////////////////////
		private void recognizeFlip() {
			if (flipRecognitionOn) { 
				//first, let's recognize the flips
				if (!(leftWheelScript.inCollision && rightWheelScript.inCollision)){
					// Euler z wraps at 0/360, so a jump over 180 degrees between frames is treated
					// as a wrap. Example: last 350, now 10 gives -(360-350+10) = -20 degrees.
					if (Mathf.Abs(lastAngle - bikeTransform.rotation.eulerAngles.z) > 180) {
						//lets handle rotation over 360 situation 
						if (lastAngle > 180) 
							twistCounter -= TWISTNEEDEDTOFLIP - lastAngle + bikeTransform.rotation.eulerAngles.z;
		 				else 
							twistCounter += lastAngle + (TWISTNEEDEDTOFLIP - bikeTransform.rotation.eulerAngles.z);
					} 
					else {
						twistCounter += lastAngle - bikeTransform.rotation.eulerAngles.z;
					}
					
					//the first flip only requires 270 degrees twist
					if (firstFlip && Mathf.Abs(twistCounter) > TWISTNEEDEDTOFIRSTFLIP) {
						
						//call the animation for a frontflip or a backflip
						if ((bike.turned && twistCounter < -TWISTNEEDEDTOFIRSTFLIP) || (!bike.turned && twistCounter > TWISTNEEDEDTOFIRSTFLIP)) {
							showFlipText(false);
							AudioManager.Instance.playFrontflip();
							frontflips++;
						} else {
							showFlipText(true);
							AudioManager.Instance.playBackflip();
							backflips++;
						}
						//handle the overturn, keeping its direction
						twistCounter -= Mathf.Sign(twistCounter) * TWISTNEEDEDTOFIRSTFLIP;
						firstFlip = false;
					}
					
					//other flips require 360 degrees twist around the bike
					if (!firstFlip && Mathf.Abs(twistCounter) > TWISTNEEDEDTOFLIP) {
						//call the animation for a frontflip or a backflip
						flipNumber++;
						if ((bike.turned && twistCounter < -TWISTNEEDEDTOFLIP) || (!bike.turned && twistCounter > TWISTNEEDEDTOFLIP)) {
							showFlipText(false);
							AudioManager.Instance.playFrontflip();
							frontflips++;
						} else {
							showFlipText(true);
							AudioManager.Instance.playBackflip();
							backflips++;
						}
						//handle the overturn, keeping its direction
						twistCounter -= Mathf.Sign(twistCounter) * TWISTNEEDEDTOFLIP;
					}
				} else {
					// Landing with both wheels resets the flip chain.
					firstFlip = true;
					flipNumber = 1;
					twistCounter = 0;
				}
				// Must run every frame, even on the ground, so the next airborne frame compares
				// against a fresh angle.
				lastAngle = bikeTransform.rotation.eulerAngles.z;
			}
		}

		private void recognizeWheelie() {
			if (wheelieRecognitionOn) {
				wheelieTimer+=Time.deltaTime;
				//first, update the max wheelie distance
				if (wheelieOnGoing && wheelieDistance > 0 && wheelieDistance > maxWheelieDistance) 
					maxWheelieDistance = wheelieDistance;	
				
				//both wheels in the air
				if (!leftWheelScript.inCollision && !rightWheelScript.inCollision) {
					// Fully airborne is not a wheelie and does not cancel one at once; the timer runs
					// on, so a landing after more than the time window cancels it below.
				}
				//both wheels in collision or time window exceeded, cancel the wheelie
				else if ((leftWheelScript.inCollision && rightWheelScript.inCollision) || wheelieTimer > wheelieTimeWindow) {
					wheelieTimer = 0;
					wheelieOnGoing = false;
					wheelieRightOnGoing = false;
					wheelieLeftOnGoing = false;
					wheelieDistance = 0;
					wheelTwistCounter = 0f;			
					lastWheelRotation = Quaternion.identity;

				}
				//only the left wheel in collision
				else if (leftWheelScript.inCollision && !rightWheelScript.inCollision) { 
					
					//this is the start of the new wheelie
					if (!wheelieOnGoing) {
						wheelTwistCounter = 0f;
						wheelieDistance = 0;
						wheelieOnGoing = true;
						wheelieLeftOnGoing = true;
						// Rotation baseline for this wheel; the first frame adds no distance.
						lastWheelRotation = bike.leftWheel.rotation;
					}
					//not the first, continue the wheelie recognition 
					else if (!wheelieRightOnGoing) {


						//clock or counter clockwise?
						if (bike.leftWheel.rigidbody.angularVelocity.z > 0) {
							// Quaternion.Angle is always non-negative, so the angular velocity
							// sign gives the direction. The left and right wheels use opposite
							// signs.
							wheelTwistCounter -= Quaternion.Angle(lastWheelRotation, bike.leftWheel.rotation);
						} else {
							wheelTwistCounter += Quaternion.Angle(lastWheelRotation, bike.leftWheel.rotation);
						}
						lastWheelRotation = bike.leftWheel.rotation;
						// Example: 720 degrees with radius 0.5 and coefficient 1 gives
						// 720/360*0.5*1 = 1.
						wheelieDistance = wheelTwistCounter/360 * wheelRadius * distanceCoeffiecient;
						
					}
					//some other wheel doing wheelie, failed
					else {
						wheelieTimer = 0;
						wheelieOnGoing = false;
						wheelieRightOnGoing = false;
						wheelieDistance = 0;
						wheelTwistCounter = 0f;
						lastWheelRotation = Quaternion.identity;

					}
					// Any frame with exactly one wheel down keeps the time window open.
					wheelieTimer = 0; //reset the timer
					
						//only the right wheel in collision
					} else if (!leftWheelScript.inCollision && rightWheelScript.inCollision) {
						//this is the start of the new wheelie
						if (!wheelieOnGoing) {
							wheelTwistCounter = 0f;
							wheelieDistance = 0;
							wheelieOnGoing = true;
							wheelieRightOnGoing = true;
							lastWheelRotation = bike.rightWheel.rotation;
						}
						//not the first, continue the wheelie recognition 
						else if (!wheelieLeftOnGoing) {
							//clock or counter clockwise?
							if (bike.rightWheel.rigidbody.angularVelocity.z > 0) {
								wheelTwistCounter += Quaternion.Angle(lastWheelRotation, bike.rightWheel.rotation);
							} else {
								wheelTwistCounter -= Quaternion.Angle(lastWheelRotation, bike.rightWheel.rotation);
							}
							lastWheelRotation = bike.rightWheel.rotation;
							wheelieDistance = wheelTwistCounter/360 * wheelRadius * distanceCoeffiecient;
					
						}
						//some other wheel doing wheelie, failed
						else {
							wheelieTimer = 0;
							wheelieOnGoing = false;
							wheelieLeftOnGoing = false;
							wheelieDistance = 0;
							wheelTwistCounter = 0f;
							lastWheelRotation = Quaternion.identity;

						}
						wheelieTimer = 0; //reset the timer
					}
				
				//show the text when wheelie exceedes the given treshold
				if (wheelieDistance > WHEELIETEXTDISTANCETHRESHOLD) {
					wheelieText.wakeUp();
					wheelieText.dynamicText.text = ((int)wheelieDistance)+WHEELIESTRING;
				} else {
					wheelieText.sleep();
				}
			}
		}
		
		///////////////////////////////////////////////////////////
		// Flip functions
		///////////////////////////////////////////////////////////
		private void showFlipText(bool backflip) {
			// Reuses the first idle pooled text; if all are busy, the pool grows by one and never
			// shrinks.
			FollowingText instance = getFollowingText();
			instance.gameObject.name = "Following Text (BikesStunts/Flip)";
			instance.dynamicText.fontSize = FLIPFONTSIZE;
			instance.dynamicText.text = backflip ? BACKFLIPSTRING : FRONTFLIPSTRING;
			instance.setTarget(bike.head);
			// Flip texts pop up at the head position and stay there instead of tracking the bike.
			instance.follow = false;
			instance.playPopUpAnimation();
		}
		
		private FollowingText getFollowingText() {
			if (flipTextPool != null && flipTextPool.Count > 0) {
				foreach(FollowingText text in flipTextPool) {
					if (!text.isBusy())
						return text;
				}
			}
			return instantiateFollowingText();
		}
		
		private FollowingText instantiateFollowingText() {
			FollowingText instance = Instantiate(followingTextPrefab, Vector3.zero, Quaternion.identity) as FollowingText;
			instance.dynamicText.fontSize = FLIPFONTSIZE;
			instance.dynamicText.charSize = FLIPCHARSIZE;
			instance.dynamicText.shadowOffset = SHADOWOFFSET;
			instance.dynamicText.outlineOffset = OUTLINEOFFSET;
			flipTextPool.Add(instance);
			return instance;
		}

		//reset all stunt variables
		public void reset() {
			maxWheelieDistance = 0;
			backflips = 0;
			frontflips = 0;
			twistCounter = 0;
			// Sets lastAngle to 0 rather than the current angle, so the next airborne frame may
			// count a twist from 0.
			lastAngle = 0;
			firstFlip = true;
			
			wheelieTimer = 0;
			wheelieOnGoing = false;	
			wheelieRightOnGoing = false;
			wheelieLeftOnGoing = false;
			wheelieDistance = 0;
			wheelTwistCounter = 0;
			lastWheelRotation = Quaternion.identity;

			// Hides every pooled text, including ones mid-animation.
			foreach (FollowingText f in flipTextPool)
				f.disable();			
			wheelieText.disable();
		}
}
