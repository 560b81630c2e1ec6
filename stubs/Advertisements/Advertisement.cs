// Stand-in for Unity Ads (UnityEngine.Advertisements), a plain stand-in written for this project:
// the service is supported and, once initialized, ready, but Show displays nothing and answers the
// result callback at once with ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed }

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool s_initialized;

		public static bool isSupported { get { return true; } }
		public static bool allowPrecache { get; set; }
		public static bool isInitialized { get { return s_initialized; } }

		public static void Initialize(string appId, bool testMode = false)
		{
			s_initialized = true;
			Debug.Log("Unity Ads: initialized (" + appId + "), no ad can be shown here");
		}

		public static bool isReady(string zoneId = null) { return s_initialized; }

		// Nothing is shown, so the game is never paused; the callback hears at once that the ad failed.
		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Debug.Log("Unity Ads: no ad shown" + (zoneId != null ? " for zone " + zoneId : ""));
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
		}
	}
}
