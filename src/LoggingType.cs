/// <summary>
/// Direction of a login event; implicit values make LogIn 0, LogOut 1.
/// </summary>
public enum LoggingType
{
	LogIn,
	LogOut
}
