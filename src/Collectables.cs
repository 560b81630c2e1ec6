using UnityEngine;

/// <summary>
/// The level's apples, gravity apples, golden apple and exit point: every CollectableApple under
/// this object, inactive ones included. The bike touching an apple collects it and hides it; the
/// exit point ends the level while it is collectable. Reset shows them all again.
/// </summary>
public class Collectables : MonoBehaviour
{
	private CollectableApple[] collectables = new CollectableApple[0];
	private LevelManager lvlMgr_m;
	
	private int applesCollected_m = 0;
	private bool isGoldenAppleCollected_m = false;
	private bool exitPointCollectable = true;
	
	private CollectableApple goldenApple_m;
	private int appleCount_m = 0;
	
	/// <summary>
	/// Apples and gravity apples collected in this run.
	/// </summary>
	public int applesCollected
	{
		get { return applesCollected_m; }
	}
	
	public bool isGoldenAppleCollected
	{
		get { return isGoldenAppleCollected_m; }
	}
	
	/// <summary>
	/// The level's golden apple, or null when it has none.
	/// </summary>
	public CollectableApple goldenApple
	{
		get { return goldenApple_m; }
	}
	
	/// <summary>
	/// All apples and gravity apples of the level.
	/// </summary>
	public int appleCount
	{
		get { return appleCount_m; }
	}
	
	private LevelManager lvlMgr
	{
		get
		{
			if (lvlMgr_m == null)
			{
				GameObject go = GameObject.FindWithTag("LevelManager");
				if (go != null)
				{
					lvlMgr_m = go.GetComponent<LevelManager>();
				}
			}
			return lvlMgr_m;
		}
	}
	
	void Awake ()
	{
		collectables = GetComponentsInChildren<CollectableApple>(true);
		
		foreach (CollectableApple c in collectables)
		{
			switch (c.kind)
			{
				case CollectableApple.Kind.Apple:
				case CollectableApple.Kind.GravityApple:
					appleCount_m++;
					break;
				case CollectableApple.Kind.GoldenApple:
					if (goldenApple_m == null)
					{
						goldenApple_m = c;
					}
					break;
			}
		}
	}
	
	public void Reset ()
	{
		applesCollected_m = 0;
		isGoldenAppleCollected_m = false;
		
		foreach (CollectableApple c in collectables)
		{
			if (c.kind != CollectableApple.Kind.ExitPoint)
			{
				c.SetEnabled(true);
			}
		}
		
		SetExitPointCollectable(true);
	}
	
	public void SetExitPointCollectable (bool collectable)
	{
		exitPointCollectable = collectable;
	}
	
	/// <summary>
	/// Called by a CollectableApple that the bike touched.
	/// </summary>
	public void OnCollectableHit (CollectableApple c)
	{
		LevelManager lm = lvlMgr;
		
		switch (c.kind)
		{
			case CollectableApple.Kind.Apple:
				c.SetEnabled(false);
				applesCollected_m++;
				if (lm != null)
				{
					lm.OnAppleCollected();
				}
				break;
			case CollectableApple.Kind.GravityApple:
				c.SetEnabled(false);
				applesCollected_m++;
				if (lm != null)
				{
					lm.OnGravityAppleCollected(c.gravityDirection);
				}
				break;
			case CollectableApple.Kind.GoldenApple:
				c.SetEnabled(false);
				isGoldenAppleCollected_m = true;
				if (lm != null)
				{
					lm.OnGoldenAppleCollected();
				}
				break;
			case CollectableApple.Kind.ExitPoint:
				if (exitPointCollectable && lm != null)
				{
					lm.OnExitPointHit();
				}
				break;
		}
	}
	
	/// <summary>
	/// True for the bike's colliders: the wheels, the driver's head (by tag) and anything under
	/// "Bike root".
	/// </summary>
	public static bool IsBike (Collider other)
	{
		if (other == null)
		{
			return false;
		}
		
		for (Transform t = other.transform; t != null; t = t.parent)
		{
			if (t.CompareTag("LeftWheel") || t.CompareTag("RightWheel") || t.CompareTag("DriverHead") || t.name == "Bike root")
			{
				return true;
			}
		}
		return false;
	}
}
