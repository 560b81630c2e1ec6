/*
 * Prepares the garage scene. Awake finds the garage and upgrade UIs by object name when they are
 * not assigned, and blocks garage input. When the player owns no vehicle, it runs a buy tutorial
 * that disables other buttons and colliders and makes the buy button blink. Start turns garage
 * input back on, applies the default gravity and the garage time scale, and, for a player with no
 * vehicle, starts Newton's intro after a one-second delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GarageInit : MonoBehaviour {

	public GarageGUI garageGUI;
	public UpgradeUI upgradeUI;
	public List<UIButton> buyTutorialDiabledButtons;
	public List<Collider> disableCollidersForTutorial;
	public UIButton buyButton;
	public float garageTimeScale = 1.0f;
	public NewtonGarageBehavior newton;
	
	void Awake () {
		
		// Any failure here, such as no object named GarageUI, is logged and Awake carries on. The
		// second block catches only NullReferenceException.
		try 
		{
			if(garageGUI == null)
			{
				garageGUI = GameObject.Find("GarageUI").GetComponent<GarageGUI>();
			}
			garageGUI.EnableInput(false);
		} 
		catch(System.Exception e)
		{
			Debug.Log("GarageInit: can't find GarageGUI" + e);
		}
		try
		{  
			if(upgradeUI == null)
			{
				upgradeUI = GameObject.Find("UpgradeUI").GetComponent<UpgradeUI>();
			}
		} 
		catch(System.NullReferenceException e)
		{
			Debug.Log("GarageInit: can't find UpgradeUI" + e);
		}

		BuyBikeTutorialCheck();
		
	}

	private void BuyBikeTutorialCheck()
	{
		// The tutorial runs only when no vehicle is owned.
		if (!Singleton<GameStateManager>.Instance.currentState.vehicles.Exists(v => v.owned)) {
			if (buyButton != null) {
				// Each listed button stays disabled until the buy button is clicked.
				foreach (UIButton b in buyTutorialDiabledButtons) {
					NGUIButtonUtil.ButtonFunction (b, 
					                               buyButton, 
					                               ButtonFunctionObject.BUTTONFUNCTION.DISABLE, 
					                               ButtonFunctionObject.DOUNTILEVENT.CLICKED, 
					                               1.0f);
				}

			}

			foreach (Collider c in disableCollidersForTutorial) {
				c.enabled = false;
			}

			if (buyButton != null) {
				NGUIButtonUtil.ButtonFunction (buyButton, 
				                               buyButton,
				                               ButtonFunctionObject.BUTTONFUNCTION.BLINK, 
				                               ButtonFunctionObject.DOUNTILEVENT.CLICKED, 
				                               1.0f);


			}

		}
	}

	// Use this for initialization
	void Start () 
	{
		if(garageGUI != null)
		{
			garageGUI.EnableInput(false );
			garageGUI.EnableInput( true );
		}

		Singleton<GravityManager>.Instance.gravityMagnitude = Singleton<GameStateManager>.Instance.DefaultGravityMagnitude;

		Singleton<TimeManager>.Instance.SetTimeScale(garageTimeScale);

		if (!Singleton<GameStateManager>.Instance.currentState.vehicles.Exists (v => v.owned) && newton != null) {
			StartCoroutine(MakeNewtonWave(1.0f));
		}
	}

	private IEnumerator MakeNewtonWave(float delay) {
		// Time.fixedTime follows scaled time, so garageTimeScale stretches or shortens this delay.
		float startTime = Time.fixedTime;
		while (Time.fixedTime < startTime + delay)
			yield return null;
		newton.makeIntro();
	}
}
