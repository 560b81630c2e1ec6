// The "garage" scene: the stand with the bikes, the paint buckets, the tree apple, the mascot, the
// garage's screen and the upgrade screen (hidden until its button opens it) with its windows,
// dialogs and shops.
using System.Collections.Generic;
using UnityEngine;
using static Play.Build;
using static Play.UIPrefabs;

namespace Play
{
	public static class GarageScene
	{
		public static void Register()
		{
			Host.RegisterScene("garage", Make);
		}

		/// <summary>
		/// Builds the scene in dependency order. The camera comes first, so that Camera.main and
		/// GameObject.Find("Garage Camera") can find it later. The stand comes before the buckets
		/// and GUI that take it, and the upgrade screen comes before the buttons and GarageInit
		/// that point into it.
		/// </summary>
		static void Make()
		{
			// The MainCamera tag is what lets Camera.main return this camera further down.
			Add<Camera>(Obj("Garage Camera")).tag = "MainCamera";
			// Child with a null parent makes a root object. vehiclePositions gets one entry per
			// vehicle, every entry Vector3.zero.
			GarageStand stand = Child<GarageStand>(null, "GarageStand", s =>
			{
				s.standTransform = s.transform;
				s.vehiclePositions = new Vector3[VehicleData.amountOfVehicles];
				s.vehicleChangeSmoke = Child<ParticleSystem>(s.gameObject, "Smoke");
			});
			GameObject paint = Obj("Paint");
			// One bucket per PaintColor value, named after it. Each lambda captures the color of
			// its own iteration.
			foreach (PaintColor color in System.Enum.GetValues(typeof(PaintColor)))
			{
				GameObject bucket = Obj(color.ToString(), paint);
				Add<BoxCollider>(bucket);
				Add<GaragePaint>(bucket, p => { p.stand = stand; p.color = color; });
			}
			GameObject apple = Obj("TreeApple");
			Add<SphereCollider>(apple);
			Add<ParticleSystem>(apple);
			Add<GarageAppleBehavior>(apple);
			GameObject mascot = Obj("Newton");
			Add<Animator>(mascot);
			NewtonGarageBehavior newton = Add<NewtonGarageBehavior>(mascot);
			Child<GarageAudioManager>(null, "GarageAudioManager");

			GameObject ui = Obj("GarageUI");
			GarageGUI gui = Add<GarageGUI>(ui, g => g.garageStand = stand);
			// The map button; UpgradeUI finds it by this name to make it blink after the first bike.
			gui.mapPackButton = Button(ui, "LevelSelectButton", gui, "OnLevelSelectButtonClicked");
			// At this point the garage camera is the only camera tagged MainCamera. The island
			// camera comes later, disabled and untagged.
			gui.garageCameras = new List<Camera> { Camera.main };
			AppleLabel(ui, "Apples", AppleType.Normal);
			AppleLabel(ui, "GoldenApples", AppleType.GoldenApple);
			// Built here, before the UpgradeButton that targets it and before GarageInit looks
			// inside it.
			UpgradeUI upgrade = UpgradeScreen(gui, stand);
			Button(ui, "UpgradeButton", upgrade, "Show");
			Button(ui, "OptionsButton", Singleton<OptionsMenu>.Instance, "show");
			IslandPaperAndApple(gui);

			// With no bike owned, the map and exit buttons wait for the blinking buy button.
			Child<GarageInit>(null, "Init", g =>
			{
				g.upgradeUI = upgrade;
				// Transform.Find looks up the name among the transform's children and also finds
				// inactive ones. "BuyButton" is a child of the BuyVehicleWindow object and
				// "ExitButton (X)" a child of UpgradeUI. If either is renamed, Find returns null
				// and GetComponent throws.
				g.buyButton = upgrade.buyVehicleWindow.transform.Find("BuyButton").GetComponent<UIButton>();
				g.buyTutorialDiabledButtons = new List<UIButton> { gui.mapPackButton, upgrade.transform.Find("ExitButton (X)").GetComponent<UIButton>() };
				// Starts empty: no colliders are switched off for the tutorial.
				g.disableCollidersForTutorial = new List<Collider>();
				g.newton = newton;
			});
		}

