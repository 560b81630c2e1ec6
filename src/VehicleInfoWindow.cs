/*
 * Drives an info panel for one vehicle. It has six rows of stage sprites, one row per upgrade
 * part, coloured from the vehicle's min, max, owned and fitted stages as read through
 * GameStateManager. A per-part indicator is moved next to the fitted stage. Awake must run before
 * any UpdateInfo call, because it builds the sprite arrays that the colouring reads. The click
 * handlers only forward to the EventDelegate fields set in the inspector. Showing plays a position
 * tween forward; hiding plays it back, and the object deactivates itself once the tween has
 * returned to its start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class VehicleInfoWindow : MonoBehaviour
{
	/// <summary>
	/// Defaults to fully transparent, so stages above the vehicle's maximum disappear unless
	/// another colour is assigned.
	/// </summary>
	public Color unObtainableColor = Color.clear;
	public Color initialStageColor;
	public Color ownedStageColor;
	public Color fitStageColor;
	public Color unownedStageColor;
	public UILabel vehicleNameLabel;

	/// <summary>
	/// Awake re-sorts each array by GameObject name, so the name order defines the stage index. The
	/// sort compares strings, so "Stage10" sorts before "Stage2" unless the numbers are
	/// zero-padded.
	/// </summary>
	public GameObject[] engineStages;
	public GameObject[] brakesStages;
	public GameObject[] gearStages;
	public GameObject[] chassisStages;
	public GameObject[] springStages;
	public GameObject[] damperStages;

	/// <summary>
	/// Element i is the UISprite on stage object i of the matching sorted array. These are filled
	/// in Awake.
	/// </summary>
	private UISprite[] engineStagesSprites;
	private UISprite[] brakesStagesSprites;
	private UISprite[] gearStagesSprites;
	private UISprite[] chassisStagesSprites;
	private UISprite[] springStagesSprites;
	private UISprite[] damperStagesSprites;

	public GameObject selectedUpgradePartIndicator;
	public GameObject fitBrakeIndicator;
	public GameObject fitChassisIndicator;
	public GameObject fitDamperIndicator;
	public GameObject fitEngineIndicator;
	public GameObject fitGearIndicator;
	public GameObject fitSpringIndicator;

	/// <summary>
	/// Added to a fitted stage sprite's world position to place that part's fit indicator.
	/// </summary>
	public Vector3 fitPartIndicatorOffset;
	/// <summary>
	/// Scale given to the highlighted stage slot. The previously highlighted slot is put back to
	/// Vector3.one, so slots are expected to rest at unit scale.
	/// </summary>
	public Vector3 indicatedStageSize = new Vector3(1.2f, 1.2f, 1.1f);

	public EventDelegate onVehicleChangedLeft;
	public EventDelegate onVehicleChangedRight;
	public EventDelegate onEngineClicked;
	public EventDelegate onBrakesClicked;
	public EventDelegate onGearsClicked;
	public EventDelegate onChassisClicked;
	public EventDelegate onSpringClicked;
	public EventDelegate onDamperClicked;

	/// <summary>
	/// The one slot currently enlarged, kept so it can be shrunk back when another is highlighted
	/// or hideStageIndicator is called.
	/// </summary>
	private Transform lastIndicatedStage;

	public GameObject[] vehicleChangeButtons;
	public TweenPosition showAnimation;

	/// <summary>
	/// The single delegate is wrapped in a list to hand it to EventDelegate.Execute. The part click
	/// handlers at the end use the same pattern.
	/// </summary>
	public void OnLeftArrowClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onVehicleChangedLeft });
	}

	public void OnRightArrowClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onVehicleChangedRight });
	}

	void Awake()
	{
		engineStages = engineStages.OrderBy(item => item.name).ToArray();
		brakesStages = brakesStages.OrderBy(item => item.name).ToArray();
		gearStages = gearStages.OrderBy(item => item.name).ToArray();
		chassisStages = chassisStages.OrderBy(item => item.name).ToArray();
		springStages = springStages.OrderBy(item => item.name).ToArray();
		damperStages = damperStages.OrderBy(item => item.name).ToArray();

		// Sprites are looked up after sorting so that both arrays share indices. A stage object
		// without a UISprite leaves a null entry.
		engineStagesSprites = engineStages.Select(item => item.transform.GetComponent<UISprite>()).ToArray();
		brakesStagesSprites = brakesStages.Select(item => item.transform.GetComponent<UISprite>()).ToArray();
		gearStagesSprites = gearStages.Select(item => item.transform.GetComponent<UISprite>()).ToArray();
		chassisStagesSprites = chassisStages.Select(item => item.transform.GetComponent<UISprite>()).ToArray();
		springStagesSprites = springStages.Select(item => item.transform.GetComponent<UISprite>()).ToArray();
		damperStagesSprites = damperStages.Select(item => item.transform.GetComponent<UISprite>()).ToArray();

		// The brake indicator is reparented through transform.parent and the others through
		// SetParent, so all six move and deactivate with this window. Their local scale is then
		// forced to one.
		fitBrakeIndicator.transform.parent = gameObject.transform;
		fitChassisIndicator.SetParent(gameObject);
		fitDamperIndicator.SetParent(gameObject);
		fitEngineIndicator.SetParent(gameObject);
		fitGearIndicator.SetParent(gameObject);
		fitSpringIndicator.SetParent(gameObject);

		fitBrakeIndicator.transform.localScale = Vector3.one;
		fitChassisIndicator.transform.localScale = Vector3.one;
		fitDamperIndicator.transform.localScale = Vector3.one;
		fitEngineIndicator.transform.localScale = Vector3.one;
		fitGearIndicator.transform.localScale = Vector3.one;
		fitSpringIndicator.transform.localScale = Vector3.one;

		// The indicators start hidden. updateStageArray only moves them and never changes their
		// visibility.
		showFitPartIndicators(false);

	}

	public void showFitPartIndicators(bool show)
	{
		fitBrakeIndicator.SetActive(show);
		fitChassisIndicator.SetActive(show);
		fitDamperIndicator.SetActive(show);
		fitEngineIndicator.SetActive(show);
		fitGearIndicator.SetActive(show);
		fitSpringIndicator.SetActive(show);
	}

	public void UpdateInfo(int vehicleIndex)
	{
		// Turns a list index into a vehicle id through GameStateManager, then redraws through the
		// id overload.
		UpdateInfo(GameStateManager.Instance.GetVehicleId(vehicleIndex));
	}

	public void UpdateInfo(string vehicleId)
	{
		updateStageArray(vehicleId, UPGRADEPART.BRAKES);
		updateStageArray(vehicleId, UPGRADEPART.CHASSIS);
		updateStageArray(vehicleId, UPGRADEPART.DAMPER);
		updateStageArray(vehicleId, UPGRADEPART.ENGINE);
		updateStageArray(vehicleId, UPGRADEPART.GEARS);
		updateStageArray(vehicleId, UPGRADEPART.SPRING);

		// The name label is set after all six rows are recoloured, from the same vehicle lookup.
		vehicleNameLabel.text = GameStateManager.Instance.GetVehicle(vehicleId).name;
	}

	private void updateStageArray(int vehicleIndex, UPGRADEPART p)
	{
		updateStageArray(GameStateManager.Instance.GetVehicleId(vehicleIndex), p);
	}

	/// <summary>
	/// Colours one part's row. Each index takes the first matching rule: below minStage gives
	/// initial, equal to fitStage gives fit, up to ownedStage gives owned, up to maxStage gives
	/// unowned, and anything else gives unobtainable. Example: with min 4, max 14, owned 6 and fit
	/// 5, indices 0-3 are initial, 4 is owned, 5 is fit, 6 is owned, 7-14 are unowned, and 15
	/// onward are unobtainable.
	/// </summary>
	private void updateStageArray(string vehicleId, UPGRADEPART p)
	{
		Vehicle v = GameStateManager.Instance.GetVehicle(vehicleId);
		int minStage = v.GetMinStage(p);
		int maxStage = v.GetMaxStage(p);
		int ownedStage = v.GetOwnedStage(p);
		int fitStage = v.GetFitStage(p);
		GameObject fitIndicator = getFitPartIndicator(p);

		UISprite[] stageArray = getStageArray(p);

		if(stageArray == null)
		{
			Debug.Log("Stage array null when trying to update it");
			return;
		}

		// The initial test comes first, so a fitStage below minStage is painted as initial and the
		// fit indicator is not moved. A fitStage past the array end also leaves the indicator
		// where it was.
		for(int i = 0 ; i < stageArray.Length ; i++)
		{
			if(minStage > 0 && i < minStage)
			{
				//Initial stages 
				stageArray[i].color = initialStageColor;
			}
			else if(i == fitStage) 
			{
				stageArray[i].color = fitStageColor;
				// Only the position changes here; whether the indicator is visible is controlled
				// by showFitPartIndicators.
				fitIndicator.transform.position = stageArray[i].transform.position + fitPartIndicatorOffset; 
			}
			else if(i <= ownedStage)
			{
				//Stages that have been purchased
				stageArray[i].color = ownedStageColor;
			}
			else if(i <= maxStage)
			{
				//Unowned stages that are fitable 
				stageArray[i].color = unownedStageColor;
			}
			else
			{
				//Unfitable stages
				stageArray[i].color = unObtainableColor;
			}

		}
	}

	/// <summary>
	/// Maps a part to its fit indicator. Any value outside the six handled cases logs and returns
	/// null.
	/// </summary>
	private GameObject getFitPartIndicator(UPGRADEPART p)
	{
		switch(p)
		{
		case UPGRADEPART.CHASSIS: 
			return fitChassisIndicator;
		
		case UPGRADEPART.BRAKES:
			return fitBrakeIndicator;

		case UPGRADEPART.ENGINE:
			return fitEngineIndicator;

		case UPGRADEPART.GEARS:
			return fitGearIndicator;

		case UPGRADEPART.DAMPER:
			return fitDamperIndicator;

		case UPGRADEPART.SPRING:
			return fitSpringIndicator;
		}
		
		Debug.Log("Couldn't determine right stage array");
		return null;
	}

	private UISprite[] getStageArray(UPGRADEPART p)
	{
		switch(p)
		{
		case UPGRADEPART.CHASSIS: 
			return chassisStagesSprites;

		case UPGRADEPART.BRAKES:
			return brakesStagesSprites;
			
		case UPGRADEPART.ENGINE:
			return engineStagesSprites;
			
		case UPGRADEPART.GEARS:
			return gearStagesSprites;
			
		case UPGRADEPART.DAMPER:
			return damperStagesSprites;
			
		case UPGRADEPART.SPRING:
			return springStagesSprites;
		}
		
		Debug.Log("Couldn't determine right stage array");
		return null;
	}

	/// <summary>
	/// Returns the stage GameObjects whose scale is changed for highlighting. getStageArray returns
	/// their sprites at the same indices.
	/// </summary>
	private GameObject[] getGameObjectArray(UPGRADEPART p)
	{
		switch(p)
		{
		case UPGRADEPART.CHASSIS:
			return chassisStages;
			
		case UPGRADEPART.BRAKES:
			return brakesStages;
			
		case UPGRADEPART.ENGINE:
			return engineStages;
			
		case UPGRADEPART.GEARS:
			return gearStages;
			
		case UPGRADEPART.DAMPER:
			return damperStages;
			
		case UPGRADEPART.SPRING:
			return springStages;
		}
		
		Debug.Log("Couldn't determine right stage array");
		return null;
	}

	/// <summary>
	/// Restores the slot's scale but keeps the reference, so the next showStageIndicatorOn resets
	/// that same slot again without effect.
	/// </summary>
	public void hideStageIndicator()
	{
		if(lastIndicatedStage != null)
		{
			lastIndicatedStage.localScale = Vector3.one;
		}
	}

	public void showStageIndicatorOn(UPGRADEPART p, int stage)
	{
		// The bound comes from UpgradePartData.AMOUNTOFSTAGES rather than the array length, so
		// each part's stage array needs at least that many entries.
		if(stage >= 0 && stage < UpgradePartData.AMOUNTOFSTAGES)
		{
			Transform stageHighlightSlot = getGameObjectArray(p)[stage].transform;

			// Shrinks the previous slot before enlarging the new one, so at most one slot is
			// enlarged at a time; re-selecting the same slot ends enlarged.
			if(lastIndicatedStage != null)
			{
				lastIndicatedStage.localScale = Vector3.one;
			}

			stageHighlightSlot.localScale = indicatedStageSize;
			lastIndicatedStage = stageHighlightSlot;
		}
		else
		{
			Debug.Log("Stage index out of array bounds");
		}

	}
	
	public void showSelectedUpgradePartIndicatorOn(UPGRADEPART p)
	{
		selectedUpgradePartIndicator.gameObject.SetActive(true);
		// Keeps the indicator's x, takes y from stage 0 of the part's row, and sets z to 0, so the
		// indicator lines up beside that row.
		selectedUpgradePartIndicator.transform.position = new Vector3(selectedUpgradePartIndicator.transform.position.x, getStageArray(p)[0].transform.position.y, 0);
	}

	/// <summary>
	/// Turns the arrow buttons for switching vehicles on or off together.
	/// </summary>
	public void showChangeVehicleButtons(bool b)
	{
		foreach(GameObject go in vehicleChangeButtons)
		{
			go.SetActive(b);
		}
	}

	public void hideSelectedUpgradePartIndicator()
	{
		selectedUpgradePartIndicator.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Showing activates the object first so the tween can run. Hiding only reverses the tween and
	/// leaves deactivation to OnShowAnimationFinished.
	/// </summary>
	public void show(bool b)
	{
		if(b)
		{
			gameObject.SetActive(true);
			showAnimation.PlayForward();
		}
		else
		{
			showAnimation.PlayReverse();
		}
	}
	
	public void OnShowAnimationFinished()
	{
		// This also runs after a forward play, where value ends at the tween's end value, so the
		// comparison keeps an opening window from deactivating itself.
		if(showAnimation.value == showAnimation.from) //After showAnimation has been played reverse
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each part click handler forwards to its one inspector-assigned delegate, in the same way as
	/// the arrow handlers.
	/// </summary>
	public void OnEngineClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onEngineClicked });
	}

	public void OnBrakesClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onBrakesClicked });
	}

	public void OnGearsClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onGearsClicked });
	}

	public void OnChassisClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onChassisClicked });
	}

	public void OnSpringClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onSpringClicked });
	}

	public void OnDamperClicked()
	{
		EventDelegate.Execute(new List<EventDelegate>() { onDamperClicked });
	}
}
