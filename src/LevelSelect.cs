/*
 * Fills the story level-select panel from the current map pack data in GameStateManager. Buttons
 * are sorted by name, and their position then indexes the star, state, time and name arrays. Each
 * level click handler passes a fixed level id to LoadLevel, which loads that level of
 * "mappack0001" unless it is locked. Show and Hide toggle the panel and disable another camera
 * while the panel is visible.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Story level select panel (part of Level Select Screen).
/// </summary>

[Prefab]
public class LevelSelect : Singleton<LevelSelect>
{
    #region Fields
		public SelectLevelButton[] selectLevelButtons;
		
		public TweenScale nextLevelTween;
	
		public UIButtonColor[] buttonBackgrounds;
		public UILabel[] levelNames;
		public Color normalColor = Color.white;
		public Color hoverColor = Color.white;
		public Color pressedColor = Color.white;
		public Color lockedColor = Color.gray;
	
		public GameObject[] stars;
		public UILabel[] bestTimes;
		public UISprite[] locks;

		/// <summary>
		/// Camera disabled by Show and re-enabled by Hide; it is null when no camera was passed.
		/// </summary>
		private Camera otherCamera;
    #endregion
		
	
	void Start(){
		
		// After sorting, button i must correspond to entry i of each map pack array read in
		// updateData.
		if (selectLevelButtons != null)
			selectLevelButtons = selectLevelButtons.OrderBy(item => item.name).ToArray();
		
		updateData();
	}
   
	
	void updateData() {
		
		var starCounts = Singleton<GameStateManager>.Instance.currentMapPackStars;				
		var levelStates = Singleton<GameStateManager>.Instance.currentMapPackLevelStates;
		var times = Singleton<GameStateManager>.Instance.currentMapPackBestTimes;
		var names = Singleton<GameStateManager>.Instance.currentMapPackLevelNames;
		
		
		// Each map pack array needs at least as many entries as there are buttons, or indexing
		// throws.
		for (int i = 0; i < selectLevelButtons.Length; i++) {
			
			selectLevelButtons[i].levelStars = starCounts[i];
			selectLevelButtons[i].levelLocked = (levelStates[i] == LevelState.Locked) ? true : false;
			selectLevelButtons[i].levelTime = times[i];
			selectLevelButtons[i].levelName = names[i];
		}	
	}
	
    public void level1Clicked()
    {
        LoadLevel("mp01lvl01");
    }

    public void level2Clicked()
    {
        LoadLevel("mp01lvl02");
    }

    public void level3Clicked()
    {
        LoadLevel("mp01lvl03");
    }

    public void level4Clicked()
    {
        LoadLevel("mp01lvl04");
    }

    public void level5Clicked()
    {
        LoadLevel("mp01lvl05");
    }

    public void level6Clicked()
    {
        LoadLevel("mp01lvl06");
    }

    public void level7Clicked()
    {
        LoadLevel("mp01lvl07");
    }

    public void level8Clicked()
    {
        LoadLevel("mp01lvl08");
    }

    public void level9Clicked()
    {
        LoadLevel("mp01lvl09");
    }

    public void level10Clicked()
    {
        LoadLevel("mp01lvl10");
    }

    public void level11Clicked()
    {
        LoadLevel("mp01lvl11");
    }

    public void level12Clicked()
    {
        LoadLevel("mp01lvl12");
    }

    public void level13Clicked()
    {
        LoadLevel("mp01lvl13");
    }

    public void level14Clicked()
    {
        LoadLevel("mp01lvl14");
    }

    public void level15Clicked()
    {
        LoadLevel("mp01lvl15");
    }

    public void level16Clicked()
    {
        LoadLevel("mp01lvl16");
    }

    public void level17Clicked()
    {
        LoadLevel("mp01lvl17");
    }

    public void level18Clicked()
    {
        LoadLevel("mp01lvl18");
    }

    public void level19Clicked()
    {
        LoadLevel("mp01lvl19");
    }

    public void level20Clicked()
    {
        LoadLevel("mp01lvl20");
    }

    public void level21Clicked()
    {
        LoadLevel("mp01lvl21");
    }
	
	public void OnBackButtonClicked()
	{
		
		// Hide re-enables the camera that was passed to Show.
		Hide();
		Singleton<AudioManager>.Instance.playButtonClickDisabled();
	}

	public void OnGarageButtonClicked()
	{
		Singleton<AudioManager>.Instance.playButtonClickDisabled();
		
		// When the garage is already loaded, the panel only closes; otherwise the garage scene is
		// loaded after closing.
		if(Application.loadedLevelName == "garage")
			Hide();
		else {
			Hide();
			SceneLoader.LoadScene("garage", true);
		}
	}

    public void LoadLevel(string levelId)
    {
		// completedType is reset to Neutral on every click, even for a locked level that does not
		// load.
		Singleton<GameStateManager>.Instance.completedType = Completedtype.Neutral; 
		if(Singleton<GameStateManager>.Instance.GetLevelState(levelId) != LevelState.Locked) {
			Singleton<AudioManager>.Instance.playButtonClickEnabled();
			Hide();
			Singleton<GameStateManager>.Instance.LoadLevel("mappack0001", levelId);
		}
		
		else {
			Singleton<AudioManager>.Instance.playButtonClickDisabled();
		}
    }
	
	public void Show(Camera currentCamera = null) {	
		otherCamera = currentCamera;
		if(otherCamera) otherCamera.enabled = false;
		// Data is refreshed before the panel becomes visible, so it shows the current star counts
		// and lock states.
		updateData();
		gameObject.SetActive(true);
	}
	
	public void Hide() {
		if(otherCamera) otherCamera.enabled = true;
		otherCamera = null;
		
		gameObject.SetActive(false);
		updateData();
	}
	
	/// <summary>
	/// Expects at least six children: 0 to 2 are always turned on, while 5, 4 and 3 are the plates
	/// lit in that order. For example, starCount 2 turns on children 5 and 4 and turns off 3. Any
	/// count outside 0 to 3 only logs a message and leaves the plates unchanged.
	/// </summary>
	void SetStars(GameObject starParent, int starCount) {
		
		var onStars = new System.Collections.Generic.List<GameObject>();
		onStars.Add(starParent.transform.GetChild(1).gameObject);
		onStars.Add(starParent.transform.GetChild(0).gameObject);
		onStars.Add(starParent.transform.GetChild(2).gameObject);
		
		var starPlates = new System.Collections.Generic.List<GameObject>();
		starPlates.Add(starParent.transform.GetChild(5).gameObject);
		starPlates.Add(starParent.transform.GetChild(4).gameObject);
		starPlates.Add(starParent.transform.GetChild(3).gameObject);
		
		starParent.SetActive(true);
		
		foreach(var g in onStars) {
			g.SetActive(true);
		}
		switch(starCount) {
		case 0:
			starPlates[0].SetActive(false);
			starPlates[1].SetActive(false);
			starPlates[2].SetActive(false);
			break;
		
		case 1:
			starPlates[0].SetActive(true);
			starPlates[1].SetActive(false);
			starPlates[2].SetActive(false);
			break;
		
		case 2:
			starPlates[0].SetActive(true);
			starPlates[1].SetActive(true);
			starPlates[2].SetActive(false);
			break;
		
		case 3:
			starPlates[0].SetActive(true);
			starPlates[1].SetActive(true);
			starPlates[2].SetActive(true);
			break;
		
		default:
			Debug.Log ("Invalid amount of stars");
			
			break;
		}
	}
}
