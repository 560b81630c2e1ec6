/// <summary>
/// Vehicle and skip prices in apples (normal) and golden apples (premium), on the scale of
/// UpgradePartData's stage prices. A negative price means that currency is not offered.
/// </summary>
public static class CurrencyData
{
	public const int grandpaNormalPrice = 500;
	public const int grandpaPremiumPrice = 13;
	public const int chimpNormalPrice = 900;
	public const int chimpPremiumPrice = 23;
	public const int enduroNormalPrice = 1200;
	public const int enduroPremiumPrice = 30;
	public const int scooterNormalPrice = 1500;
	public const int scooterPremiumPrice = 38;

	public const int skipLevelNormalPrice = 100;
	public const int skipLevelPremiumPrice = -1;
}
