/*
 * Runs the in-game NGUI overlay through four screens: tap to start, gameplay, paused and level
 * completed. ChangeState records the previous and current state, hides the old screen's widgets,
 * shows the new one's, then raises InGameNGUIStateChanged. Every Show first lays out and refreshes
 * the three goal icons from a sorted goal array built from the game state's completed-goal flags.
 * OnLevelCompleted rebuilds that array, keeping the old one, so animateStars can tell new stars
 * from earlier ones. The control-button properties find their buttons by child name on first use,
 * and menu handlers hand work to the level manager, game state manager or world map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Used to manage GameplayUI state

public enum GameplayUIState { TapToStart, Gameplay, Paused, LevelCompleted }
public enum GameplayLevelCompletedState { Won, Time, Apples, Crash }

public class GameplayUI : MonoBehaviour {

	/// <summary>
	/// Start copies this into both tracked states but then always shows the tap-to-start screen, so
	/// the value only changes what OnFirstTap and ChangeState see as the current state.
	/// </summary>
	public GameplayUIState initialUiState; //Used for testing in editor

	[HideInInspector]
	private GameplayUIState currentState_m;
	/// <summary>
	/// Read by changeGoalIconState to decide whether icons tween in from their tap-to-start layout,
	/// and by OnContinueButtonClicked to pick the screen to return to after a pause.
	/// </summary>
	private GameplayUIState previousState_m;

	/// <summary>
	/// Raised at the end of ChangeState, after the old screen is hidden and the new one shown;
	/// Start's initial setup does not raise it.
	/// </summary>
	public event System.EventHandler<InGameNGUIStateChangeEventArgs> InGameNGUIStateChanged;
	
	public UIAtlas uiAtlas;

	/// <summary>
	/// The goal icon transforms are reparented between these two anchors: left during gameplay,
	/// center on the other screens.
	/// </summary>
	public UIAnchor leftAnchor, centerAnchor; //Used to switch goal icon panels

	/// <summary>
	/// Indexed in parallel with goalTweenPos, goalTweenScale, goalLeftPositions and
	/// goalCenterPositions, so all of them need the same length; Start expects exactly three.
	/// </summary>
	public Transform[] goalTransform; //array of references to goalicon transforms
	public Transform[] goalLeftPositions; //array of references to left position transforms
	public Transform[] goalCenterPositions; //array of references to center position transforms

	public TweenPosition[] goalTweenPos;
	public TweenScale[] goalTweenScale;
	/// <summary>
	/// Local positions captured in Start and restored each time the tap-to-start screen is shown;
	/// only filled when goalTransform has exactly three entries.
	/// </summary>
	private Vector3[] goalInitPos;
	
	//Sprites/Labels used to display goals
	public UISprite[] goalIconSprites;
	/// <summary>
	/// These three arrays are indexed by position in the sorted goal array, so each needs at least
	/// as many entries as there are goals.
	/// </summary>
	public UISprite[] goalCompletedSprites;
	public UILabel[] goalTextLabels;
	public UISprite[] goalDontDoSprites;

	/// <summary>
	/// Sprite names in uiAtlas, picked per LevelGoal by changeGoalSprite.
	/// </summary>
	const string appleSpriteName = "_Apple";
	const string goldenAppleSpriteName = "_GoldenApple";
	const string breakSpriteName = "_Breakthing";
	const string timeSpriteName = "_Clock";
	const string exitSpriteName = "_ExitPoint";
	const string flipSpriteName = "_Flip";
	const string wheelieSpriteName = "_Wheelie";

	/// <summary>
	/// Copied from the level manager in Start; turns the completed-goal flags into the sorted Goal
	/// array.
	/// </summary>
	private GoalManager gm;
	/// <summary>
	/// One star per sorted goal index, used both by the pause screen and by the level-completed
	/// star animation.
	/// </summary>
	public UISprite[] filledStarSprites;

	/// <summary>
	/// Built on the first Show and rebuilt only in OnLevelCompleted, so after a restart the icons
	/// keep the flags fetched at the last completion.
	/// </summary>
	private Goal[] sortedGoals;
	/// <summary>
	/// Holds the array from before the last rebuild; animateStars compares it with sortedGoals to
	/// find goals completed in this run.
	/// </summary>
	private Goal[] oldSortedGoals;
	
	public UILabel tapToStart;

	public UISprite goalBackground;
	public Collider backgroundCollider;

	public UILabel levelTitleLabel;
	public UILabel timerTextLabel; //Timer text
	/// <summary>
	/// If still null after Start's lookup, Update leaves the timer label text unchanged.
	/// </summary>
	public Timer timer;

	public UILabel levelCompletedTimeLabel;
	public UILabel timeDifferenceLabel;
	
	public Color positiveDifferenceColor = Color.green, neutralDifferenceColor = Color.white, negativeDifferenceColor = Color.red;
	public GameObject newRecordGO;

	public GameObject apples;
	public GameObject goldenApples;

	[HideInInspector]
	public GameObject minimap; //Gameobjects used to show/hide map
	public GameObject minimapBorder;
	
	// Input stuffs
	public InputUIManager inputUIManager;

	public UIButton pauseButton; //Pause button on gameplay screen
	public UIButton restartButton; //Restart -"-

	/// <summary>
	/// Enabled only on the gameplay screen; tap to start and the level-completion delay turn it
	/// off.
	/// </summary>
	public UIButtonMessage restartButtonMessage;

	public GameObject[] pauseMenuGos; //GameObjects with components that are made active/inactive in order to show pause menu

	public GameObject emptyStars;
	public GameObject[] levelCompletedGos; //GameObject that are "activated" when showing level completed panel

	public UILabel skipLevelPriceLabel;
	public GameObject skipLevelGO;

	public GameObject background; //Hides labels in background
	public UITweener backgroundTween;
	public TweenAlpha[] starTweens;

	public LevelManager lvlMgr;

	/// <summary>
	/// Backing fields filled by SetAllButtons; the public properties may return them swapped.
	/// </summary>
	private UIButton AccelerateButton_m, BrakeButton_m;
	/// <summary>
	/// With the four-button scheme and a bike found, returns the brake backing button while the
	/// bike is turned, so accelerate keeps meaning the same on-screen side after turning; otherwise
	/// returns the accelerate backing button.
	/// </summary>
	public UIButton AccelerateButton
	{
		get
		{
			if(!buttonsFetched)
			{
				SetAllButtons();
			}
			
			// bikeControl is looked up only once in SetAllButtons, so if the bike did not exist
			// then, no swap ever happens here.
			if (Singleton<GameStateManager>.Instance.controlScheme == ControlScheme.FourButtons && bikeControl != null)
			{
				if(bikeControl.turned)
				{
					return BrakeButton_m;
				}
				else
				{
					return AccelerateButton_m;
				}
			}
			else
			{
				return AccelerateButton_m;
			}
		}
	}
	/// <summary>
	/// Mirror of AccelerateButton: in the four-button scheme with a turned bike it returns the
	/// accelerate backing button.
	/// </summary>
	public UIButton BrakeButton
	{
		get
		{
			if(!buttonsFetched)
			{
				SetAllButtons();
			}

			if (Singleton<GameStateManager>.Instance.controlScheme == ControlScheme.FourButtons && bikeControl != null)
			{
				if(bikeControl.turned)
				{
					return AccelerateButton_m;
				}
				else
				{
					return BrakeButton_m;
				}
			}
			else
			{
				return BrakeButton_m;
			}
		}
	}
	private UIButton RotateLeftButton_m;
	/// <summary>
	/// Never swapped; only filled on the first lookup.
	/// </summary>
	public UIButton RotateLeftButton
	{
		get
		{
			if(!buttonsFetched)
			{
				SetAllButtons();
			}
			return RotateLeftButton_m;
		}
	}	
	private UIButton RotateRightButton_m;
	public UIButton RotateRightButton
	{
		get
		{
			if(!buttonsFetched)
			{
				SetAllButtons();
			}
			return RotateRightButton_m;
		}
	}
	private UIButton TurnButton_m;
	/// <summary>
	/// The four-button scheme finds no turn button, so there this returns the same button as
	/// BrakeButton; other schemes get the backing field, which only the five-button lookup fills.
	/// </summary>
	public UIButton TurnButton
	{
		get
		{
			if(!buttonsFetched)
			{
				SetAllButtons();
			}

			if (Singleton<GameStateManager>.Instance.controlScheme == ControlScheme.FourButtons && bikeControl != null)
			{
				if(bikeControl.turned)
				{
					return AccelerateButton_m;
				}
				else
				{
					return BrakeButton_m;
				}
			}
			else
			{
				return TurnButton_m;
			}
		}
	}
	/// <summary>
	/// Set at the end of SetAllButtons even if some lookups failed, so the search runs once per
	/// instance.
	/// </summary>
	private bool buttonsFetched;

	/// <summary>
	/// Found by the object name "Bike root" in SetAllButtons; stays null if no such object exists
	/// then.
	/// </summary>
	BikeControl bikeControl;

	/// <summary>
	/// Its count also caps how many entries updateTopList requests.
	/// </summary>
	public List<TopListItem> topListItems = new List<TopListItem>();

	public AudioClipPlayer firstStarACPlayer, secondStarACPlayer, thirdStarACPlayer;
	
	public UIStarController firstStarController, secondStarController, thirdStarController;
	
	/// <summary>
	/// Seconds of real time, so the wait in OnLevelCompleted still ends when Time.timeScale is
	/// zero.
	/// </summary>
	public float guiDelayOnLevelCompletion = 1f;

	/// <summary>
	/// Previous best time compared against the current run; -1 means there is none, and the label
	/// is hidden.
	/// </summary>
	private float oldBestTime;

	public Camera uiCamera;

	// Use this for initialization
	void Start () {
		GameStateManager gsm = Singleton<GameStateManager>.Instance;

		//Get/find timer
		if(timer == null) //Try to find runtime
		{
			// Fallback when no timer was assigned in the inspector: the first object tagged Timer.
			GameObject go = GameObject.FindWithTag("Timer");
			if(go != null)
			{
				timer = go.GetComponent<Timer>();
			}
		}
		if(timer == null)
		{
			Debug.Log("Couldn't find timer");
		}

		if(timerTextLabel == null)
		{
			Debug.Log("Timer text label null");
		}


		//Get initial positions of goalicons
		if(goalTransform != null && goalTransform.Length == 3)
		{
			// goalInitPos stays null unless there are exactly three icons, and the tap-to-start
			// layout reads it.
			goalInitPos = new Vector3[3];
			for (int i = 0; i < 3; i++) {
				goalInitPos[i] = goalTransform[i].localPosition;
			}

		}
		else
		{
			Debug.Log("Goal transform array not properly initialized. Array must contain three transforms.");		
		}
		
		if(leftAnchor == null || centerAnchor == null)
		{
			Debug.Log("UIPanels not assigned");
		}

		minimap = GameObject.FindWithTag("MiniMap");
		// Must be set before the Show call below, which builds the sorted goals through gm.
		gm = lvlMgr.gm;
		Level currentLevel = gsm.currentLevel;
		levelTitleLabel.text = currentLevel.name;
		// Seeds the comparison used by updateBottomTimeLabels; levelRestarted reloads it from the
		// game state later.
		oldBestTime = currentLevel.allTime.time;

		inputUIManager.SetControlScheme(gsm.controlScheme);
		EnableMinimap(gsm.isMinimapVisible);
		
		// Set before the Hide calls because Hide(Gameplay) reads currentState_m: when it is
		// TapToStart, the minimap just enabled above is left on.
		currentState_m = initialUiState;
		previousState_m = initialUiState;

		// Hides every other screen and shows tap to start directly, without ChangeState, so no
		// state-changed event fires here.
		Hide(GameplayUIState.Gameplay);
		Hide(GameplayUIState.Paused);
		Hide(GameplayUIState.LevelCompleted);

		Show(GameplayUIState.TapToStart);
	}
	
	// Update is called once per frame
	void Update () {
		// Skips the label copy while a scene load is in progress.
		if (!Application.isLoadingLevel)
		{
			//Update timer
			if(timer != null)
			{
				if(timerTextLabel != null)
				{
					timerTextLabel.text = timer.timeString;
				}
			}
		}
	}
	
	/// <summary>
	/// The states are recorded before Hide and Show because both read them: Show's icon layout
	/// reads previousState_m, and Hide(Gameplay) reads currentState_m, which already holds the
	/// target. For example, going from Gameplay to Paused disables the minimap, while Gameplay to
	/// TapToStart leaves it alone.
	/// </summary>
	public void ChangeState(GameplayUIState from, GameplayUIState to)
	{
		previousState_m = from;
		currentState_m = to;
		Hide(from);
		Show (to);
		
		InGameNGUIStateChangeEventArgs e = new InGameNGUIStateChangeEventArgs();
		e.oldState = from;
		e.newState = to;
		OnInGameNGUIStateChanged(e);
	}
	
	private void Hide(GameplayUIState s)
	{
		switch (s) 
		{
			case GameplayUIState.TapToStart:
				tapToStart.enabled = false;
				goalBackground.enabled = false;

				// Hides the on-screen controls for the current scheme; Show of tap to start or
				// gameplay brings them back.
				inputUIManager.ShowCurrentControlScheme(false);
				
				backgroundCollider.enabled = false;
				levelTitleLabel.gameObject.SetActive(false);

				pauseButton.gameObject.SetActive(false);
				restartButton.gameObject.SetActive(false);

				break;
			case GameplayUIState.Gameplay:
				// Entering tap to start from gameplay (a restart) keeps the minimap; every other
				// target hides it.
				if(currentState_m != GameplayUIState.TapToStart)
				{
					EnableMinimap(false);
				}
				
				inputUIManager.ShowCurrentControlScheme(false);

				pauseButton.gameObject.SetActive(false);
				restartButton.gameObject.SetActive(false);
				
				apples.SetActive(false);
				goldenApples.SetActive(false);
				
				timerTextLabel.enabled = false;

				break;
			case GameplayUIState.Paused:
				// Paused hides the pause menu, stars, background and skip button, but leaves
				// apples visible because every screen that follows shows them again.
				foreach(GameObject go in pauseMenuGos)
				{
					go.SetActive(false);
				}
				emptyStars.SetActive(false);
				background.SetActive(false);

				foreach(UISprite sprite in filledStarSprites)
				{
					sprite.enabled = false;
				}
				
				skipLevelGO.SetActive(false);
				break;
			case GameplayUIState.LevelCompleted:
				emptyStars.SetActive(false);
				background.SetActive(false);

				foreach(UISprite sprite in filledStarSprites)
				{
					sprite.enabled = false;
				}
				
				foreach(GameObject go in levelCompletedGos)
				{
					go.SetActive(false);
				}
				
				newRecordGO.SetActive(false);
				
				skipLevelGO.SetActive(false);

				break;
			default:
				break;
		}
	}
	
	private void Show(GameplayUIState s)
	{
		// Runs for every state before the switch, so goal sprites, labels and icon positions are
		// refreshed on each screen change.
		changeGoalIconState(s);
		
		switch (s) {
			case GameplayUIState.TapToStart: 
				tapToStart.enabled = true;

				inputUIManager.ShowCurrentControlScheme(true);

				pauseButton.gameObject.SetActive(true);
				pauseButton.enabled = true;
				
				restartButton.gameObject.SetActive(true);
				// On tap to start, the restart button is visible but not clickable, and its
				// message component is off too.
				restartButton.enabled = false;
				
				EnableMinimap(Singleton<GameStateManager>.Instance.isMinimapVisible);
				restartButtonMessage.enabled = false;

				apples.SetActive(true);
				goldenApples.SetActive(true);
				
				//Show timer
				timerTextLabel.enabled = true;
				
				goalBackground.enabled = true;
				backgroundCollider.enabled = true;
				levelTitleLabel.gameObject.SetActive(true);

				break;
			case GameplayUIState.Gameplay: 
				// Re-applies the saved minimap preference that Hide turned off, such as after
				// returning from pause.
				EnableMinimap(Singleton<GameStateManager>.Instance.isMinimapVisible);

				timerTextLabel.enabled = true;
				
				inputUIManager.ShowCurrentControlScheme(true);
				
				pauseButton.gameObject.SetActive(true);
				restartButton.gameObject.SetActive(true);

				pauseButton.enabled = true;
				restartButton.enabled = true;
				restartButtonMessage.enabled = true;

				apples.SetActive(true);
				goldenApples.SetActive(true);

				break;
			case GameplayUIState.Paused: 
				foreach(GameObject go in pauseMenuGos)
				{
					go.SetActive(true);
				}
				apples.SetActive(true);
				goldenApples.SetActive(true);
				emptyStars.SetActive(true);
				background.SetActive(true);
				// Restarted from its first frame on every entry, so the fade plays again each time
				// the pause or completion panel opens.
				backgroundTween.ResetToBeginning();
				backgroundTween.Play(true);
				// Stars reflect sortedGoals as last fetched; completed goals get their star's
				// GameObject activated as well.
				updatePauseFilledStars();
				updateBottomTimeLabels();
				
				// The skip offer appears only on the pause screen and only when the game state
				// says the current level can be skipped.
				skipLevelGO.SetActive(Singleton<GameStateManager>.Instance.IsCurrentLevelSkippable() ? true : false);

				break;
			case GameplayUIState.LevelCompleted:
				
				foreach(GameObject go in levelCompletedGos)
				{
					go.SetActive(true);
				}
				emptyStars.SetActive(true);
				background.SetActive(true);
				backgroundTween.ResetToBeginning();
				backgroundTween.Play(true);

				// Depends on oldSortedGoals having been kept by the updateSortedGoals call in
				// OnLevelCompleted.
				animateStars();
				
				if(lvlMgr.newRecordTime) 
				{
					newRecordGO.SetActive(true);
				}

				updateBottomTimeLabels();

				break;
			default:
				break;
		}
	}
	
	private void showSkipLevel()
	{
	}
	
	/// <summary>
	/// Fills the run time and, when a previous best exists, a signed difference. For example, 42.5
	/// passed and 45.0 previous gives -2.5 to floatToTimeString. A previous best of zero or below
	/// is always colored positive. Otherwise the color follows Timer.isTimeBiggerThan tried in both
	/// orders, falling back to neutral when neither holds.
	/// </summary>
	private void updateBottomTimeLabels()
	{
		//Only show if previous time present (oldbesttime != -1)
		if (oldBestTime != -1)
		{
			timeDifferenceLabel.enabled = true;
			//if previous time worse than 0 (default value of bronze star time)
			if(oldBestTime <= 0)
			{
				timeDifferenceLabel.color = positiveDifferenceColor;
			}			
			//if new time is slower than the old time
			else if(Timer.isTimeBiggerThan(timer.timePassed, oldBestTime))
			{
				timeDifferenceLabel.color = negativeDifferenceColor;
			}
			//if new time is faster than the old time
			else if (Timer.isTimeBiggerThan(oldBestTime, timer.timePassed))
			{
				timeDifferenceLabel.color = positiveDifferenceColor;
			}
			else
			{
				timeDifferenceLabel.color = neutralDifferenceColor;
			}
			
			levelCompletedTimeLabel.text = timer.timeString;
			// The difference is current minus previous, so a faster run gives a negative value.
			timeDifferenceLabel.text = "(" + Timer.floatToTimeString(timer.timePassed - oldBestTime, false, TIMESTRINGFORMAT.FRACTION) + ")";
		}
		else
		{
			timeDifferenceLabel.enabled = false;			
			levelCompletedTimeLabel.text = timer.timeString;
		}
	}

	/// <summary>
	/// Refreshes goal sprites, then places the icons. Gameplay uses the left anchor, the other
	/// three screens use the center anchor, and tap to start uses the positions saved in Start.
	/// </summary>
	private void changeGoalIconState(GameplayUIState s)
	{
		updateGoalIcons(s);
		//Goal icons visible in all states
		//Goal icons have different positions in tap to start, gameplay and level completed
		switch(s)
		{
			case GameplayUIState.Gameplay:
				// Only the tap-to-start to gameplay change animates; other entries into gameplay
				// snap the icons into place.
				if(previousState_m == GameplayUIState.TapToStart)
				{
					//When switching from tap_to_start to gameplay, the positions of the icons are slightly different. To make things look better after tapping in tap_to_start
					//they are tweened to their respective positions in gameplay
					for(int i = 0; i < goalTransform.Length; i++)
					{
						goalTransform[i].gameObject.SetActive(true);
						// Reparenting keeps the icon's world position, so the localPosition read
						// next is the current on-screen spot in the left anchor's space, and the
						// tween starts where the icon sits.
						goalTransform[i].parent = leftAnchor.transform;
						goalTweenPos[i].enabled = true;

						goalTweenPos[i].from = goalTransform[i].localPosition;
						goalTweenPos[i].to = goalLeftPositions[i].localPosition;
						
						goalTweenPos[i].ResetToBeginning();
						goalTweenPos[i].Play(true);
					}
					
					foreach (TweenScale ts in goalTweenScale) 
					{
						ts.enabled = true;

						ts.ResetToBeginning();
						ts.Play(true);
					}
				}
				else //TapToStart isn't current/previous state
				{
					foreach(Transform gTransform in goalTransform)
					{
						gTransform.parent = leftAnchor.transform;
					}
					
					// Only index 0 is checked. If both its tweens are enabled, every icon snaps to
					// its tweens' current values. Otherwise each icon jumps to its left position
					// and the scale tween's end value.
					if (goalTweenPos[0].enabled && goalTweenScale[0].enabled) 
					{
						for(int i = 0; i < goalTransform.Length; i++)
						{
							goalTransform[i].localScale = goalTweenScale[i].value;
							goalTransform[i].localPosition = goalTweenPos[i].value;
						}
					}
					else
					{
						for(int i = 0; i < goalTransform.Length; i++)
						{
							goalTransform[i].parent = leftAnchor.transform;
							goalTransform[i].localPosition = goalLeftPositions[i].localPosition;
							goalTransform[i].localScale = goalTweenScale[i].to;
						}
					}
				}
					break;
			case GameplayUIState.LevelCompleted:
				for(int i = 0; i < goalTransform.Length; i++)
				{
					// Tweens are disabled so they stop moving the icons away from the fixed center
					// layout set below.
					goalTweenPos[i].enabled = false;
					goalTweenScale[i].enabled = false;
					goalTransform[i].parent = centerAnchor.transform;
					goalTransform[i].localPosition = goalCenterPositions[i].localPosition;
					goalTransform[i].localScale = Vector3.one;
				}
				break;
			case GameplayUIState.Paused:
				for(int i = 0; i < goalTransform.Length; i++)
				{
					goalTweenPos[i].enabled = false;
					goalTweenScale[i].enabled = false;
					goalTransform[i].parent = centerAnchor.transform;
					goalTransform[i].localPosition = goalCenterPositions[i].localPosition;
					goalTransform[i].localScale = Vector3.one;
				}
				break;
			case GameplayUIState.TapToStart:
				for(int i = 0; i < goalTransform.Length; i++)
				{
					goalTweenPos[i].enabled = false;
					goalTweenScale[i].enabled = false;
					goalTransform[i].parent = centerAnchor.transform;
					// Restores the layout captured in Start, the spot the gameplay tween later
					// starts from.
					goalTransform[i].localPosition = goalInitPos[i];
					goalTransform[i].localScale = Vector3.one;
				}
				break;
			default:
				Debug.LogWarning("Invalid INGAMEGUISTATE, goal icons may now be in unknown state");
				break;
		}
	}

	private void updateGoalIcons(GameplayUIState s)
	{
		// Built lazily on the first Show; after that only OnLevelCompleted rebuilds it.
		if(sortedGoals == null)
		{
			updateSortedGoals();
		}		
		
		updateGoalIconSprites(s, sortedGoals);
	}

	/// <summary>
	/// Loops over the goal array's length, so each sprite and label array must have at least that
	/// many entries. The completed check mark is shown only on the tap-to-start and gameplay
	/// screens, since pause and completion show stars instead.
	/// </summary>
	private void updateGoalIconSprites(GameplayUIState s, Goal[] goalArray)
	{
		for(int i = 0; i < goalArray.Length; i++)
		{
			changeGoalSprite(goalArray[i].goal, goalIconSprites[i]);
			changeGoalLabel(goalArray[i].goal, goalTextLabels[i], goalArray[i].goalValue, goalDontDoSprites[i]);
			
			if( s == GameplayUIState.Gameplay || s == GameplayUIState.TapToStart)
			{
				if(goalArray[i].completed)
				{
					goalCompletedSprites[i].enabled = true;
				}
				else
				{
					goalCompletedSprites[i].enabled = false;
				}
			}
			else
			{
				goalCompletedSprites[i].enabled = false;
			}
		}
	}

	private void updatePauseFilledStars()
	{
		// An uncompleted goal only has its sprite disabled; its GameObject keeps whatever active
		// state it had.
		for(int i = 0; i < sortedGoals.Length;i++)
		{
			if (sortedGoals[i].completed) 
			{
				filledStarSprites[i].gameObject.SetActive(true);
				filledStarSprites[i].enabled = true;
			}
			else
			{
				filledStarSprites[i].enabled = false;
			}
		}
	}
	

	/*
	 * Updates the sortedGoals array from the player completed goals (in gamestatemanager).
	 */
	private void updateSortedGoals()
	{
		// Keeps the previous array so animateStars can count goals newly completed in this run.
		oldSortedGoals = sortedGoals;
		bool[] goals = Singleton<GameStateManager>.Instance.GetCompletedGoals();
		sortedGoals = gm.boolArrayToGoalArray( goals, true );
	}

	/// <summary>
	/// Stars completed before this run appear filled at once; new ones play in order through the
	/// star controllers. Example: old flags true,false,false and new true,true,true give one old
	/// and two new, so the second star plays and its completion callback starts the third. Index i
	/// of oldSortedGoals is read for every i in sortedGoals, so both arrays need the same length.
	/// </summary>
	private void animateStars()
	{
		// First show all the filled stars, fully transparent
		foreach (UISprite star in filledStarSprites) 
		{
			star.gameObject.SetActive(true);
			star.enabled = true;
			// All stars start active but transparent, so only the ones raised to alpha 1 below or
			// animated by their controllers become visible.
			star.alpha = 0;
		}
		
		int newCompletedGoals = 0;
		int oldCompletedGoals = 0;
		
		//Count old and new completed goals from oldSortedGoal and sortedGoal
		for(int i = 0; i < sortedGoals.Length; i++)
		{
			if(!oldSortedGoals[i].completed)
			{
				if(sortedGoals[i].completed)
				{
					newCompletedGoals++;
				}
			}
			
			if(oldSortedGoals[i].completed)
			{
				oldCompletedGoals++;
				
				//Previously completed stars are shown as filled
				filledStarSprites[i].alpha = 1;
			}
		}
		
		// Nothing animates when no goal is new or all three were already done.
		if(newCompletedGoals > 0 && oldCompletedGoals < 3)
		{
			// Clears callbacks left from an earlier completion so a chain is not started twice.
			firstStarController.onAnimationComplete.Clear();
			secondStarController.onAnimationComplete.Clear();
			thirdStarController.onAnimationComplete.Clear();
			
			//If all completed set delegates so that the second star will animate when first star callsback
			if(newCompletedGoals == 3)
			{
				firstStarController.onAnimationComplete.Add(new EventDelegate(animateSecondStar));
				secondStarController.onAnimationComplete.Add(new EventDelegate(animateThirdStar));
				animateFirstStar();
			}
			else if(newCompletedGoals == 2)
			{
				if(oldCompletedGoals == 0)
				{
					firstStarController.onAnimationComplete.Add(new EventDelegate(animateSecondStar));
					animateFirstStar();
				}
				else if(oldCompletedGoals == 1)
				{
					secondStarController.onAnimationComplete.Add(new EventDelegate(animateThirdStar));
					animateSecondStar();
				}
			}
			else if(newCompletedGoals == 1)
			{
				if(oldCompletedGoals == 0)
				{
					animateFirstStar();
				}
				else if(oldCompletedGoals == 1)
				{
					animateSecondStar();
				}
				else if(oldCompletedGoals == 2)
				{
					animateThirdStar();
				}
			}
		}
	}

	public void OnFirstStarAnimationComplete()
	{
	}
	public void OnSecondStarAnimationComplete()
	{
	}
	public void OnThirdStarAnimationComplete()
	{
	}

	/// <summary>
	/// Plays the star's appear animation with its sound; also used as the completion callback that
	/// continues the chain in animateStars.
	/// </summary>
	public void animateFirstStar()
	{
		firstStarController.PlayAppearAnimation();	
		firstStarACPlayer.Play();
	}
	
	public void animateSecondStar()
	{
		secondStarController.PlayAppearAnimation();	
		secondStarACPlayer.Play();
	}
	
	public void animateThirdStar()
	{
		thirdStarController.PlayAppearAnimation();	
		thirdStarACPlayer.Play();
	}

	/// <summary>
	/// A LevelGoal not listed here leaves the sprite name as it was.
	/// </summary>
	private void changeGoalSprite(LevelGoal g, UISprite s)
	{
		switch(g)
		{
			case LevelGoal.Flips:
				s.spriteName = flipSpriteName;
				break;
			case LevelGoal.BreakDestructibleObjects:
				s.spriteName = breakSpriteName;
				break;
			case LevelGoal.CollectApples:
				s.spriteName = appleSpriteName;
				break;
			case LevelGoal.CollectGoldenApple:
				s.spriteName = goldenAppleSpriteName;
				break;
			case LevelGoal.HitExitPoint:
				s.spriteName = exitSpriteName;
				break;
			case LevelGoal.Time:
				s.spriteName = timeSpriteName;
				break;
			case LevelGoal.Wheelie:
				s.spriteName = wheelieSpriteName;
				break;
		}
	}

	private void changeGoalLabel(LevelGoal g, UILabel l, int goalValue, UISprite dont)
	{
		// The value sets visibility: -1 hides both label and crossed-out sprite, 0 shows only the
		// crossed-out sprite, any other value shows only the label.
		if(goalValue == -1) //Complete all of this type of goal
		{
			l.enabled = false;
			dont.enabled = false;
		}
		else if(goalValue == 0) //Dont do this type of goal
		{
			l.enabled = false;
			dont.enabled = true;
		}
		else //Complete certain amount of this type
		{
			l.enabled = true;
			dont.enabled = false;
		}
		// The text is set even when the label is hidden. Time values are formatted as seconds, and
		// a wheelie value such as 50 becomes "50m".
		if (g == LevelGoal.Time)
		{
			l.text = Timer.intToTimeString(goalValue, true, TIMESTRINGFORMAT.SECONDS);
		}
		else if (g == LevelGoal.Wheelie)
		{
			l.text = goalValue.ToString() + "m";
		}
		else 
		{
			l.text = goalValue.ToString();
		}
	}	

	//delegate
	public void OnFirstTap()
	{
		// Taps are ignored unless the tap-to-start screen is current, so extra calls during play
		// do nothing.
		if(currentState_m != GameplayUIState.TapToStart)
		{
			Debug.Log("First tap but currentState wasn't INGAMEGUI.TAPTOSTART");
		}
		else
		{
			ChangeState(currentState_m, GameplayUIState.Gameplay);
		}
	}
	
	public void levelRestarted()
	{
		// Reloads the stored best time so the next comparison uses the game state's value, not the
		// one read in Start.
		oldBestTime = Singleton<GameStateManager>.Instance.currentLevelBestTime;
		// Returns to tap to start from any screen; the goal array is not rebuilt here.
		ChangeState(currentState_m, GameplayUIState.TapToStart);
	}

	public void updateTopList()
	{
		Debug.Log("Updating top list");

		FacebookManager fbmgr = Singleton<FacebookManager>.Instance;

		//Disable all top list items
		foreach (var item in topListItems) {
			// Every item is hidden first, so with no login or no list the panel ends up empty.
			item.gameObject.SetActive(false);
		}


		if(fbmgr.isLoggedIn)
		{
			Debug.Log("Was logged in");
			// Requests at most as many entries as there are list items.
			List<BestTime> topList = fbmgr.getTopList(Singleton<GameStateManager>.Instance.currentLevel, topListItems.Count, BestTimeType.AllTime);
			if(topList != null)
			{
				Debug.Log("Got toplist from fbmanager");
				for (int i = 0; i < topList.Count; i++)
				{
					if(i > topListItems.Count)
					{
						Debug.Log("ToplistItems array too short, breaking");
						break;
					}
					var item = topListItems[i];
					item.gameObject.SetActive(true);

					// The first name is read from the entry's user object only when that key
					// exists; if it is missing or empty, the item keeps its previous name.
					string name = ((Parse.ParseObject) topList[i].user).ContainsKey(fbmgr.FIRSTNAMEKEY) ? (string) ((Parse.ParseObject) topList[i].user)[fbmgr.FIRSTNAMEKEY] : null;
					if (!string.IsNullOrEmpty(name)) {
						item.setName ( name );	
					}
					else
					{
						Debug.Log("Username was empty or null");
					}
					
					item.setTime(topList[i].time);
					// Loads the profile picture for the stored Facebook id into the item's picture
					// asynchronously.
					fbmgr.setFacebookPictureToTextureAsync((string) ((Parse.ParseObject) topList[i].user)[fbmgr.FBIDKEY], topListItems[i].picture);
				}
			}
		}
	}

	public void EnableMinimap(bool enable)
	{
		// Toggles the tag-found minimap and its border together.
		minimap.SetActive(enable);
		minimapBorder.SetActive(enable);
	}

	/// <summary>
	/// Being an iterator, this does nothing unless run as a coroutine. It rebuilds the goal array
	/// first, so the pre-completion flags move to oldSortedGoals, then disables pause and restart
	/// for the delay so neither can fire before the completed screen appears.
	/// </summary>
	public IEnumerator OnLevelCompleted()
	{
		updateSortedGoals();
		if(currentState_m != GameplayUIState.Gameplay)
		{
			Debug.Log("Level completed but currentState wasn't INGAMEGUI.GAMEPLAY");
		}
		
		pauseButton.enabled = false;
		restartButton.enabled = false;
		restartButtonMessage.enabled = false;
		
		float start = Time.realtimeSinceStartup; 
		// Waits on real time, one frame per iteration, so the delay also ends when the game is
		// paused through timeScale.
		while(Time.realtimeSinceStartup < start + guiDelayOnLevelCompletion)
		{
			yield return null;
		}
		ChangeState(currentState_m, GameplayUIState.LevelCompleted);
	}
	
	//delegate
	public void OnLevelCompletedGarageButtonClicked()
	{
		GameStateManager gsm = Singleton<GameStateManager>.Instance;
		// Marks the level as won and saves before the scene change, so the garage scene loads with
		// the result stored.
		gsm.completedType = Completedtype.Won;
		gsm.Save();

		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		
		SceneLoader.LoadScene("garage", true);
	}
	//delegate
	public void OnGarageButtonClicked()
	{
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		SceneLoader.LoadScene("garage", true);
	}
	//delegate
	public void OnLevelSelectButtonClicked()
	{
		// The world map gets the UI camera plus the gameplay cameras.
		Singleton<WorldMap>.Instance.Show(true, GetCurrentCameras());
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
	}
	
	public void OnNextLevelButtonClicked()
	{
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		Level[] nextLevels = Singleton<GameStateManager>.Instance.GetNextLevels();
		// Exactly one next level is loaded directly; none or several send the player to the world
		// map to choose.
		if(nextLevels.Length == 1)
		{
			Singleton<GameStateManager>.Instance.LoadLevel(nextLevels[0]);
		}
		else
		{
			Singleton<WorldMap>.Instance.Show(true, GetCurrentCameras());
		}
	}

	List<Camera> GetCurrentCameras()
	{
		var cameras = new List<Camera>();
		// The UI camera comes first, then every gameplay camera from the level manager.
		cameras.Add(uiCamera);
		cameras.AddRange(lvlMgr.gamePlayCameras);
		return cameras;
	}
	
	//delegate
	public void OnRestartButtonClicked()
	{
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		lvlMgr.Restart();
		levelRestarted();
		// The pause button is disabled on pause and during level completion; this turns it back on
		// after the restart.
		pauseButton.enabled = true;
	}
	//delegate
	public void OnGameplayRestartButtonClicked()
	{
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		lvlMgr.Restart();
		levelRestarted();
	}
	
	//delegate
	public void OnContinueButtonClicked()
	{
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		// The game resumes before the UI changes; the warning below fires if the pause screen was
		// not current, and no screen change happens then.
		lvlMgr.ContinueGame();
		if(currentState_m != GameplayUIState.Paused)
		{
			Debug.Log("Unpaused but currentState wasn't INGAMEGUI.PAUSE");
		}
		else
		{
			// Pausing from tap to start returns there, so the player still has to tap before play
			// begins.
			if(previousState_m == GameplayUIState.TapToStart)
			{
				ChangeState(currentState_m, GameplayUIState.TapToStart);
			}
			else
			{
				ChangeState(currentState_m, GameplayUIState.Gameplay);
			}
			pauseButton.enabled = true;
		}
	}

	//delegate
	public void OnGamePlayPauseButtonClicked()
	{
		// Disabled so it cannot be pressed again while paused; OnContinueButtonClicked re-enables
		// it.
		pauseButton.enabled = false;
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		lvlMgr.PauseGame();
		ChangeState(currentState_m, GameplayUIState.Paused);
	}

	//delegate
	public void OnSkipLevelButtonClicked()
	{
		GameStateManager gsm = Singleton<GameStateManager>.Instance;

		int price = CurrencyData.skipLevelNormalPrice;
		int priceprem = CurrencyData.skipLevelPremiumPrice;
		// Both checks must pass before any currency is taken; otherwise a disabled-click sound
		// plays.
		if (gsm.IsCurrentLevelSkippable() && gsm.HasEnoughApples(price, priceprem))
		{
			// Each currency is charged only when its price is valid according to CurrencyUtil;
			// otherwise zero is taken.
			gsm.goldenApples -= CurrencyUtil.IsValidPrice(priceprem) ? priceprem : 0;
			gsm.apples -= CurrencyUtil.IsValidPrice(price) ? price : 0;
			if (gsm.SkipCurrentLevel ())
			{
				// Hides the skip offer if the game state no longer allows skipping the current
				// level.
				skipLevelGO.SetActive(gsm.IsCurrentLevelSkippable());
				Singleton<AudioManager>.Instance.playUpgradeBought();
				Singleton<WorldMap>.Instance.Show(true, GetCurrentCameras());
			}
		}
		else
		{
			Singleton<AudioManager>.Instance.playButtonClickDisabled();
			Debug.Log("InGameNGUI: Level skip but not enough apples");
		}
	}

	
	private static bool[] InvertBoolArray(bool[] b)
	{
		if (b == null)
		{
			return null;
		}
		for (int i = 0; i < b.Length; i++)
		{
			b[i] = !b[i];
		}
		return b;
	}
	
	protected virtual void OnInGameNGUIStateChanged(InGameNGUIStateChangeEventArgs e) {
		// Copies the delegate to a local first, so a handler removed between the null check and
		// the call cannot cause a null invocation.
		System.EventHandler<InGameNGUIStateChangeEventArgs> handler = InGameNGUIStateChanged;
		if (handler != null) handler(this, e);
	}	

	/// <summary>
	/// Collects every UIButton under this object and matches them by lowercased GameObject name
	/// against the scheme name and role words, taking only enabled buttons. A search that finds
	/// nothing leaves its backing field as it was, null on the first run.
	/// </summary>
	private void SetAllButtons()
	{
		// The enum name lowercased, e.g. FourButtons becomes "fourbuttons", so a child named
		// "FourButtons_Accelerate_Right" matches the first four-button search.
		string controlScheme = Singleton<GameStateManager>.Instance.controlScheme.ToString().ToLower();

		UIButton[] buttons = TransformExtensions.GetAllComponentsInChildren<UIButton>(this.gameObject.transform);

		// Looked up here once; if no object has this name, the button properties never swap
		// accelerate and brake.
		GameObject bike = GameObject.Find("Bike root");
		if(bike != null)
		{
			bikeControl = bike.GetComponent<BikeControl>();
		}

		switch (Singleton<GameStateManager>.Instance.controlScheme) 
		{
			case ControlScheme.FourButtons:
				
				// In the four-button scheme, the right-side accelerate button fills the accelerate
				// field and the left-side one fills the brake field.
				int rdcIndex = Radical.FindIndex(buttons, button => 
				button.gameObject.name.ToLower().Contains(controlScheme) && 
				button.gameObject.name.ToLower().Contains("accelerate") && 
				button.gameObject.name.ToLower().Contains("right") && button.enabled);

				// A negative index means no button matched, so the backing field is not set.
				if(rdcIndex >= 0)
				{
					AccelerateButton_m = buttons[rdcIndex];
				}
				
				rdcIndex = Radical.FindIndex(buttons, button => 
			button.gameObject.name.ToLower().Contains(controlScheme) && 
			button.gameObject.name.ToLower().Contains("accelerate") && 
			button.gameObject.name.ToLower().Contains("left") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					BrakeButton_m = buttons[rdcIndex];
				}
				
				rdcIndex = Radical.FindIndex(buttons, button => 
			button.gameObject.name.ToLower().Contains(controlScheme) && 
			button.gameObject.name.ToLower().Contains("left") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					RotateLeftButton_m = buttons[rdcIndex];
				}				
				
				rdcIndex = Radical.FindIndex(buttons, button => 
			button.gameObject.name.ToLower().Contains(controlScheme) && 
			button.gameObject.name.ToLower().Contains("right") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					RotateRightButton_m = buttons[rdcIndex];
				}
				
				break;
			case ControlScheme.FiveButtons:
				
				rdcIndex = Radical.FindIndex(buttons, button => 
				button.gameObject.name.ToLower().Contains(controlScheme) && 
				button.gameObject.name.ToLower().Contains("accelerate") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					AccelerateButton_m = buttons[rdcIndex];
				}
				
				rdcIndex = Radical.FindIndex(buttons, button => 
				button.gameObject.name.ToLower().Contains(controlScheme) && 
				button.gameObject.name.ToLower().Contains("brake") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					BrakeButton_m = buttons[rdcIndex];
				}
				
				rdcIndex = Radical.FindIndex(buttons, button => 
				button.gameObject.name.ToLower().Contains(controlScheme) && 
				button.gameObject.name.ToLower().Contains("left") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					RotateLeftButton_m = buttons[rdcIndex];
				}				
				
				rdcIndex = Radical.FindIndex(buttons, button => 
				button.gameObject.name.ToLower().Contains(controlScheme) && 
				button.gameObject.name.ToLower().Contains("right") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					RotateRightButton_m = buttons[rdcIndex];
				}
				
				// Only the five-button scheme has a turn button; in other schemes TurnButton_m
				// stays null.
				rdcIndex = Radical.FindIndex(buttons, button =>
				button.gameObject.name.ToLower().Contains(controlScheme) &&
				button.gameObject.name.ToLower().Contains("turn") && button.enabled);
				
				if(rdcIndex >= 0)
				{
					TurnButton_m = buttons[rdcIndex];
				}
								
				break;
			// Any other scheme assigns no buttons, and every property returns null.
			default:
				break;
		}
		
		// Marked done even when nothing was found, so the properties never retry the search.
		buttonsFetched = true;
	}
	
}
