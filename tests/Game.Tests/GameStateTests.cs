/*
 * Checks game state saving and loading through a session's PlayerPrefs file. A first run writes
 * the defaults, a second run loads an edited file and clamps an out-of-range stage, and pausing
 * the app writes a purchase out.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameStateTests
	{
		[Fact]
		public void FirstRunSavesNewStateAndNextRunLoadsItClamped()
		{
			Session first = new Session();
			first.Run("frames 3", "quit");
			Assert.Contains("i\tapples\t600\n", first.Save);
			Assert.Contains("s\tcurrentVehicleId\tvehicle0003\n", first.Save);

			string file = Path.Combine(first.DataPath, "PlayerPrefs.txt");
			// Between runs the file is edited: apples 600 becomes 123, and the bike's fit engine
			// stage becomes 99, which loading must clamp to 11.
			File.WriteAllText(file, File.ReadAllText(file).Replace("i\tapples\t600", "i\tapples\t123").Replace("i\tvehiclevehicle0003fitengine\t5", "i\tvehiclevehicle0003fitengine\t99"));

			Assert.Contains("GarageUI/Apples: 123", new Session(first.DataPath).Run("frames 101", "show"));
			Assert.Equal(123, Session.State.apples);
			Assert.Equal(11, Session.State.GetVehicle("vehicle0003").fitEngine);
			// The clamped value is written back to the file.
			Assert.Contains("i\tvehiclevehicle0003fitengine\t11\n", File.ReadAllText(file));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void LeavingTheAppWithoutQuittingSavesAPurchase()
		{
			Session s = new Session();
			s.Run("frames 101", "click UpgradeButton", "click BuyButton", "click BuyVehicleDialog/NormalBuy");
			// The purchase isn't in the save yet; Host.Pause alone writes it, with no quit.
			Assert.DoesNotContain("i\tvehiclevehicle0003owned\t1\n", s.Save);
			Host.Pause();
			Assert.Contains("i\tvehiclevehicle0003owned\t1\n", s.Save);
		}
	}
}
