/*
 * Drives the window that shows one stage of one upgrade part for a vehicle: the stage name tinted
 * by its stage color, a sprite, a description, the previous and next arrows, and whichever applies
 * of the fit button, the fitted label or the buy dialog. UpdateInfo reads the vehicle's min, max,
 * owned and fitted stages through GameStateManager and the stage data from UpgradePartData, then
 * toggles those widgets. Clicks do not act here; each one forwards to an EventDelegate assigned
 * from outside. The buy dialog belongs to upgradeUI and is switched on and off from here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;  // Needed to modify the OnClick EventDelegates's

public class UpgradePartWindow : MonoBehaviour 
{
		public ParticleSystem slamPoof;

		public GameObject previousStageButton;
		public GameObject nextStageButton;
		public GameObject buyButton;
		public GameObject fittedLabelRoot;
		public GameObject fitButton;

		public UILabel upgradePartNameLabel;
		public UILabel descriptionLabel;
		public UISprite upgradePartSprite;

		private string ENGINEDESCRIPTION = "Bigger engine improves torque and acceleration.";
		private string BRAKEDESCRIPTION = "Better brakes will make your moped stop faster.";
		private string GEARDESCRIPTION = "Better gears will increase your maximum velocity.";
		private string SPRINGDESCRIPTION = "Stiffer spring increases the spring force and improves the general driveability.";
		private string DAMPERDESCRIPTION = "Stiffer damper will smooth the suspension and decrease moped's bounciness";
		private string CHASSISDESCRIPTION = "Better chassis increases your body rotate torque so it's easier to balance";


		private string engineSpriteName = "engine";
		private string gearSpriteName = "gear";
		private string brakeSpriteName = "brake";
		private string agilitySpriteName = "agility";
		private string springSpriteName = "spring";
		private string damperSpriteName = "damper";

		public VehicleInfoWindow vehicleInfoWindow;

		public UpgradeUI upgradeUI;

		public UIPriceTag upgradePartPriceTag;

		public EventDelegate OnBuyStageButtonClickedDelegate;

		public EventDelegate OnFitStageClickedDelegate;
		
		public EventDelegate OnPreviousStageClickedDelegate;

		public EventDelegate OnNextStageClickedDelegate;

		public TweenPosition showAnimation;

		private void Start ()
		{
		}
		/// <summary>
		/// Refreshes the window for one stage. If currentVehicle is empty, upgradePart is NULL or
		/// currentStage is -1, only a log line is written. currentStage also indexes STAGECOLORS,
		/// so it has to lie in 0..AMOUNTOFSTAGES-1.
		/// </summary>
		public void UpdateInfo(string currentVehicle, UPGRADEPART upgradePart, int currentStage)
		{
				if( !(String.IsNullOrEmpty(currentVehicle)) &&
				    upgradePart != UPGRADEPART.NULL &&
				    currentStage != -1)
				{
						Vehicle vehicle = GameStateManager.Instance.GetVehicle(currentVehicle);
						int minStage = vehicle.GetMinStage(upgradePart);
						int maxStage = vehicle.GetMaxStage(upgradePart);
						int ownedStage = vehicle.GetOwnedStage(upgradePart);
						int fittedStage = vehicle.GetFitStage(upgradePart);
								upgradePartNameLabel.text = UpgradePartData.getName(upgradePart, currentStage);
								upgradePartNameLabel.color = UpgradePartData.STAGECOLORS[currentStage];
								if( currentStage == minStage)
								{
										showPreviousStageButton(false);
								}else
								{
										showPreviousStageButton(true);
								}
								// Next is hidden at the last stage, at the vehicle's max stage, or
								// one stage past the owned one, so browsing stops at the first
								// stage not yet bought. Example: with stage 3 owned, viewing 4
								// hides it and viewing 3 shows it.
								if( currentStage == UpgradePartData.AMOUNTOFSTAGES - 1 ||
										currentStage == maxStage ||
								    currentStage == ownedStage + 1 )
								{
										showNextStageButton(false);
								}else
								{
										showNextStageButton(true);
								}

								// Fitted is tested first because a fitted stage also counts as
								// owned. Stages at or below ownedStage get the fit button and
								// anything higher gets the buy dialog with prices. Example: with
								// engine stage 3 owned and 2 fitted, viewing stage 4 shows 32
								// apples and 1 golden apple.
								if( currentStage == fittedStage)
								{
										showFittedUpgradePartLabel();
								}else if(currentStage <= ownedStage )// == "FIT" 
								{
										showFitUpgradePartButton(true);
								}else // == "Buy"
								{
										showBuyUpgradePartButton(true);
								    upgradePartPriceTag.SetPrice(UpgradePartData.getApplePrice(upgradePart, currentStage),
                                   UpgradePartData.getGoldenApplePrice(upgradePart, currentStage));
								}
								setUpgradePartSprite(upgradePart);
								setDescription(upgradePart);

				}else
				{
						Debug.Log("UpgradePartWindow UpdateInfo() called with invalid arguments.");
				}
		}

		/// <summary>
		/// With b true the fit button shows while the fitted label and upgradeUI's buy dialog hide.
		/// With b false the dialog data is refreshed, and then the dialog and the fitted label are
		/// both shown.
		/// </summary>
		public void showFitUpgradePartButton(bool b)
		{
				fitButton.SetActive(b);
				fittedLabelRoot.SetActive(!b);
				if(!b)
				{
						upgradeUI.UpgradePartBuyConfirmationDialogInfoUpdate();
				}
				upgradeUI.buyPartDialog.SetActive(!b);
		}

		/// <summary>
		/// The confirmation dialog's data is refreshed before activation so it opens on the current
		/// stage. The fit button and fitted label are always set to the opposite of the dialog.
		/// </summary>
		public void showBuyUpgradePartButton(bool b)
		{
				if(b)
				{
						upgradeUI.UpgradePartBuyConfirmationDialogInfoUpdate();
				}
				upgradeUI.buyPartDialog.SetActive(b);
				fitButton.SetActive(!b);
				fittedLabelRoot.SetActive(!b);
		}
		public void showFittedUpgradePartLabel()
		{
				fittedLabelRoot.SetActive(true);
				upgradeUI.buyPartDialog.SetActive(false);
				fitButton.SetActive(false);
		}
		public void showNextStageButton(bool b)
		{
				nextStageButton.SetActive(b);
		}
		public void showPreviousStageButton(bool b)
		{
				previousStageButton.SetActive(b);
		}
		/// <summary>
		/// EventDelegate.Execute takes a list, so the single assigned delegate is wrapped in a new
		/// one; the effect of a click depends only on what was assigned. The three click handlers
		/// below work the same way.
		/// </summary>
		public void OnBuyUpgradePartClicked()
		{
				List<EventDelegate> delegates = new List<EventDelegate>();
				delegates.Add(OnBuyStageButtonClickedDelegate);
				EventDelegate.Execute(delegates);
		}



		public void OnNextStageClicked()
		{
				List<EventDelegate> delegates = new List<EventDelegate>();
				delegates.Add(OnNextStageClickedDelegate);
				EventDelegate.Execute(delegates);
		}

		public void OnPreviousStageClicked()
		{
				List<EventDelegate> delegates = new List<EventDelegate>();
				delegates.Add(OnPreviousStageClickedDelegate);
				EventDelegate.Execute(delegates);

		}

		public void OnFitUpgradePartClicked()
		{
				List<EventDelegate> delegates = new List<EventDelegate>();
				delegates.Add(OnFitStageClickedDelegate);
				EventDelegate.Execute(delegates);

		}


		/// <summary>
		/// A part with no case only logs, and the sprite keeps its previous name.
		/// </summary>
		public void setUpgradePartSprite(UPGRADEPART p)
		{
		switch(p)
		{
			case UPGRADEPART.CHASSIS:
				upgradePartSprite.spriteName = agilitySpriteName;
				break;
			case UPGRADEPART.BRAKES:
				upgradePartSprite.spriteName = brakeSpriteName;
				break;
			case UPGRADEPART.ENGINE:
				upgradePartSprite.spriteName = engineSpriteName;
				break;
			case UPGRADEPART.GEARS:
				upgradePartSprite.spriteName = gearSpriteName;
				break;
			case UPGRADEPART.DAMPER:
				upgradePartSprite.spriteName = damperSpriteName;
				break;
			case UPGRADEPART.SPRING:
				upgradePartSprite.spriteName = springSpriteName;
				break;
			default:
				Debug.Log("Couldn't determine right sprite name");
				return;
			}
		}
		/// <summary>
		/// A part with no case only logs, and the label keeps its previous text.
		/// </summary>
		public void setDescription(UPGRADEPART p)
		{
		switch(p)
		{
			case UPGRADEPART.CHASSIS:
				descriptionLabel.text = CHASSISDESCRIPTION;
				break;
			case UPGRADEPART.BRAKES:
				descriptionLabel.text = BRAKEDESCRIPTION;
				break;
			case UPGRADEPART.ENGINE:
				descriptionLabel.text = ENGINEDESCRIPTION;
				break;
			case UPGRADEPART.GEARS:
				descriptionLabel.text = GEARDESCRIPTION;
				break;
			case UPGRADEPART.DAMPER:
				descriptionLabel.text = DAMPERDESCRIPTION;
			break;
			case UPGRADEPART.SPRING:
				descriptionLabel.text = SPRINGDESCRIPTION;
				break;
			default:
				Debug.Log("Couldn't determine right description");
				return;
		}
	}

	/// <summary>
	/// Showing activates the object before playing the tween, since components on an inactive
	/// GameObject do not update. Hiding only plays the tween backwards, and the object stays active
	/// until OnShowAnimationFinished finds the tween back at its start value.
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

	/// <summary>
	/// When called after either direction, it deactivates the object only if the tween value is
	/// back at from, which is where the reverse play ends.
	/// </summary>
	public void OnShowAnimationFinished()
	{
		if(showAnimation.value == showAnimation.from)
		{
			gameObject.SetActive(false);
		}
	}
}
