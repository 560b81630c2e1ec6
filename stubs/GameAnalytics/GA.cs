// Stand-in for the GameAnalytics SDK's GA entry point, a plain stand-in written for this project:
// design and business events and the key settings are written to Debug.Log and sent nowhere.
using UnityEngine;

public static class GA
{
	public static readonly GAApi API = new GAApi();
	public static readonly GASettings SettingsGA = new GASettings();

	public sealed class GAApi
	{
		public readonly GADesign Design = new GADesign();
		public readonly GABusiness Business = new GABusiness();
	}

	public sealed class GADesign
	{
		public void NewEvent(string eventName) { Debug.Log("GA design event: " + eventName); }
		public void NewEvent(string eventName, float eventValue) { Debug.Log("GA design event: " + eventName + " " + eventValue); }
	}

	public sealed class GABusiness
	{
		public void NewEvent(string eventName, string currency, int amount) { Debug.Log("GA business event: " + eventName + " " + amount + " " + currency); }
	}

	public sealed class GASettings
	{
		public void SetKeys(string gameKey, string secretKey) { Debug.Log("GA keys set: " + gameKey + " (nothing is sent from here)"); }
	}
}
