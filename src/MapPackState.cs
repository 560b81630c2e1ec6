/// <summary>
/// Availability of a map pack; Unlocked is 0, so it is the default value.
/// </summary>
public enum MapPackState
{
	Unlocked,
	Locked
}
