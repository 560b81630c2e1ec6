/*
 * Drives the game through the shared Session, which replays scripted input commands and shows the
 * UI as text, and checks the world map, level play, completion, skipping and timer rules that rest
 * on the shared GameStateManager. Most facts build a fresh Session and then alternate Run calls
 * with asserts on scene objects found by name, on Session.State or on the text save. Some set
 * state directly on Session.State before a scene loads, so the scene reads it on Start. Most
 * scripted facts end by checking that Host counted no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
	// The world map and level jobs, run with the start's commands (README, "Jobs: world map and
	// level"), and the rules they rest on.
	public class LevelTests
	{
		/// <summary>
		/// The garage route to the map buys a vehicle, leaves the upgrade screen and opens level
		/// select; callers can take the first five steps to stop short of the map.
		/// </summary>
		static readonly string[] ToTheMap = { "frames 101", "click UpgradeButton", "click BuyButton", "click BuyVehicleDialog/NormalBuy", "click \"ExitButton (X)\"", "click LevelSelectButton" };
		/// <summary>
		/// Four quarter turns of the bike, each given a frame, make one full rotation about z;
		/// running it twice adds a second turn.
		/// </summary>
		static readonly string[] Flip = { "move \"Bike root\" 0 0 0 90", "frames 1", "move \"Bike root\" 0 0 0 180", "frames 1", "move \"Bike root\" 0 0 0 270", "frames 1", "move \"Bike root\" 0 0 0 0", "frames 1" };

		/// <summary>
		/// Every level lookup here goes to the first map pack.
		/// </summary>
		static Level Lvl(string id) { return Session.State.GetLevel("mappack0000", id); }
		static LevelManager Manager { get { return Find<LevelManager>("Level Over Manager"); } }
		static BikeControl Bike { get { return Find<BikeControl>("Bike root"); } }
		/// <summary>
		/// Reads the name of the last clip played by the AudioManager's fourth AudioSource, so it
		/// depends on the order of the AudioSource components.
		/// </summary>
		static string LastUiClip { get { return Singleton<AudioManager>.Instance.GetComponents<AudioSource>()[3].playedClips.Last().name; } }

		[Fact]
		public void TheMapShowsEachLevelAndLoadsAnUnlockedOne()
		{
			Session s = new Session();
			// The completion below must be recorded before the map exists, so the
			// LevelSelectButton click is held back until afterwards.
			s.Run(ToTheMap.Take(5).ToArray());
			// Gives level 1 a 7.5 s time, two of three goals and the golden apple, which the
			// asserts below read back from its map button.
			Session.State.OnLevelWasCompleted("mp00lvl01", 7.5f, new[] { true, true, false }, true);
			string shown = s.Run("click LevelSelectButton", "show");
			// The label reads minutes:seconds:hundredths, so 7.5 s shows as 00:07:50.
			Assert.Contains("mp00lvl01/LevelButton(Clone)/bestTimeLabel: 00:07:50", shown);
			Assert.Contains("mp00lvl03/LevelButton(Clone)/levelNameLabel: Stairway To...", shown);
			// The star colours follow the goals passed in: true, true, false gives white, white,
			// black.
			Assert.Equal(new[] { Color.white, Color.white, Color.black }, Find<SelectLevelButton>("mp00lvl01").starSprites.Select(x => x.color));
			Assert.True(Find<UISprite>("mp00lvl01/LevelButton(Clone)/goldenApple").enabled);
			// Button colours track level state: passed level 1 green, newly unlocked level 2
			// yellow, locked level 3 gray.
			Assert.Equal(Color.green, Find<UIButton>("mp00lvl01").defaultColor);
			Assert.Equal(Color.yellow, Find<UIButton>("mp00lvl02").defaultColor);
			Assert.Equal(Color.gray, Find<UIButton>("mp00lvl03").defaultColor);
			Assert.False(Find<Camera>("Garage Camera").enabled);
			s.Run("pinch WorldMap(Clone) 1.2");
			Assert.Equal(1.8f, Find<Camera>("MapCamera").orthographicSize, 4);
			// A locked level plays the disabled click and keeps the garage loaded rather than
			// loading the level.
			s.Run("click mp00lvl03", "frames 1");
			Assert.Equal("buttonClickDisabledClip", LastUiClip);
			Assert.Equal("garage", Application.loadedLevelName);
			s.Run("click GarageButton");
			Assert.False(Host.Find("WorldMap(Clone)").activeSelf);
			Assert.True(Find<Camera>("Garage Camera").enabled);
			// Reopens the map and picks the unlocked level 2; its title label shows once the scene
			// has run a frame.
			Assert.Contains("GameplayUI/LevelTitle: Up the Wall", s.Run("click LevelSelectButton", "click mp00lvl02", "frames 1", "show"));
			Assert.Equal("mp00lvl02", Application.loadedLevelName);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void ATapStartsTheClockAndTheControlsReachTheBike()
		{
			Session s = new Session();
			// Set before the scene loads, so the bike reads this brake fit when it starts; the
			// next assert checks the torque that results.
			Session.State.currentVehicle.fitBrake = 19;
			s.Run("scene mp00lvl01", "frames 1");
			Assert.Equal(4f, Bike.brakingTorque);
			Assert.Contains("GameplayUI/TapToStart: Tap to start", s.Run("show"));
			// Time is frozen until the first tap, so nothing moves or counts before it.
			Assert.Equal(0f, Time.timeScale);
			// Holding accelerate both starts the level and runs the clock; the range allows for
			// frame timing around one second.
			s.Run("press FiveButtonsAccelerate 50");
			Timer timer = Find<Timer>("Timer");
			Assert.InRange(timer.timePassed, 0.97f, 1.01f);
			Assert.Contains("GameplayUI/TimeLabel: " + timer.timeString, s.Run("show"));
			Assert.False(Manager.waitingForTapToStart);
			Assert.Equal(-7f, Bike.leftWheel.rigidbody.angularVelocity.z);
			// The arrow keys reach the bike as well as the on-screen buttons.
			s.Run("key DownArrow 2");
			Assert.True(Bike.IsBraking());
			s.Run("press FiveButtonsLeft");
			Assert.True(Bike.rigidbody.angularVelocity.z > 0f);
			s.Run("press FiveButtonsTurn", "key UpArrow 2");
			Assert.True(Bike.turned);
			// After a turn the drive moves to the right wheel and its sign flips, +7 against the
			// -7 the left wheel gets in the unturned case.
			Assert.Equal(7f, Bike.rightWheel.rigidbody.angularVelocity.z);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void BigButtonsSwitchedInALevelDriveTheBike()
		{
			// The control scheme is switched from the pause panel while the level runs, and the
			// small accelerate button then drives the bike at once.
			Level("tap TapToStart", "click PauseButton", "click Pause/Options", "click ControlsTab", "click BigButtons", "click CloseButton", "click Pause/Continue", "press FiveButtonsAccelerateSmall 5");
			Assert.Equal(-7f, Bike.leftWheel.rigidbody.angularVelocity.z);
		}

		[Fact]
		public void FourButtonsSwapAccelerateAndBrakeForATurnedBike()
		{
			Session s = new Session();
			// Set before the scene loads so the level builds the four-button layout.
			Session.State.controlScheme = ControlScheme.FourButtons;
			s.Run("scene mp00lvl01", "frames 1", "tap TapToStart", "key Space");
			Assert.True(Bike.turned);
			// On a turned bike the left accelerate button drives the right wheel and must not
			// brake.
			s.Run("press FourButtonsAccelerateLeft 3");
			Assert.Equal(7f, Bike.rightWheel.rigidbody.angularVelocity.z);
			Assert.False(Bike.IsBraking());
		}

		[Fact]
		public void TheExitSavesTheLevelThenARecordAndTheNextLevelLoads()
		{
			// Collects both apples and the golden apple, then reaches the exit after 100 frames of
			// play.
			Session s = Level("tap TapToStart", "frames 100", "trigger RightWheel Apple1", "trigger Head Apple2", "trigger RightWheel GoldenApple", "trigger RightWheel ExitPoint");
			string shown = s.Run("frames 140", "show");
			// Only the prefix up to the first hundredths digit is checked, so small frame-timing
			// drift still passes.
			Assert.Contains("GameplayUI/Times/Time: 00:02:0", shown);
			// The first completion does not count as a new record.
			Assert.DoesNotContain("New record!", shown);
			Assert.All(Find<GameplayUI>("GameplayUI").filledStarSprites, x => Assert.Equal(1f, x.alpha));
			Assert.Equal(LevelState.Passed, Lvl("mp00lvl01").state);
			Assert.Equal(LevelState.Unlocked, Lvl("mp00lvl02").state);
			Assert.Equal(3, Lvl("mp00lvl01").stars);
			Assert.Equal(602, Session.State.apples);
			// Restarts and reaches the exit after only 10 frames; beating the first time shows the
			// record label.
			Assert.Contains("GameplayUI/NewRecord: New record!", s.Run("click Completed/Restart", "tap TapToStart", "frames 10", "trigger RightWheel ExitPoint", "frames 51", "show"));
			Assert.True(Lvl("mp00lvl01").allTime.time < 0.3f);
			s.Run("click Completed/Next", "frames 1", "quit");
			Assert.Equal("mp00lvl02", Application.loadedLevelName);
			// Save lines are a type tag, the key, the value, each separated by tabs; the level
			// keys join the pack and level ids.
			Assert.Contains("i\tmappackmappack0000levelmp00lvl01state\t3\n", s.Save);
			Assert.Contains("i\tmappackmappack0000levelmp00lvl01goal2\t1\n", s.Save);
			Assert.Contains("i\tmappackmappack0000levelmp00lvl01golden_collected\t1\n", s.Save);
			Assert.Contains("i\tmappackmappack0000levelmp00lvl02state\t1\n", s.Save);
			Assert.Contains("i\tapples\t602\n", s.Save);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void PauseContinueRestartAndAHeadHitOrCrushRestartsByItself()
		{
			Session s = Level("tap TapToStart", "frames 10", "trigger RightWheel Apple1", "click PauseButton");
			Assert.Equal(0f, Time.timeScale);
			s.Run("click Pause/Continue");
			Assert.Equal(1.2f, Time.timeScale);
			// Moves the bike away so the restart is seen putting it back at the origin.
			s.Run("move \"Bike root\" 5 5 0", "click RestartButton");
			Assert.Equal(Vector3.zero, Bike.transform.position);
			Assert.True(Host.Find("Apple1").activeSelf && Manager.waitingForTapToStart);
			// The apple taken before the restart is given back along with Apple1 itself.
			Assert.Equal(600, Session.State.apples);
			Assert.Contains("GameplayUI/TimeLabel: 00:00:00", s.Run("show"));

			// A head hitting the ground kills the rider and detaches the driver.
			s.Run("tap TapToStart", "collide Head Ground");
			Assert.True(Manager.playerDead);
			Assert.Null(Bike.driver.parent);
			s.Run("frames 101");
			Assert.True(Manager.waitingForTapToStart && !Manager.playerDead);
			// After the 101-frame wait the level restarts by itself and the driver is reparented
			// under the bike again.
			Assert.Equal(Bike.transform, Bike.driver.parent.parent);

			// A crush needs the wheel touching the ground and the moving platform while the
			// crushing detector also fires.
			s.Run("tap TapToStart", "collide RightWheel Ground", "collide RightWheel MovingPlatform", "trigger \"RightWheel/crushing detector\" MovingPlatform", "frames 6");
			Assert.True(Manager.playerDead);
			// The platform contact has to end before the automatic restart leaves the player
			// alive.
			s.Run("collide RightWheel MovingPlatform exit", "frames 101");
			Assert.True(Manager.waitingForTapToStart && !Manager.playerDead);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void SkippingCostsApplesAndUnlocksTheNextLevelThenTheGarage()
		{
			Session s = new Session();
			s.Run(ToTheMap);
			// The pause click comes in the frame after the load, after the new scene's Start.
			s.Run("click mp00lvl01", "click PauseButton", "click SkipLevel/Skip");
			Assert.Equal(LevelState.Skipped, Lvl("mp00lvl01").state);
			Assert.Equal(LevelState.Unlocked, Lvl("mp00lvl02").state);
			// The garage route's vehicle purchase leaves the apples at 100, and the skip price
			// comes out of them.
			Assert.Equal(100 - CurrencyData.skipLevelNormalPrice, Session.State.apples);
			Assert.True(Host.Find("WorldMap(Clone)").activeSelf);
			// With too few apples left for another skip, the skip button plays the disabled click
			// and changes no level state.
			s.Run("click mp00lvl02", "frames 1", "click PauseButton", "click SkipLevel/Skip");
			Assert.Equal("buttonClickDisabledClip", LastUiClip);
			Assert.Equal(LevelState.Unlocked, Lvl("mp00lvl02").state);
			Assert.Equal(LevelState.Locked, Lvl("mp00lvl03").state);
			// The pause panel's garage button loads the garage, which needs two frames before its
			// apple label shows.
			Assert.Contains("GarageUI/Apples: 0", s.Run("click Pause/Garage", "frames 2", "show"));
			Assert.Equal("garage", Application.loadedLevelName);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void AFullTurnShowsTheFlipTextAndCountsForAFlipsGoal()
		{
			Session s = new Session();
			// Replaces the current level's goals before the scene loads so a one-flip goal and an
			// eight-second time goal are in force.
			Session.State.currentLevel.goals = new[] { new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.Flips, 1), new Goal(LevelGoal.Time, 8) };
			s.Run("scene mp00lvl01", "frames 1", "tap TapToStart");
			Assert.Contains("Following Text (BikesStunts/Flip): Backflip!", s.Run(Flip.Concat(new[] { "show" }).ToArray()));
			Assert.Equal(1, Find<BikeStunts>("Bike root").flips);
			// A second full turn counts as a second flip.
			s.Run(Flip);
			Assert.Equal(2, Find<BikeStunts>("Bike root").flips);
			s.Run("trigger RightWheel ExitPoint");
			// Exit reached, at least one flip and in time give all three goals.
			Assert.Equal(new[] { true, true, true }, Lvl("mp00lvl01").getCompletedGoals());
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void LevelCompletionUnlocksDependantsAndKeepsTheBestTimeAndGoals()
		{
			new Session();
			GameStateManager gsm = Session.State;
			// Passing the last level of pack 0 unlocks the first level of pack 1, but nothing
			// further in it.
			gsm.OnLevelWasCompleted("mp00lvl08", 20f, new[] { true, false, true }, false);
			Assert.Equal(LevelState.Passed, gsm.GetLevelState("mp00lvl08"));
			Assert.Equal(LevelState.Unlocked, gsm.GetLevelState("mp01lvl01"));
			Assert.Equal(LevelState.Locked, gsm.GetLevelState("mp01lvl02"));
			// A slower run keeps the best time of 20 s, while the goals merge: true,false,true
			// with false,true,false gives all three stars.
			gsm.OnLevelWasCompleted("mp00lvl08", 25f, new[] { false, true, false }, true);
			Level l = gsm.GetLevel("mappack0000", "mp00lvl08");
			Assert.Equal(20f, l.allTime.time);
			Assert.Equal(3, l.stars);
			// The golden apple stays collected even after a run that missed it.
			Assert.Equal(1, l.isGoldenAppleCollected);
			// A faster 12 s run replaces the best time.
			gsm.OnLevelWasCompleted("mp00lvl08", 12f, new bool[3], false);
			Assert.Equal(12f, l.allTime.time);
			Assert.Equal(1, l.isGoldenAppleCollected);
			// Passing the first level of packs 2 and 4 unlocks their second levels only; pack 3 is
			// untouched.
			gsm.OnLevelWasCompleted("mp02lvl01", 20f, new bool[3], false);
			gsm.OnLevelWasCompleted("mp04lvl01", 20f, new bool[3], false);
			Assert.Equal(LevelState.Unlocked, gsm.GetLevelState("mp02lvl02"));
			Assert.Equal(LevelState.Unlocked, gsm.GetLevelState("mp04lvl02"));
			Assert.Equal(LevelState.Locked, gsm.GetLevelState("mp03lvl02"));
		}

		[Fact]
		public void OnlyAnUnlockedLevelCanBeSkippedAndASkipUnlocksLikeAPass()
		{
			new Session();
			GameStateManager gsm = Session.State;
			// A locked level cannot be skipped.
			Assert.False(gsm.SkipLevel("mp00lvl02"));
			Assert.True(gsm.IsCurrentLevelSkippable());
			Assert.True(gsm.SkipCurrentLevel());
			Assert.Equal(LevelState.Skipped, gsm.GetLevelState("mp00lvl01"));
			Assert.Equal(LevelState.Unlocked, gsm.GetLevelState("mp00lvl02"));
			// A skipped level, and below a passed one, cannot be skipped again.
			Assert.False(gsm.SkipLevel("mp00lvl01"));
			gsm.OnLevelWasCompleted("mp00lvl02", 5f, new bool[3], false);
			Assert.False(gsm.SkipLevel("mp00lvl02"));
			// Holding exactly the normal skip price is enough; one apple fewer is not.
			Assert.True(gsm.HasEnoughApples(CurrencyData.skipLevelNormalPrice, CurrencyData.skipLevelPremiumPrice));
			gsm.apples = CurrencyData.skipLevelNormalPrice - 1;
			Assert.False(gsm.HasEnoughApples(CurrencyData.skipLevelNormalPrice, CurrencyData.skipLevelPremiumPrice));
		}

		[Fact]
		public void TheTimerShowsMinutesSecondsAndHundredths()
		{
			// 75.5 s is 1 minute, 15 seconds and 50 hundredths.
			Assert.Equal("01:15:50", Timer.floatToTimeString(75.5f));
			Assert.Equal("-00:01:50", Timer.floatToTimeString(-1.5f, false, TIMESTRINGFORMAT.FRACTION));
			Assert.Equal("00:08", Timer.intToTimeString(8, true, TIMESTRINGFORMAT.SECONDS));
			// 3600 s does not roll over into hours; it shows the largest value the format holds.
			Assert.Equal("59:59:99", Timer.floatToTimeString(3600f));
			// 1.239 and 1.234 share 1.23 and count as equal, while 1.25 is larger, which fits a
			// comparison made at hundredths.
			Assert.False(Timer.isTimeBiggerThan(1.239f, 1.234f));
			Assert.True(Timer.isTimeBiggerThan(1.25f, 1.234f));
		}
	}
}
