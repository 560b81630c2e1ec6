/*
 * Tests the garage's floating island, numpad paper and background apple, and the world map's
 * clipping, through session commands. The game's log is read from the console. xUnit builds a new
 * instance for each test, so each test gets its own StringWriter, and Dispose puts back the
 * console writer saved at construction.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
	// The floating island, the number paper, the background apple and the map's clipping, run with
	// the start's commands (README, "Jobs: splash and garage", "Jobs: world map and level"). What
	// the game logs (Debug.Log) is read from the console.
	public class GarageMapComponentsTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public GarageMapComponentsTests() { Console.SetOut(m_log); }
		public void Dispose() { Console.SetOut(m_console); }

		/// <summary>
		/// Counts the island's apple children that are active, which are the apples currently
		/// shown.
		/// </summary>
		static int ApplesShown { get { return Host.Find("FloatingIsland/Apples").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); } }

		[Fact]
		public void TheIslandTakesOverTheViewAndGrowsAnAppleToPick()
		{
			Session s = new Session();
			s.Run("frames 101", "tap FloatingIsland");
			Assert.True(Find<Camera>("FloatingIslandCamera").enabled);
			Assert.False(Find<Camera>("Garage Camera").enabled);
			Assert.False(Find<UIButton>("UpgradeButton").isEnabled);
			// The island counts the wall clock: an apple every 8.64 seconds.
			System.Threading.Thread.Sleep(8700);
			s.Run("frames 50");
			Assert.Equal(1, ApplesShown);
			s.Run("tap FloatingIslandApple");
			Assert.Equal(0, ApplesShown);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void ThePaperOpensTheNumpadAndTakesTheChosenNumber()
		{
			Session s = new Session();
			// Before the paper is tapped the GUI has no button 5. After the tap, "gui 5" answers
			// with an empty string, meaning the button was there.
			Assert.Contains("no GUI button shown: 5", s.Run("frames 101", "gui 5"));
			Assert.Equal("", s.Run("tap numpaper", "gui 5"));
			// The chosen number shows up in the paper's texture name, and the numpad has closed.
			Assert.Equal("numpaper5", Find<Renderer>("numpaper").material.mainTexture.name);
			Assert.False(Find<GarageNumGUI>("Numpad").isActive());
			s.Run("tap Numpad");
			// Tapping Numpad logs the number chosen earlier.
			Assert.Contains("NUMPAD NUM IS = 5", m_log.ToString());
			Assert.Contains("no GUI button shown: 7", s.Run("gui 7"));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void WhateverEntersTheBackgroundAppleRemovesIt()
		{
			Session s = new Session();
			// The tree apple entering BackgroundApple's trigger removes it, so inspecting it
			// afterwards fails with an unknown path.
			Assert.Contains("unknown path: BackgroundApple", s.Run("frames 101", "trigger TreeApple BackgroundApple", "inspect BackgroundApple"));
		}

		[Fact]
		public void TheMapClipsToItsCameraSizeAndTheOverlayToTheScreen()
		{
			Session s = new Session();
			// Buying the first bike enables the level select button; the exit button leaves the
			// buy window first.
			s.Run("frames 101", "click UpgradeButton", "click BuyButton", "click BuyVehicleDialog/NormalBuy", "click \"ExitButton (X)\"", "click LevelSelectButton");
			// 640/720 of 1280, about 1137.8. The map clip is twice this wide and 1280 high.
			float width = 640f / 720f * 1280f;
			Assert.Equal(new Vector4(0f, 0f, width * 2f, 1280f), Find<UIPanel>("WorldMap(Clone)/Map").baseClipRegion);
			s.Run("pinch WorldMap(Clone) 1.2");
			// A 1.2 pinch shrinks both sides by 0.9: 1280 becomes 1152, and twice the width
			// becomes 1.8 times it.
			Assert.Equal(new Vector4(0f, 0f, width * 1.8f, 1152f), Find<UIPanel>("WorldMap(Clone)/Map").baseClipRegion);
			// The overlay clip is one width by 640 and isn't affected by the pinch.
			Assert.Equal(new Vector4(0f, 0f, width, 640f), Find<UIPanel>("Overlay").baseClipRegion);
		}
	}
}
