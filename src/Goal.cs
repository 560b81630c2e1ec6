/// <summary>
/// One of a level's goals. goalValue: -1 all, 0 none, n a count, or the seconds for LevelGoal.Time.
/// </summary>
public class Goal
{
	public LevelGoal goal;
	public int goalValue;
	public bool completed;

	public Goal() { }

	public Goal(LevelGoal goal)
	{
		this.goal = goal;
	}

	public Goal(LevelGoal goal, int goalValue)
	{
		this.goal = goal;
		this.goalValue = goalValue;
	}

	public Goal Clone()
	{
		return new Goal(goal, goalValue) { completed = completed };
	}
}
