/// <summary>
/// Objective kinds a level can require, with explicit values zero through six.
/// </summary>
public enum LevelGoal
{
	HitExitPoint = 0x00,
	Wheelie		 = 0x01,
	Flips		 = 0x02,
	CollectApples = 0x03,
	CollectGoldenApple = 0x04,
	BreakDestructibleObjects = 0x05,
	Time	     = 0x06
}
