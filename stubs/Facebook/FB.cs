// Stand-in for the Facebook SDK's FB, FBResult, FbDebug and HttpMethod, a plain stand-in written
// for this project: init completes at once, no account is ever signed in, and login and Graph API
// calls answer their callbacks with an error saying so.
using UnityEngine;

namespace Facebook
{
	public delegate void FBInitCallback();
	public delegate void FBHideCallback(bool isGameShown);
	public delegate void FBResultCallback(FBResult result);

	public enum HttpMethod { GET }

	public class FBResult
	{
		public FBResult(string text, string error) { Text = text; Error = error; }
		public string Text { get; private set; }
		public string Error { get; private set; }
		public Texture2D Texture { get { return null; } }
	}

	public static class FB
	{
		internal const string NoAccount = "No Facebook account is signed in here: this player has no Facebook connection.";

		public static bool IsLoggedIn { get { return false; } }
		public static string UserId { get { return ""; } }
		public static string AccessToken { get { return ""; } }

		// The hide callback is kept for nothing: no Facebook dialog ever covers the game here.
		public static void Init(FBInitCallback onInitComplete, FBHideCallback onHideUnity = null)
		{
			FbDebug.Log("FB.Init: no Facebook connection in this player");
			if (onInitComplete != null) onInitComplete();
		}

		public static void Login(string scope = "", FBResultCallback callback = null)
		{
			FbDebug.Log("FB.Login(" + scope + "): " + NoAccount);
			if (callback != null) callback(new FBResult("", NoAccount));
		}

		public static void Logout() { FbDebug.Log("FB.Logout"); }

		public static void API(string query, HttpMethod method, FBResultCallback callback = null)
		{
			FbDebug.Log("FB.API " + method + " " + query + ": " + NoAccount);
			if (callback != null) callback(new FBResult("", NoAccount));
		}
	}

	public static class FbDebug
	{
		public static void Log(string msg) { Debug.Log("FB: " + msg); }
		public static void Error(string msg) { Debug.Log("FB error: " + msg); }
	}
}