		static void AppleLabel(GameObject parent, string name, AppleType type)
		{
			GameObject go = Obj(name, parent);
			UILabel label = Add<UILabel>(go);
			TweenScale bump = Add<TweenScale>(go, t => t.from = new Vector3(1.2f, 1.2f, 1f));
			Add<UpdateAppleLabel>(go, u => { u.valueLabel = label; u.type = type; u.updateAnimationTweener = bump; });
		}

		static UpgradeUI UpgradeScreen(GarageGUI gui, GarageStand stand)
		{
			GameObject go = Obj("UpgradeUI");
			// The screen's root is its own object, the same one hidden at the end.
			UpgradeUI up = Add<UpgradeUI>(go, u => { u.uiRootGo = go; u.garageUI = gui; u.garageStand = stand; });
			Selectors(up);
			up.vehicleInfoWindow = VehicleInfo(go);
			up.upgradePartWindow = PartWindow(up);

			GameObject vehicle = Obj("BuyVehicleWindow", go);
			up.buyVehicleWindow = Add<BuyVehicleWindow>(vehicle, w =>
			{
				w.priceTag = PriceTag(vehicle);
				w.descriptionScrollView = Child<UIScrollView>(vehicle, "Description");
				w.vehicleDescriptionLabel = Add<UILabel>(w.descriptionScrollView.gameObject);
				UIButton buy = Button(vehicle, "BuyButton", w, "OnBuyVehicleButtonClicked");
				buy.tweenTarget = buy.gameObject;
			});
			up.buyVehicleDialog = BuyDialog(vehicle, "BuyVehicleDialog");

			GameObject apples = Obj("BuyApplesWindow", go);
			up.buyApplesWindow = Add<BuyApplesWindow>(apples, w =>
			{
				w.waitingForProductDataGo = Obj("Waiting", apples);
				// One button per ConsumableItemQuantity name. Enum.GetNames returns names in value
				// order, so casting the index i back to the enum matches each name only when the
				// values run 0, 1, 2… with no gaps.
				string[] sizes = System.Enum.GetNames(typeof(ConsumableItemQuantity));
				w.buyIAPButtons = new BuyIAPButton[sizes.Length];
				for (int i = 0; i < sizes.Length; i++)
				{
					GameObject b = Button(apples, sizes[i], w, "OnBuyIAPButtonClicked").gameObject;
					// Add runs the setup at once, so the captured i still holds this iteration's
					// value.
					w.buyIAPButtons[i] = Add<BuyIAPButton>(b, x =>
					{
						x.quantity = (ConsumableItemQuantity)i;
						x.quantityLabel = Child<UILabel>(b, "Quantity");
						x.productNameLabel = Child<UILabel>(b, "Name");
						x.priceLabel = Child<UILabel>(b, "Price");
					});
				}
			});
			up.boosters = Child<BoostersWindow>(go, "BoostersWindow");

			// The notification template fades out and goes back to the pool inactive.
			up.notification = Obj("Notification", go);
			Add<UILabel>(up.notification);
			DisableGameObject off = Add<DisableGameObject>(up.notification);
			Add<TweenAlpha>(up.notification, t => { t.to = 0f; t.onFinished.Add(new EventDelegate(off, "disable")); });
			Button(go, "ExitButton (X)", up, "OnExitButtonClicked");

			// Hidden after everything is built, the screen root last. The vehicle info window is
			// not listed, so it shows again whenever the root is shown.
			foreach (GameObject hidden in new[] { up.upgradePartWindow.gameObject, vehicle, apples, up.boosters.gameObject, up.notification, go })
				hidden.SetActive(false);
			return up;
		}

