/*
 * Shows a loading overlay with a random tip. Initialize builds the tip list and adds three more
 * tips when ads are shown. Show saves the game, runs garbage collection and picks a tip. It
 * displays a progress bar only when an AsyncOperation is passed and a Pro license is present. The
 * overlay hides itself once a new level has loaded.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

[Prefab]
public class LoadingScreen : Singleton<LoadingScreen> {
	public GameObject uiRootGo;
	
	public GameObject progressBarGo;
	public UISlider progressBar;
	
	public UILabel tipLabel;
	
	string[] tips_m = null;

	public override void Initialize ()
	{
		var tips = new List<string>() {
			"You get double apples if you make it to the basket!",
			"Upgrade your moped in garage!",
			"In Finland moped's maximum legal speed is 45km/h (30mp/h).",
			"Some mopeds are better suited to some levels than the others.",
			"You can change controls from options menu.",
			"The lower the moped the better your head is protected",
			"Watch out for spikes. They might hurt you.",
			"Touching a spike with a wheel will detach the wheel.",
			"There's one golden apple in each level.",
			"Green apples alter the gravity!"
		};
		
		if(Singleton<GameStateManager>.Instance.showAds){
			tips.Add("Any purchase will permanently remove ads!");
			tips.Add("Show your support to the developers! Buy some apples!");
			tips.Add("You can buy golden apples in the garage!");
		}
		
		tips_m = tips.ToArray();
	}
	
	public void Hide() {
		uiRootGo.SetActive(false);
	}

	void OnLevelWasLoaded(int level) {
		Hide();
	}
	
	public void Show(AsyncOperation async = null) {
		Singleton<GameStateManager>.Instance.Save();
        System.GC.Collect();
		UpdateTipLabel();
		uiRootGo.SetActive(true);
		
		if(async != null && Application.HasProLicense()) {
			progressBarGo.SetActive(true);
			// Stopping earlier coroutines leaves only one progress loop writing to the slider.
			StopAllCoroutines();
			StartCoroutine(UpdateProgressIEnumerator(async));
		}
		
		else
			progressBarGo.SetActive(false);
	}
	
	/// <summary>
	/// Copies the load progress into the slider each frame until isDone; the slider keeps the last
	/// value read before completion.
	/// </summary>
	IEnumerator UpdateProgressIEnumerator(AsyncOperation async) {
       while(!async.isDone)
       {
       		progressBar.value = async.progress;
           	yield return null;
       }
	}
	
	void UpdateTipLabel() {
		// The upper bound of the integer Random.Range is exclusive, so the index stays within the
		// array; before Initialize has run, the label is set to empty.
		tipLabel.text = tips_m == null ? string.Empty : tips_m[Random.Range(0, tips_m.Length)];
	}
}
