using UnityEngine;

/// <summary>
/// Turns the player's input into the ride each frame while inputEnabled. The first tap, or any
/// control button pressed, starts the level; then the control buttons of the chosen scheme (held
/// while their state is Pressed) and the arrow keys drive the bike, and Space turns it.
/// </summary>
public class InputManager : MonoBehaviour
{
	public bool inputEnabled = true;
	
	private LevelManager lvlMgr;
	private GameplayUI gameplayUI;
	private BikeControl bike;
	
	/// <summary>
	/// Whether turn was held last frame, so a held turn turns only once.
	/// </summary>
	private bool turnHeld = false;
	
	void Start ()
	{
		GameObject go = GameObject.FindWithTag("LevelManager");
		if (go != null)
		{
			lvlMgr = go.GetComponent<LevelManager>();
		}
		
		if (lvlMgr != null)
		{
			gameplayUI = lvlMgr.ngui;
			bike = lvlMgr.bike;
		}
		
		if (gameplayUI == null)
		{
			gameplayUI = FindObjectOfType<GameplayUI>();
		}
		
		if (bike == null)
		{
			go = GameObject.Find("/Bike root");
			if (go != null)
			{
				bike = go.GetComponent<BikeControl>();
			}
		}
	}
	
	void Update ()
	{
		if (!inputEnabled || lvlMgr == null || bike == null)
		{
			return;
		}
		
		if (lvlMgr.waitingForTapToStart)
		{
			if (Input.GetMouseButtonDown(0) || isAnyControlButtonHeld())
			{
				lvlMgr.TapStart();
			}
			else
			{
				return;
			}
		}
		
		// Turn is read first: with four buttons the turn button is the current brake, and after
		// turning the same button becomes the accelerate button.
		bool turn = Input.GetKey(KeyCode.Space) || (gameplayUI != null && isHeld(gameplayUI.TurnButton));
		if (turn && !turnHeld)
		{
			bike.Turn();
		}
		turnHeld = turn;
		
		bool accelerate = Input.GetKey(KeyCode.UpArrow) || (gameplayUI != null && isHeld(gameplayUI.AccelerateButton));
		bool brake = Input.GetKey(KeyCode.DownArrow) || (gameplayUI != null && isHeld(gameplayUI.BrakeButton));
		
		if (accelerate)
		{
			bike.Accelerate();
		}
		else if (brake)
		{
			bike.Brake();
		}
		else
		{
			bike.FreeRoll();
		}
		
		if (Input.GetKey(KeyCode.LeftArrow) || (gameplayUI != null && isHeld(gameplayUI.RotateLeftButton)))
		{
			bike.RotateLeft(1);
		}
		if (Input.GetKey(KeyCode.RightArrow) || (gameplayUI != null && isHeld(gameplayUI.RotateRightButton)))
		{
			bike.RotateRight(1);
		}
	}
	
	public void Reset ()
	{
		inputEnabled = true;
		turnHeld = false;
	}
	
	private bool isAnyControlButtonHeld ()
	{
		if (gameplayUI == null)
		{
			return false;
		}
		
		return isHeld(gameplayUI.AccelerateButton) || isHeld(gameplayUI.BrakeButton) || 
			isHeld(gameplayUI.RotateLeftButton) || isHeld(gameplayUI.RotateRightButton) || 
			isHeld(gameplayUI.TurnButton);
	}
	
	private static bool isHeld (UIButton button)
	{
		return button != null && button.state == UIButtonColor.State.Pressed;
	}
}