		// The part and shop selectors in a looping row, in name order, Engine in the middle of the
		// clipped panel; a click springs the panel to centre one.
		static void Selectors(UpgradeUI up)
		{
			GameObject panel = Obj("Selector", up.gameObject);
			Add<UIPanel>(panel, p => p.clipping = UIDrawCall.Clipping.SoftClip);
			up.selectUpgradePartPanel = Add<UIScrollView>(panel);
			GameObject grid = Obj("Grid", panel);
			// With eight selectors 200 apart at x 0 to 1400, the grid's -800 offset puts Engine
			// (index 4, x 800) at the panel's centre.
			grid.transform.localPosition = new Vector3(-800f, 0f, 0f);
			Add<UIGrid>(grid);
			up.upgradeCentering = Add<UICenterOnChild>(grid);
			string[] names = { "Boosters", "Brakes", "Chassis", "Damper", "Engine", "Gears", "GoldenApples", "Spring" };
			Transform[] t = new Transform[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// Index 0, "Boosters", sends "OnApplesClicked". Every other selector sends "On" +
				// its name + "Clicked", for example "OnBrakesClicked".
				t[i] = Button(grid, "Select" + names[i], up, i == 0 ? "OnApplesClicked" : "On" + names[i] + "Clicked").transform;
				t[i].localPosition = new Vector3(200f * i, 0f, 0f);
				// Each collider is 200 by 200, the same as the spacing, so neighbouring selectors
				// touch without overlapping.
				Add<BoxCollider>(t[i].gameObject, c => c.size = new Vector3(200f, 200f, 1f));
			}
			up.selectBoostersTransform = t[0];
			up.selectBrakesTransform = t[1];
			up.selectChassisTransform = t[2];
			up.selectDamperTransform = t[3];
			up.selectEngineTransform = t[4];
			up.selectGearsTransform = t[5];
			up.selectGoldenApplesTransform = t[6];
			up.selectSpringTransform = t[7];
			// Added last, after all eight selectors are children of the grid.
			up.loopingGrid = Add<UILoopingGrid>(grid);
		}

		static VehicleInfoWindow VehicleInfo(GameObject parent)
		{
			GameObject go = Obj("VehicleInfoWindow", parent);
			VehicleInfoWindow w = Add<VehicleInfoWindow>(go, x =>
			{
				// The four colours for a part's stage slots: initial white, owned yellow, fitted
				// green, unowned gray.
				x.initialStageColor = Color.white;
				x.ownedStageColor = Color.yellow;
				x.fitStageColor = Color.green;
				x.unownedStageColor = Color.gray;
			});
			w.vehicleNameLabel = Child<UILabel>(go, "VehicleName");
			w.engineStages = Stages(go, "Engine");
			w.brakesStages = Stages(go, "Brakes");
			w.gearStages = Stages(go, "Gears");
			w.chassisStages = Stages(go, "Chassis");
			w.springStages = Stages(go, "Spring");
			w.damperStages = Stages(go, "Damper");
			w.fitEngineIndicator = Obj("FitEngine", go);
			w.fitBrakeIndicator = Obj("FitBrakes", go);
			w.fitGearIndicator = Obj("FitGears", go);
			w.fitChassisIndicator = Obj("FitChassis", go);
			w.fitSpringIndicator = Obj("FitSpring", go);
			w.fitDamperIndicator = Obj("FitDamper", go);
			w.selectedUpgradePartIndicator = Obj("SelectedPart", go);
			// The left arrow goes first and the right arrow second in vehicleChangeButtons.
			w.vehicleChangeButtons = new[] { Button(go, "LeftArrow", w, "OnLeftArrowClicked").gameObject, Button(go, "RightArrow", w, "OnRightArrowClicked").gameObject };
			w.showAnimation = SlideIn(go, w);
			return w;
		}

		// One stage slot a stage, named so that name order is stage order.
		static GameObject[] Stages(GameObject window, string part)
		{
			GameObject row = Obj(part, window);
			GameObject[] stages = new GameObject[UpgradePartData.AMOUNTOFSTAGES];
			for (int i = 0; i < stages.Length; i++)
				stages[i] = Child<UISprite>(row, "Stage" + i.ToString("00")).gameObject;
			return stages;
		}

