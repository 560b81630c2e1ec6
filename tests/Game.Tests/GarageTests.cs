/*
 * Runs the splash and the garage through session commands: buying bikes and parts, moving between
 * part stages, painting, the apple shop, and riding from the map. It then checks the PlayerPrefs
 * lines saved at quit. Most tests start with Garage, which waits out the splash and opens the
 * upgrade view before their own commands. The buy dialog, the upgrade UI and save updating are
 * also called directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
	// The splash and garage jobs, run with the start's commands (README, "Jobs: splash and garage").
	public class GarageTests
	{
		/// <summary>
		/// A purchase takes two clicks: BuyButton opens the dialog and NormalBuy confirms it.
		/// </summary>
		const string Buy = "click BuyButton", Confirm = "click BuyVehicleDialog/NormalBuy";

		/// <summary>
		/// 101 frames carry the splash through to the garage, which the splash test shows by frame
		/// 100.
		/// </summary>
		static Session Garage(params string[] lines)
		{
			Session s = new Session();
			s.Run("frames 101", "click UpgradeButton");
			s.Run(lines);
			return s;
		}

		/// <summary>
		/// The bike that the tests buy first, shown as Runturi Grandpa.
		/// </summary>
		static Vehicle Grandpa { get { return Session.State.GetVehicle("vehicle0003"); } }

		[Fact]
		public void SplashPlaysItsIntroThenOpensTheGarage()
		{
			Session s = new Session();
			// At 50 frames the splash is still connecting. By 100 the garage shows the starting
			// 600 apples.
			Assert.Contains("SplashScreen/Status: Connecting.", s.Run("frames 50", "show"));
			Assert.Contains("GarageUI/Apples: 600", s.Run("frames 50", "show"));
			Assert.Equal("garage", Application.loadedLevelName);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void FirstVisitTutorialThenBuyingTheFirstBike()
		{
			Session s = Garage();
			// Level select stays disabled until a bike is owned.
			Assert.False(Find<UIButton>("LevelSelectButton").isEnabled);
			Assert.NotNull(Find<TweenScale>("BuyButton"));
			// The bike to the right can't be bought with 600 apples, and the apples stay as they
			// were.
			Assert.Contains("Not enough apples!", s.Run("click RightArrow", Buy, Confirm, "show"));
			Assert.Equal(600, Session.State.apples);
			// Grandpa is affordable. The save below keeps 100 of the 600, so it costs 500.
			Assert.Contains("Runturi Grandpa[-] [00FF00]bought!", s.Run("click LeftArrow", Buy, Confirm, "show"));
			Assert.True(Find<UIButton>("LevelSelectButton").isEnabled);
			s.Run("quit");
			Assert.Contains("i\tapples\t100\n", s.Save);
			Assert.Contains("i\tvehiclevehicle0003owned\t1\n", s.Save);
			// The other bike is saved as not owned.
			Assert.Contains("i\tvehiclevehicle0004owned\t0\n", s.Save);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void BrowseBikesAndBuyAndFitPartStages()
		{
			Session s = Garage(Buy, Confirm);
			// After three steps right the stand is at index 1, showing a price of 900.
			Assert.Contains("BuyVehicleWindow/PriceTag/Apples: 900", s.Run("click RightArrow", "click RightArrow", "click RightArrow", "show"));
			Assert.Equal(1, Find<GarageStand>("GarageStand").standVehicleIndex);
			// The part window needs frames to open before its name is shown.
			Assert.Contains("UpgradePartWindow/Name: Training brakes", s.Run("click RightArrow", "click SelectBrakes", "frames 30", "show"));
			Assert.Contains("Training brakes[-] [00FF00]bought & fit!", s.Run("click BuyPartDialog/NormalBuy", "show"));
			// One stage back is an owned stage, so it shows no price tag. Two back, Fit picks
			// Cheap brakes.
			Assert.DoesNotContain("PriceTag", s.Run("click PreviousStage", "show"));
			Assert.Contains("UpgradePartWindow/Name: Cheap brakes", s.Run("click PreviousStage", "click FitButton", "show"));
			Color[] stages = Find<VehicleInfoWindow>("VehicleInfoWindow").brakesStages.Select(x => x.GetComponent<UISprite>().color).ToArray();
			// The first eight brake stage markers use four distinct colours.
			Assert.Equal(4, stages.Take(8).Distinct().Count());
			s.Run("quit");
			// 100 apples less the training brakes leaves 59, so the brakes cost 41.
			Assert.Contains("i\tapples\t59\n", s.Save);
			Assert.Contains("i\tvehiclevehicle0003ownedbrake\t6\n", s.Save);
			// Fitting an earlier stage keeps the owned stage at 6 while the fit stage is 5.
			Assert.Contains("i\tvehiclevehicle0003fitbrake\t5\n", s.Save);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TheOwnedBikeOnTheStandIsRiddenFromTheMap()
		{
			Session s = Garage(Buy, Confirm);
			// Apples are set directly on the state so the second bike is affordable.
			Session.State.apples = 3000;
			s.Run("click RightArrow", Buy, Confirm, "click \"ExitButton (X)\"", "click LevelSelectButton", "click mp00lvl01", "frames 1");
			// Riding from the map makes the bike on the stand the current vehicle.
			Assert.Equal("vehicle0004", Session.State.currentVehicleId);
			Assert.Equal("bikebodypaint_Pink", Host.Find("Bike root/BodyRoot/Body").GetComponent<MeshRenderer>().sharedMaterials[0].name);
			s.Run("quit");
			Assert.Contains("s\tcurrentVehicleId\tvehicle0004\n", s.Save);
		}

		[Fact]
		public void PaintAnOwnedBikeAndPickTheTreeApple()
		{
			// Grandpa is painted red. After RightArrow the stand holds the unowned bike, so the
			// blue tap meets a disabled button.
			Session s = Garage(Buy, Confirm, "tap Paint/Red", "click RightArrow", "tap Paint/Blue", "tap TreeApple");
			// The fourth AudioSource is the one that records the UI click clips.
			AudioSource ui = Singleton<AudioManager>.Instance.GetComponents<AudioSource>()[3];
			Assert.Equal("buttonClickDisabledClip", ui.playedClips.Last().name);
			// Picking the tree apple adds one: 100 becomes 101.
			Assert.Contains("GarageUI/Apples: 101", s.Run("show"));
			s.Run("quit");
			Assert.Contains("i\tvehiclevehicle0003color\t5\n", s.Save);
			Assert.Contains("i\tvehiclevehicle0004color\t8\n", s.Save);
			Assert.Contains("i\tapples\t101\n", s.Save);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void AppleShopAnswersUnpaidInAPooledWindow()
		{
			Session s = Garage("click SelectGoldenApples", "frames 30");
			Assert.Contains("BuyApplesWindow/Tiny/Quantity: 8", s.Run("show"));
			// The tiny pack's price label is empty.
			Assert.Equal("", Find<UILabel>("Tiny/Price").text);
			Assert.Contains("NotificationWindow(Clone)/Title: Purchase failed!", s.Run("click Tiny", "show"));
			GameObject window = Host.Find("NotificationWindow(Clone)");
			s.Run("click OkButton");
			// OK deactivates the window and leaves it in its pool, not destroyed, and the golden
			// apples stay at 5.
			Assert.False(window.activeSelf);
			Assert.Contains(window, PoolManager.Instance.GetPool("notification_window_pool").pooledObjects);
			Assert.Equal(5, Session.State.goldenApples);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void BuyConfirmationDialogOffersWhatTheApplesPayForAndChargesOnce()
		{
			// Called only to set up the garage; the dialog is driven directly from here on.
			Garage();
			BuyConfirmationDialog d = Find<BuyConfirmationDialog>("BuyVehicleDialog");
			BuyConfirmationDialog.BuyAction got = BuyConfirmationDialog.BuyAction.None;
			Session.State.apples = 500;
			// A price equal to the apples held is affordable: 500 against 500 enables normal buy.
			// With a second argument of 13 the premium button stays disabled.
			Assert.True(d.ConfirmBuy(500, 13, a => got = a));
			Assert.True(d.normalBuyButton.isEnabled);
			Assert.False(d.premiumBuyButton.isEnabled);
			// 501 is more than 500, so ConfirmBuy returns false and disables normal buy. -1 as the
			// second argument hides the premium root.
			Assert.False(d.ConfirmBuy(501, -1, a => got = a));
			Assert.False(d.normalBuyButton.isEnabled);
			Assert.False(d.premiumBuyButtonRootGo.activeSelf);
			d.ConfirmBuy(200, -1, a => got = a);
			d.OnNormalBuyClicked();
			Assert.Equal(BuyConfirmationDialog.BuyAction.Normal, got);
			got = BuyConfirmationDialog.BuyAction.None;
			// A second click after the purchase reports nothing and charges nothing, so 500 - 200
			// = 300 remains.
			d.OnNormalBuyClicked();
			Assert.Equal(300, Session.State.apples);
			Assert.Equal(BuyConfirmationDialog.BuyAction.None, got);
			d.useAsPartOfGUI = false;
			// With useAsPartOfGUI false, ConfirmBuy returns false even for a price of 1 and a null
			// callback.
			Assert.False(d.ConfirmBuy(1, 1, null));
		}

		[Fact]
		public void UpgradeUIOffersTheNextStageUpToTheVehiclesMax()
		{
			Session s = Garage(Buy, Confirm);
			UpgradeUI up = Find<UpgradeUI>("UpgradeUI");
			// With engine stage 5 owned, the window offers 6 and shows only the previous-stage
			// arrow.
			Assert.Equal(6, up.currentStage);
			Assert.False(Host.Find("NextStage").activeSelf);
			Assert.True(Host.Find("PreviousStage").activeSelf);
			// Cancel buys nothing.
			up.OnBuyUpgradePartClicked(BuyConfirmationDialog.BuyAction.Cancel);
			Assert.Equal(5, Grandpa.ownedEngine);
			Grandpa.ownedEngine = 10;
			s.Run("click SelectEngine", "frames 2");
			// After the owned stage is raised to 10 and the engine reselected, stage 11 is
			// offered.
			Assert.Equal(11, up.currentStage);
			up.OnBuyUpgradePartClicked(BuyConfirmationDialog.BuyAction.Normal);
			Assert.Equal(11, Grandpa.fitEngine);
			// Buying 11 fits it, and the window stays on 11.
			Assert.Equal(11, up.currentStage);
			Grandpa.fitEngine = 9;
			s.Run("click SelectEngine", "frames 2");
			// A fitted stage below the owned one, 9, is the one shown.
			Assert.Equal(9, up.currentStage);
		}

		[Fact]
		public void UpdateSaveGameClampsStagesToTheModelAndAddsMissingVehicles()
		{
			new Session();
			// A freshly built default state.
			GameState g = Session.State.saveService.GetNew();
			g.vehicles.RemoveAt(0);
			// After the first vehicle is removed the rest shift down one.
			g.vehicles[1].fitEngine = 99;
			g.vehicles[1].ownedBrake = -3;
			Session.State.UpdateSaveGame(g);
			// UpdateSaveGame appends the missing vehicle0001 at index 3. It clamps fitEngine 99 to
			// 11 and raises ownedBrake -3 to 5.
			Assert.Equal("vehicle0001", g.vehicles[3].id);
			Assert.Equal(11, g.vehicles[1].fitEngine);
			Assert.Equal(5, g.vehicles[1].ownedBrake);
		}
	}
}
