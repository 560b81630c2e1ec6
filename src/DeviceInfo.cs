using UnityEngine;

public static class DeviceInfo
{
	/// <summary>
	/// Screens of 6.5 inches or more across count as tablets.
	/// </summary>
	public static bool isTablet
	{
		get
		{
			if (Screen.dpi <= 0f)
			{
				return false;
			}
			float inches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
			return inches >= 6.5f;
		}
	}
}
