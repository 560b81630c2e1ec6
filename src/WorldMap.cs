/*
 * Runs the level-select map. Show swaps the map object with the cameras a caller passes in,
 * restores the remembered cameras on hide, and raises opened or closed events. Each show refreshes
 * every SelectLevelButton from the GameStateManager in a coroutine. OnEnable centers the map on
 * the level just unlocked, or else on the current level. While the map is active, pinches change
 * the map camera's orthographic size with the drag-scroll component removed, and taps stop
 * centering. Clicking a level that is not locked loads it and hides the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelledorUtilities;
using System;

[Prefab("WorldMap")]
public class WorldMap : Singleton<WorldMap> 
{
	#region Public
	public UIScrollView mapScrollView;
	public UICenterOnChild centerOnChild;
	public Camera mapCam;
	public TouchScript.Gestures.Simple.SimpleScaleGesture scaleGesture;
	public TouchScript.Gestures.TapGesture tapGesture;
	public GameObject backgroundColliderGo;
	public Color lockedLevelButtonColor = Color.gray;
	public Color passedLevelButtonColor = Color.green;
	public Color skippedLevelButtonColor = Color.green;
	public Color unlockedLevelButtonColor = Color.yellow;
	public event EventHandler<WorldMapEventArgs> WorldMapClosed;
    public event EventHandler<WorldMapEventArgs> WorldMapOpened;
	#endregion
	
	#region Private
	/// <summary>
	/// Damps pinch zoom so that only half of each scale change reaches the camera size, as traced
	/// in OnWorldMapScaled.
	/// </summary>
	private const float scalingFactor = 0.5f;
	/// <summary>
	/// Exclusive limits on the map camera's orthographic size; a pinch step that would reach or
	/// pass either limit is dropped whole rather than clamped.
	/// </summary>
	private const float mapCamMinOrthoSize = 1.0f;
	private const float mapCamMaxOrthoSize = 3.0f;
	private SelectLevelButton[] selectLevelButtons_m;
	private UIDragScrollView dragScrollView_m;
	/// <summary>
	/// Cameras switched off by the last Show(true); the next Show(false) switches them and their
	/// UICamera components back on.
	/// </summary>
	private List<Camera> m_otherCameras;
	private readonly float m_centerCameraTimeout = 2f;
	/// <summary>
	/// Starts true so the Show(false) in Initialize passes the no-change check and actually
	/// deactivates the map.
	/// </summary>
	private bool m_visible = true;
	#endregion
	
    #region Public methods
	public override void Initialize ()
	{
		AddMapDragScrollView();
		// Buttons are collected while the object is still active, before Show(false) below;
		// GetComponentsInChildren skips children of an inactive object by default.
		selectLevelButtons_m = GetComponentsInChildren<SelectLevelButton>();
		centerOnChild.onFinished = OnMapCenteringFinished;
		Show(false);
	}
    public void UpdateInfo() 
	{
		// Started by name, so an earlier pass still running is stopped by name.
		StopCoroutine("UpdateInfoEnumerator");
		
		StartCoroutine("UpdateInfoEnumerator");
	}
	
	public Color GetLevelStateColor(LevelState state) 
	{
		switch(state) {
		case LevelState.Locked:
			return lockedLevelButtonColor;
		case LevelState.Passed:
			return passedLevelButtonColor;
		case LevelState.Skipped:
			return skippedLevelButtonColor;
		case LevelState.Unlocked:
			return unlockedLevelButtonColor;
		default:
			return lockedLevelButtonColor;
		}
	}
	
	public void OnSelectLevelButtonClicked()
	{
		// The clicked button is found through UICamera's selected object instead of a parameter.
		var selectedTransform = UICamera.selectedObject.transform;
		if(selectedTransform != null) {
			var button = selectedTransform.GetComponent<SelectLevelButton>();
			if(button != null) {
				var levelId = button.levelId;
				var level = Singleton<GameStateManager>.Instance.GetLevel(
					button.mapPackId, 
					levelId);
				if(level != null) {
					// The lock check comes first, so LoadLevel runs only for levels that are not
					// locked; a locked level or a false return from LoadLevel plays the disabled
					// click and keeps the map open.
					if(level.state != LevelState.Locked
						&& Singleton<GameStateManager>.Instance.LoadLevel(button.mapPackId, levelId)) 
					{
						Singleton<AudioManager>.Instance.playButtonClickEnabled();
						Show(false);
					} 
					else 
					{
						Singleton<AudioManager>.Instance.playButtonClickDisabled();
					}
				}
			}
		}
	}
	
	public void OnExitButtonClicked() 
	{
		Singleton<AudioManager>.Instance.playButtonClickDisabled();
		Show(false);
	}
	
	public void OnGarageButtonClicked() {
		Singleton<AudioManager>.Instance.playButtonClickEnabled();
		
		if(Application.loadedLevelName == "garage") {
			Show(false);
		} else {
			SceneLoader.LoadScene("garage", true);
			Show(false);
		}
	}
	
	/// <summary>
	/// Centers the camera on Transform t smoothly
	/// </summary>
	/// <param name="t">
	/// A <see cref="Transform"/>
	/// </param>
	public void CenterCameraOn(Transform t) 
	{
		StopCoroutine("CenterCameraWaitForEndOfFrame");
		StartCoroutine(CenterCameraWaitForEndOfFrame(t));
	}

	public void OnMapCenteringFinished()
	{
		centerOnChild.enabled = false;
	}
   
	/// <summary>
	/// Swaps the map with the caller's cameras: Show(true, [gameCam]) disables gameCam and its
	/// UICamera and remembers the list, and a later Show(false) enables gameCam again.
	/// </summary>
	public void Show(bool show, List<Camera> currentCameras = null) 
	{
		// Don't do anything unless hiding needs to change.
		if(show == m_visible) {
			return;
		}
		if(show && currentCameras != null) {
			foreach(var camera in currentCameras) {
				if(camera != null) {
					camera.enabled = false;
					var uiCamera = camera.gameObject.GetComponent<UICamera>();
					if(uiCamera != null) {
						uiCamera.enabled = false;
					}
				}
			}
		} else if(!show && m_otherCameras != null) {
			foreach(var camera in m_otherCameras) {
				if(camera != null) {
					camera.enabled = true;
					var uiCamera = camera.gameObject.GetComponent<UICamera>();
					if(uiCamera != null) {
						uiCamera.enabled = true;
					}
				}
			}
		}
		m_otherCameras = currentCameras;
		// Activation fires OnEnable, which picks the button to center on, before UpdateInfo starts
		// refreshing the buttons.
		gameObject.SetActive(show);
		if(show) {
			UpdateInfo();
		}
		m_visible = show;
        var e = new WorldMapEventArgs();
        e.sceneNumber = Application.loadedLevel;
        if(show) {
            OnWorldMapOpened(e);
        } else {
            OnWorldMapClosed(e);
        }
	}
	#endregion
	
	#region Private methods
    /// <summary>
    /// Buttons are handled in order, and each is waited on frame by frame until isInitialized, so
    /// one slow button delays the refresh of every button after it.
    /// </summary>
    private IEnumerator UpdateInfoEnumerator() 
	{
		if(selectLevelButtons_m == null) {
			yield break;
		}
		foreach(var slb in selectLevelButtons_m) {
            while(!slb.isInitialized) {
                yield return null;
            }
			
			var lvl = Singleton<GameStateManager>.Instance.GetLevel(slb.mapPackId, slb.levelId);
			if(lvl != null) 
			{
				slb.levelStars = lvl.stars;
				slb.levelLocked = (lvl.state == LevelState.Locked);
				slb.levelTime = lvl.allTime.time;
				slb.levelName = lvl.name;
				slb.goldenAppleCollected = lvl.isGoldenAppleCollected.ToBool();
				slb.SetButtonColor(GetLevelStateColor(lvl.state));
				// Only unlocked levels get tweeners played forward; every other state removes any
				// left from an earlier pass, so a level that has since been passed stops
				// animating.
				if(lvl.state == LevelState.Unlocked)
				{
					foreach(var tween in slb.AddUITweeners())
					{
						tween.PlayForward();
					}
				}
				else 
				{
					slb.DestroyUITweeners();
				}
			} else {
				slb.gameObject.SetActive(false);
				Debug.Log("Couldn't find level info for button:" 
					+ slb.name + ". Button set inactive.");
			}
        }
	}
	
	/// <summary>
	/// Add a UIDragScrollView attached to background
	/// Background is a collider, so the scroll view can be scrolled 
	/// by dragging from the background around the buttons.
	/// </summary>
	private void AddMapDragScrollView() 
	{
		// The guard stops repeated calls from stacking components; after OnScaleStart destroys the
		// component, Unity's null comparison lets a new one be added.
		if(dragScrollView_m == null) {
			dragScrollView_m = backgroundColliderGo.AddComponent<UIDragScrollView>();
			dragScrollView_m.FindScrollView();
		}
	}
	
	/// <summary>
	/// Called as coroutine to center the camera on the button
	/// </summary>
	/// <param name="slb">
	/// A <see cref="SelectLevelButton"/>
	/// </param>
	/// <returns>
	/// A <see cref="IEnumerator"/>
	/// </returns>
	private IEnumerator CenterCameraOnSelectLevelButton(SelectLevelButton slb)
	{
        var startTime = Time.realtimeSinceStartup;
        // Real time ignores the time scale, so the two-second limit holds even when the time scale
        // is zero; after it expires, the camera centers on the button even if it is still
        // uninitialized.
        while(!slb.isInitialized && startTime + m_centerCameraTimeout > Time.realtimeSinceStartup) {
            yield return null;
        }
        CenterCameraOn(slb.cachedTransform);
	}
    
    /// <summary>
	/// Called as coroutine to center the camera on the transform
	/// </summary>
	/// <param name="t">
	/// A <see cref="Transform"/>
	/// </param>
	/// <returns>
	/// A <see cref="IEnumerator"/>
	/// </returns>
	private IEnumerator CenterCameraWaitForEndOfFrame(Transform t) {
		yield return new WaitForEndOfFrame();
		centerOnChild.enabled = true;
		centerOnChild.CenterOn(t);
	}
   
    protected virtual void OnWorldMapOpened(WorldMapEventArgs e) {
        EventHandler<WorldMapEventArgs> handler = WorldMapOpened;
        if(handler != null) {
            handler(this, e);
        }
    }
   
    protected virtual void OnWorldMapClosed(WorldMapEventArgs e) {
        EventHandler<WorldMapEventArgs> handler = WorldMapClosed;
        if(handler != null) {
            handler(this, e);
        }
    }
	#endregion
	
	#region Private methods MonoBehaviour methods
	private void OnEnable() 
	{
		var gd = Singleton<GameStateManager>.Instance;
		SelectLevelButton center = null;
		/*
		 * If just passed a level, center the camera on the newly
		 * unlocked level
		 * */
		if(gd.currentLevelState == LevelState.Passed) 
		{
			// The first id still in the Unlocked state wins; for example, ids [a, b] with a
			// already passed and b unlocked center on b.
			List<string> idList = gd.GetLevelsIdsUnlockedByCompleting(gd.currentLevelId);
			string centerId = null;
			foreach(string id in idList) {
				if(gd.GetLevelState(id) == LevelState.Unlocked) {
					centerId = id;
					break;
				}
			}
			/*
			 * Now $centerId contains the first level that received the unlocked flag
             * when the last level was completed.
			 * So this is the UI button that we try to center the world map camera on.
			 * */
			if(centerId != null) {
				center = selectLevelButtons_m.FirstOrDefault(button => (button.levelId == centerId));
			}
		}
		// Do another null check for $center, in case searching by level unlocks didn't bring results
		if(center == null) {
			center = selectLevelButtons_m.FirstOrDefault(button => (button.levelId == gd.currentLevelId));
		}
		
		if(center != null) {
			StopCoroutine("CenterCameraOnSelectLevelButton");
			StartCoroutine(CenterCameraOnSelectLevelButton(center));
		}
		else {
			Debug.Log("Center button null, no centering this time");
		}
		
		// Gesture handlers are attached only while the map is active and are removed in OnDisable,
		// so a hidden map ignores pinches and taps.
		scaleGesture.Scaled += OnWorldMapScaled;
		scaleGesture.ScaleStarted += OnScaleStart;
		scaleGesture.ScaleCompleted += OnScaleComplete;
		tapGesture.Tapped += OnTapped;
	}
	
	private void OnDisable() {
		scaleGesture.Scaled -= OnWorldMapScaled;
		scaleGesture.ScaleStarted -= OnScaleStart;
		scaleGesture.ScaleCompleted -= OnScaleComplete;
		tapGesture.Tapped -= OnTapped;
	}

	private void OnScaleStart(object sender, EventArgs args) 
	{
		// The drag-scroll component is removed for the length of a pinch and added back by
		// OnScaleComplete.
		DestroyImmediate(dragScrollView_m);
	}

	private void OnScaleComplete(object sender, EventArgs args)
	{
		AddMapDragScrollView();
	}
	
	private void OnTapped(object sender, EventArgs args) {
		centerOnChild.enabled = false;
	}
	
	private void OnWorldMapScaled(object sender, EventArgs args)
	{
		var gesture = sender as TouchScript.Gestures.Simple.SimpleScaleGesture;
		// A LocalDeltaScale above 1 shrinks the size and zooms in: size 2 with delta 1.2 gives 2 ×
		// ((1 − 1.2) × 0.5 + 1) = 1.8, which is inside (1, 3), so it is applied.
		var newOrthoSize = mapCam.orthographicSize * 
			((1 - gesture.LocalDeltaScale) * scalingFactor + 1);
		if(mapCamMinOrthoSize < newOrthoSize && newOrthoSize < mapCamMaxOrthoSize) {
			mapCam.orthographicSize = newOrthoSize;
		}
	}
	#endregion
}

public class WorldMapEventArgs : EventArgs
{
    public int sceneNumber { get; set; }
}
