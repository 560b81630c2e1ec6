/// <summary>
/// Progress of a level, with explicit values; Skipped is distinct from Passed.
/// </summary>
public enum LevelState
{
	Locked		= 0x00,
	Unlocked	= 0x01,
	Skipped		= 0x02,
	Passed		= 0x03,
}
