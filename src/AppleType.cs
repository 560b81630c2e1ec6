/// <summary>
/// Two kinds of apple: the ordinary one and the golden one.
/// </summary>
public enum AppleType
{
	Normal,
	GoldenApple
}
