using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks this run's goals of the current level. Broken things are counted as they break; every
/// goal is decided once, when the exit point is hit, and reset clears the run.
/// </summary>
public class GoalManager : MonoBehaviour
{
	private LevelManager lvlMgr;
	private Timer timer;
	private BikeStunts bikeStunts;
	private Collectables collectables;
	
	private Destructible[] destructibles = new Destructible[0];
	
	private int thingsBroken = 0;
	private bool exitPointHit = false;
	private bool[] completedGoals = new bool[0];
	
	/// <summary>
	/// The goals of the current level, in the level's order.
	/// </summary>
	private Goal[] levelGoals
	{
		get
		{
			Level level = Singleton<GameStateManager>.Instance.currentLevel;
			if (level == null || level.goals == null)
			{
				return new Goal[0];
			}
			return level.goals;
		}
	}
	
	void Start ()
	{
		GameObject go = GameObject.FindWithTag("LevelManager");
		if (go != null)
		{
			lvlMgr = go.GetComponent<LevelManager>();
		}
		
		go = GameObject.FindWithTag("Timer");
		if (go != null)
		{
			timer = go.GetComponent<Timer>();
		}
		
		go = GameObject.Find("/Bike root");
		if (go != null)
		{
			bikeStunts = go.GetComponent<BikeStunts>();
		}
		
		go = GameObject.Find("Collectables");
		if (go != null)
		{
			collectables = go.GetComponent<Collectables>();
		}
		
		// Every destructible of the level reports its death through LevelManager.OnThingBroken,
		// which counts it here.
		destructibles = FindObjectsOfType<Destructible>();
		foreach (Destructible d in destructibles)
		{
			d.Destroyed += OnDestructibleDestroyed;
		}
		
		reset();
	}
	
	void OnDestroy ()
	{
		foreach (Destructible d in destructibles)
		{
			if (d != null)
			{
				d.Destroyed -= OnDestructibleDestroyed;
			}
		}
	}
	
	void OnDestructibleDestroyed (object sender, DestructibleEventArgs e)
	{
		if (lvlMgr != null)
		{
			lvlMgr.OnThingBroken();
		}
		else
		{
			OnThingBroken();
		}
	}
	
	public void OnThingBroken ()
	{
		thingsBroken++;
	}
	
	/// <summary>
	/// Decides every goal from the run as it stands now; the result stays until reset.
	/// </summary>
	public void OnExitPointHit ()
	{
		exitPointHit = true;
		
		Goal[] goals = levelGoals;
		completedGoals = new bool[goals.Length];
		for (int i = 0; i < goals.Length; i++)
		{
			completedGoals[i] = isGoalCompleted(goals[i]);
		}
	}
	
	/// <summary>
	/// This run's result per goal, in the level's goal order; all false until the exit point is hit.
	/// </summary>
	public bool[] completedGoalArray ()
	{
		bool[] result = new bool[levelGoals.Length];
		for (int i = 0; i < result.Length && i < completedGoals.Length; i++)
		{
			result[i] = completedGoals[i];
		}
		return result;
	}
	
	public void reset ()
	{
		thingsBroken = 0;
		exitPointHit = false;
		completedGoals = new bool[levelGoals.Length];
	}
	
	/// <summary>
	/// Copies of the level's goals with completed taken from b (missing entries are false). With
	/// completedFirst the completed goals come first, each group keeping the level's order.
	/// </summary>
	public Goal[] boolArrayToGoalArray (bool[] b, bool completedFirst)
	{
		Goal[] goals = levelGoals;
		List<Goal> completed = new List<Goal>();
		List<Goal> notCompleted = new List<Goal>();
		
		for (int i = 0; i < goals.Length; i++)
		{
			Goal g = goals[i].Clone();
			g.completed = b != null && i < b.Length && b[i];
			
			if (g.completed || !completedFirst)
			{
				completed.Add(g);
			}
			else
			{
				notCompleted.Add(g);
			}
		}
		
		completed.AddRange(notCompleted);
		return completed.ToArray();
	}
	
	/// <summary>
	/// goalValue: -1 all (or any, where all has no meaning), 0 none, n at least n; seconds for Time.
	/// </summary>
	private bool isGoalCompleted (Goal g)
	{
		if (!exitPointHit)
		{
			return false;
		}
		
		switch (g.goal)
		{
			case LevelGoal.HitExitPoint:
				return true;
			case LevelGoal.CollectApples:
				if (collectables == null)
				{
					return false;
				}
				if (g.goalValue < 0)
				{
					return collectables.applesCollected >= collectables.appleCount;
				}
				return isCountReached(collectables.applesCollected, g.goalValue);
			case LevelGoal.CollectGoldenApple:
				bool golden = collectables != null && collectables.isGoldenAppleCollected;
				return g.goalValue == 0 ? !golden : golden;
			case LevelGoal.BreakDestructibleObjects:
				if (g.goalValue < 0)
				{
					return thingsBroken >= destructibles.Length;
				}
				return isCountReached(thingsBroken, g.goalValue);
			case LevelGoal.Flips:
				if (bikeStunts == null)
				{
					return false;
				}
				return isCountReached(bikeStunts.flips, g.goalValue);
			case LevelGoal.Wheelie:
				if (bikeStunts == null)
				{
					return false;
				}
				// The longest wheelie of the run, counting one still going on at the exit.
				float wheelie = Mathf.Max(bikeStunts.maxWheelieDistance, bikeStunts.wheelieDistance);
				if (g.goalValue == 0)
				{
					return wheelie <= 0;
				}
				if (g.goalValue < 0)
				{
					return wheelie > 0;
				}
				return wheelie >= g.goalValue;
			case LevelGoal.Time:
				// Compared in truncated hundredths, as the timer label shows the time.
				return timer != null && !Timer.isTimeBiggerThan(timer.timePassed, g.goalValue);
			default:
				return false;
		}
	}
	
	/// <summary>
	/// 0 means none, n at least n and -1 at least one.
	/// </summary>
	private static bool isCountReached (int count, int goalValue)
	{
		if (goalValue == 0)
		{
			return count == 0;
		}
		if (goalValue < 0)
		{
			return count > 0;
		}
		return count >= goalValue;
	}
}
