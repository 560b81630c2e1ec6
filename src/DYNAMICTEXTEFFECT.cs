/// <summary>
/// Text decorations a dynamic text can use: none, shadow, outline, or both.
/// </summary>
public enum DYNAMICTEXTEFFECT
{
	none,
	shadow,
	outline,
	shadowAndOutline
}
