using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using MelledorUtilities;

/// <summary>
/// A <see cref="Singleton"/> for managing advertisements for Free versions of the game
/// </summary>
[Prefab]
public class AdManager : Singleton<AdManager> 
{
	/// <summary>
	/// Our Advertisement Project Id assigned at http://unityads.unity3d.com/help/Project_Info.html
	/// </summary>
	private const string advertisementId = "YOUR_UNITY_ADS_GAME_ID";
	private int showCount_m;
	
	#region Public
	public int completedLevelThreshold;
	public int showAdsMinTimeInterval;
	public bool showAdAtStart;
	public List<int> showAdsOnSceneLoad;
	#endregion
	
	#region Private
	private float lastAdTime = -1;
	private int sceneLoadCount_m = 0;
	#endregion
	
	#region Constructor
	public AdManager() 
	{
		completedLevelThreshold = 2;
		showAdsMinTimeInterval = 60;
		showAdAtStart = true;
		showAdsOnSceneLoad = new List<int>() {1}; // show ads on world map
	}
	#endregion
	
	#region Public methods
	public override void Initialize ()
	{	
		if(Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;
			Advertisement.Initialize(advertisementId, false); // Don't use test ads
		} 
		else
		{
			Debug.Log("Platform not supported");
		}
		
		// Advertisement is initialized before this check, so it happens even when the player has
		// paid and the object is about to be destroyed.
		if(Singleton<GameStateManager>.Instance.showAds == false) 
		{
			Debug.Log("Purchase has been made. No ads for the player, destroying AdManager");
			DestroyImmediate(gameObject);
		}
	}

	#endregion
	
	#region Private methods
	private void Start()
	{
		if(showAdAtStart) {
			ShowAds();
		}
	} 
    
    private void OnEnable() {
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceed;
    }

    private void OnDisable() {
        OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceed;   
    }
    
    /// <summary>
    /// Called when purchase has been made. Destroys this object, since
    /// ads are not wanted anymore.
    /// </summary>
    public void OnPurchaseSucceed(OnePF.Purchase p) {
        // The choice is saved before the object is destroyed, so later sessions also start without
        // ads.
        Singleton<GameStateManager>.Instance.showAds = false;
        Singleton<GameStateManager>.Instance.Save();
        Destroy(gameObject);
    }

    private void OnLevelWasLoaded(int i) {
		Debug.Log("AdManager OnLevelWasLoaded. Scene number: " + i
				+ "Will show ad: " + showAdsOnSceneLoad.Contains(i));
		
		// Ads are tried only on every second load (count 1, 3, 5 …); showAdsOnSceneLoad is only
		// logged and does not decide this.
		if((sceneLoadCount_m % 2) == 1) { // 1, 3, 5...
			ShowAds();
		}
		sceneLoadCount_m++;
	}
	/// <summary>
	/// Shows the Unity ad.
	/// </summary>
	public void ShowAds()
	{
		// A negative lastAdTime means no ad has been shown yet, so the first ad ignores the
		// minimum interval.
		var shouldShowAd = (Time.realtimeSinceStartup - lastAdTime > showAdsMinTimeInterval
				|| lastAdTime < 0);
		// Also requires at least completedLevelThreshold passed levels (2 by default) before any
		// ad is shown.
		shouldShowAd &= (Singleton<GameStateManager>.Instance
			.GetLevelCount(LevelState.Passed) >= completedLevelThreshold);

		if (Advertisement.isReady() && Advertisement.isSupported && Advertisement.isInitialized && shouldShowAd)
		{
			OnAdShow();
			var options = new ShowOptions {
				pause = true,
				resultCallback = OnAdFinished
			};
			Advertisement.Show(null, options);
			showCount_m++;
			lastAdTime = Time.realtimeSinceStartup;
		}
		else if(!Advertisement.isInitialized) 
		{
			Debug.LogError("Advertisement is not initialized");
		}
		else if(!Advertisement.isSupported) 
		{
			Debug.LogError("Advertisement is not supported");
		} 
		else if(!Advertisement.isReady()) 
		{
			Debug.LogError("Advertisement is not ready");
		}
	}

	private void OnAdShow() {
		// All UICameras are turned off while the ad runs and back on in the result callback,
		// whatever the result.
		EnableInput(false);
	}

	private void OnAdFinished(ShowResult result) {
		EnableInput(true);
	}

	private void EnableInput(bool enable) {
		var uiCameras = FindObjectsOfType<UICamera>();
		foreach(var cam in uiCameras) {
			cam.enabled = enable;
		}
	}
	
	/// <summary>
	/// Determines whether the index is gameplay related (cointaining bowls, target)
	/// </summary>
	private bool isGameplayScene(int i) {
		return !(i == 1 || i == 0); // Anything else than world map (1) or menu(0) scenes
	}
	#endregion
}
