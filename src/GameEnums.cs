/// <summary>
/// How the last level run ended.
/// </summary>
public enum Completedtype
{
	Neutral,
	Won,
	Lost
}

public enum GravityDirection
{
	Down,
	Up,
	Left,
	Right
}

/// <summary>
/// GameplayUI picks the buttons whose object names hold the scheme's name; the saved default is 2.
/// </summary>
public enum ControlScheme
{
	FourButtons = 1,
	FiveButtons = 2
}

/// <summary>
/// Numbers index UpgradePartData.UPGRADEPARTNAMES, so the order is fixed.
/// </summary>
public enum UPGRADEPART
{
	NULL = 0,
	ENGINE = 1,
	GEARS = 2,
	BRAKES = 3,
	SPRING = 4,
	DAMPER = 5,
	CHASSIS = 6
}

public enum VEHICLETYPE
{
	enduro,
	chimp,
	grandpa,
	scooter
}

public enum BestTimeType
{
	AllTime,
	Monthly,
	Weekly,
	Daily
}

public enum TIMESTRINGFORMAT
{
	FRACTION,
	SECONDS,
	MINUTES
}
