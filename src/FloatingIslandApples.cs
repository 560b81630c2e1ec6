/*
 * Regrows clickable apples on a floating island over real time. Once per checkPeriod seconds,
 * Update calls checkApples, which counts the generation intervals passed since timePrev and
 * activates that many inactive apple children through showRandomApple. timePrev then advances by
 * whole intervals only, so leftover time is kept. Holding the mouse over an apple child
 * deactivates it and lowers the count through pickApple, and the count is clamped to maxApples.
 */
using UnityEngine;

public class FloatingIslandApples : MonoBehaviour
{
	public GameObject applesGO;
	private GameObject[] apples;
	private System.DateTime timePrev;
	private System.DateTime timeNow;
	private int currentApples_m;
	/// <summary>
	/// Hours between two apples; with the defaults 24 / 10000 = 0.0024 hours, about 8.64 seconds.
	/// </summary>
	private float appleGenTimeInHours { get { return applePeriodInHours / applesInPeriod; } }
	private float timer;
	private Camera cam;

	private bool enabled_m = true;

	private float applePeriodInHours = 24f;		// in hours
	private int applesInPeriod = 10000;			// amount of apples in one period
	private int maxRandomPicks = 100;
	private int maxApples = 10;
	private float checkPeriod = 1f;			// in seconds
	public bool functionEnabled
	{
		set
		{
			enabled_m = value;
			// A negative timer makes the next enabled Update run checkApples at once instead of
			// waiting out the rest of the period.
			timer = -1f;
		}
		get
		{
			return enabled_m;
		}
	}

	private int currentApples
	{
		get
		{
			return currentApples_m;
		}
		set
		{
			currentApples_m = value;
			if (currentApples_m > maxApples)
			{
				currentApples_m = maxApples;
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		cam = GameObject.Find("FloatingIslandCamera").camera;
		timer = checkPeriod;
		apples = new GameObject[applesGO.transform.childCount];
		for (int i = 0; i < apples.Length; i++)
		{
			apples[i] = applesGO.transform.GetChild(i).gameObject;
		}
		// Both timestamps start at the current UTC time, so apples accrue from launch.
		loadData();
	}

	// Update is called once per frame
	void Update()
	{
		if (functionEnabled)
		{
			timer -= Time.deltaTime;
			if (timer < 0)
			{
				timer = checkPeriod;
				checkApples();
			}
			checkForClicks();
		}
	}

	private void checkApples()
	{
		timeNow = System.DateTime.UtcNow;
		// A clock that moved backwards goes to cheatCheck and grants no apples this tick.
		if (timeNow < timePrev)
		{
			cheatCheck();
		}
		else
		{
			int numberOfNewApples = 0;
			// Example with 8.64 s intervals and timePrev 20 s ago: now-8.64 s and now-17.28 s are
			// after timePrev, now-25.92 s is not, so two apples are due, capped by the room left
			// under maxApples.
			while (currentApples + numberOfNewApples < maxApples)
			{
				System.DateTime checkingTime = timeNow;
				checkingTime = checkingTime.AddHours(-appleGenTimeInHours * (1 + numberOfNewApples));
				if (System.DateTime.Compare(checkingTime, timePrev) > 0)
				{
					numberOfNewApples++;
				}
				else
				{
					break;
				}
			}
			// Advances by whole intervals only, so in the example 2.72 s of the 20 s carry over
			// into the next check.
			timePrev = timePrev.AddHours(appleGenTimeInHours * numberOfNewApples);
			showRandomApple(numberOfNewApples);
		}
		// While full, timePrev follows the current time, so time spent full builds no backlog to
		// release after apples are picked.
		if (currentApples == maxApples)
		{
			timePrev = timeNow;
		}
	}

	private void cheatCheck()
	{
	}

	private void showRandomApple(int count)
	{
		for (int i = count; i > 0 && currentApples < maxApples; i--)
		{
			// Random picks are tried up to maxRandomPicks times, then the first inactive apple
			// is used, so a slot is found whenever one is free.
			int attempts = maxRandomPicks;
			bool appleAdded = false;
			for(; attempts>0 && !appleAdded; attempts--)
			{

				int appleNumber = Random.Range(0, apples.Length);
				if (!apples[appleNumber].activeInHierarchy)
				{
					apples[appleNumber].SetActive(true);
					appleAdded = true;
				}
			}
			if (!appleAdded)
			{
				foreach (GameObject apple in apples)
				{
					if (!apple.activeInHierarchy)
					{
						apple.SetActive(true);
						appleAdded = true;
						break;
					}
				}
			}
			if (appleAdded)
			{
				currentApples++;
			}
			count--;
		}
	}

	private void checkForClicks()
	{
		// GetMouseButton is true on every frame the button is held, so dragging across apples
		// picks each one the ray hits.
		if (Input.GetMouseButton(0))
		{
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100f))
			{
				if (hit.transform.gameObject.transform.IsChildOf(gameObject.transform) && hit.transform.gameObject.name == "FloatingIslandApple")
				{
					// An inactive apple is no longer hit by the raycast and becomes a free slot
					// for showRandomApple.
					hit.transform.gameObject.SetActive(false);
					pickApple();
				}
			}
		}
	}

	private void pickApple()
	{
		currentApples--;
	}

	private void loadData()
	{
		timePrev = System.DateTime.UtcNow;
		timeNow = System.DateTime.UtcNow;
	}


}
