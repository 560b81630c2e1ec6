/// <summary>
/// BuyIAPButton serializes these, so the order is fixed.
/// </summary>
public enum ConsumableItemType
{
	Goldenapple,
	Normalapple
}

/// <summary>
/// Pack sizes from the smallest up; BuyIAPButton serializes these, so the order is fixed.
/// </summary>
public enum ConsumableItemQuantity
{
	Tiny,
	Small,
	Medium,
	Big,
	Huge,
	Gigantic
}
