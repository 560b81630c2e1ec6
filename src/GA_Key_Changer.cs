/*
 * On Awake, records the Android game and secret keys as the defaults and passes that same pair to
 * GA.SettingsGA.SetKeys.
 */
using UnityEngine;

public class GA_Key_Changer : MonoBehaviour {

	string defaultGameKey;
	string defaultSecretKey;

	readonly string androidGameKey = "ANDROID_GAME_KEY_PLACEHOLDER";
	readonly string androidSecretKey = "ANDROID_SECRET_KEY_PLACEHOLDER";

	readonly string iosGameKey = "IOS_GAME_KEY_PLACEHOLDER";
	readonly string iosSecretKey = "IOS_SECRET_KEY_PLACEHOLDER";
	
	/// <summary>
	/// Unity calls Awake before any Start method, so the keys are already set when other components
	/// start.
	/// </summary>
	void Awake () {
		defaultGameKey = androidGameKey;
		defaultSecretKey = androidSecretKey;

		GA.SettingsGA.SetKeys(androidGameKey, androidSecretKey);
	}
	
}