		static UpgradePartWindow PartWindow(UpgradeUI up)
		{
			GameObject go = Obj("UpgradePartWindow", up.gameObject);
			UpgradePartWindow w = Add<UpgradePartWindow>(go, x => x.upgradeUI = up);
			w.previousStageButton = Button(go, "PreviousStage", w, "OnPreviousStageClicked").gameObject;
			w.nextStageButton = Button(go, "NextStage", w, "OnNextStageClicked").gameObject;
			w.fitButton = Button(go, "FitButton", w, "OnFitUpgradePartClicked").gameObject;
			w.fittedLabelRoot = Obj("Fitted", go);
			w.upgradePartNameLabel = Child<UILabel>(go, "Name");
			w.descriptionLabel = Child<UILabel>(go, "Description");
			w.upgradePartSprite = Child<UISprite>(go, "Icon");
			// The part dialog is a child of the part window, and the part's price tag sits on the
			// dialog rather than on the window.
			up.buyPartDialog = BuyDialog(go, "BuyPartDialog");
			w.upgradePartPriceTag = PriceTag(up.buyPartDialog.gameObject);
			w.showAnimation = SlideIn(go, w);
			return w;
		}

		// A window's show animation; played back it ends with the window hidden.
		static TweenPosition SlideIn(GameObject window, MonoBehaviour target)
		{
			return Add<TweenPosition>(window, t =>
			{
				// Starts 100 units below and ends at the tween's default target. The finish is
				// reported back to the window that owns the tween.
				t.from = new Vector3(0f, -100f, 0f);
				t.onFinished.Add(new EventDelegate(target, "OnShowAnimationFinished"));
			});
		}

		// The floating island apart at x 100 with its own camera (off until a tap on the island) and
		// ten hidden apples; the number paper in front of the garage camera with its numpad; and a
		// background apple that whatever enters its trigger removes.
		static void IslandPaperAndApple(GarageGUI gui)
		{
			GameObject island = Obj("FloatingIsland");
			// The island sits at x 100, z 10, and its camera at x 100, z 0, ten units in front of
			// it along +z.
			island.transform.position = new Vector3(100f, 0f, 10f);
			Add<BoxCollider>(island);
			GameObject islandCam = Obj("FloatingIslandCamera");
			islandCam.transform.position = new Vector3(100f, 0f, 0f);
			Add<Camera>(islandCam).enabled = false;
			// GameObject.Find only returns active objects. The garage camera made at the start of
			// Make is still active here.
			Add<FloatingIslandPainting>(island, p => { p.garageCamGO = GameObject.Find("Garage Camera"); p.fICamGO = islandCam; p.garageGUI = gui; });
			GameObject apples = Obj("Apples", island);
			for (int i = 0; i < 10; i++)
			{
				GameObject apple = Obj("FloatingIslandApple", apples);
				// The ten apples run from x -4.5 to 4.5, one unit apart and one unit above the
				// island's origin.
				apple.transform.localPosition = new Vector3(i - 4.5f, 1f, 0f);
				Add<SphereCollider>(apple);
				apple.SetActive(false);
			}
			Add<FloatingIslandApples>(island, a => a.applesGO = apples);

			GameObject paper = Obj("numpaper");
			paper.transform.position = new Vector3(3f, 2f, 10f);
			Add<BoxCollider>(paper);
			Add<MeshRenderer>(paper).sharedMaterial = new Material((Shader)null) { name = "paper" };
			Add<GarageNumber>(paper);
			GameObject pad = Obj("Numpad");
			pad.transform.position = new Vector3(0f, 0f, 10f);
			Add<BoxCollider>(pad);
			Add<GarageNumGUI>(pad, g =>
			{
				// A blank placeholder for every texture (numpaper1 … numpaper9, buttonBackground),
				// named after its field.
				foreach (System.Reflection.FieldInfo f in typeof(GarageNumGUI).GetFields())
					if (f.FieldType == typeof(Texture)) f.SetValue(g, new Texture { name = f.Name });
				g.style = new GUIStyle();
				g.horizontalOffset = 510f;
				g.verticalOffset = 150f;
				g.buttonHorizontalSize = 300f;
				g.buttonVerticalSize = 300f;
				g.horizontalSpacing = 1f;
				g.verticalSpacing = 1f;
			});
			Add<GarageNumpad>(pad);

			GameObject backgroundApple = Obj("BackgroundApple");
			backgroundApple.transform.position = new Vector3(-6f, 3f, 20f);
			// As a trigger, the collider reports what enters it instead of blocking it.
			Add<SphereCollider>(backgroundApple, c => c.isTrigger = true);
			Add<GarageBackgroundAppleBehavior>(backgroundApple);
		}
	}
}
