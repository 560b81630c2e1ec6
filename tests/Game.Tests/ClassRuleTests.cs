/*
 * Two tests that build their objects by hand instead of through session commands. The first feeds
 * GoalManager collectable, break, timer and exit events and checks which goals it marks and how it
 * orders them. The second checks that TextureHue, with monochrome off, leaves each pixel's colour
 * within two decimals.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ClassRuleTests
	{
		[Fact]
		public void GoalManagerDecidesGoalsFromTheRunAtTheExit()
		{
			// Constructed only for its effect on Session.State, which the next line writes to.
			new Session();
			// The indices here match the bool arrays below: 0 exit, 1 apples -1, 2 apples 1, 3
			// golden apple, 4 one break, 5 time 8.
			Session.State.currentLevel.goals = new[]
			{
				new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectApples, -1), new Goal(LevelGoal.CollectApples, 1),
				new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.BreakDestructibleObjects, 1), new Goal(LevelGoal.Time, 8)
			};
			GameObject collectablesGo = new GameObject("Collectables");
			CollectableApple[] apples = Enumerable.Range(0, 2).Select(i => Play.Build.Child<CollectableApple>(collectablesGo, "apple" + i)).ToArray();
			Collectables collectables = collectablesGo.AddComponent<Collectables>();
			GameObject timerGo = new GameObject("Timer") { tag = "Timer" };
			Timer timer = timerGo.AddComponent<Timer>();
			GoalManager goals = new GameObject("GoalManager").AddComponent<GoalManager>();
			// One frame lets the new components start before they receive events.
			Host.Frames(1);

			collectables.OnCollectableHit(apples[0]);
			goals.OnThingBroken();
			timer.timePassed = 8.004f;
			// Nothing counts before the exit is hit, even goals whose events have already
			// happened.
			Assert.Equal(new bool[6], goals.completedGoalArray());
			goals.OnExitPointHit();
			// At the exit, one apple covers index 2, one break covers index 4, and 8.004 still
			// passes the time goal of 8. The -1 apple goal and the golden apple stay false.
			Assert.Equal(new[] { true, false, true, false, true, true }, goals.completedGoalArray());
			timer.timePassed = 9f;
			// Changing the timer after the exit doesn't undo the time goal, so the result is the
			// one fixed at the exit.
			Assert.True(goals.completedGoalArray()[5]);

			// With true, the golden apple, flagged true, comes second and is completed, and the
			// exit goal, third, is not.
			Goal[] ordered = goals.boolArrayToGoalArray(new[] { false, true, false, true, false, false }, true);
			Assert.Equal(new[] { LevelGoal.CollectApples, LevelGoal.CollectGoldenApple, LevelGoal.HitExitPoint }, ordered.Take(3).Select(g => g.goal));
			Assert.True(ordered[1].completed && !ordered[2].completed);

			goals.reset();
			Assert.Equal(new bool[6], goals.completedGoalArray());
		}
	
		[Fact]
		public void TextureHueKeepsEachPixelsHueWithoutTiltAndLeavesGreyGrey()
		{
			new Session();
			GameObject go = new GameObject("hue");
			// The object stays inactive until TextureHue's fields are set, so the work it does on
			// activation sees them.
			go.SetActive(false);
			Texture2D texture = new Texture2D(3, 1);
			Color[] pixels = { new Color(0.2f, 0.4f, 1f), new Color(0.4f, 0.2f, 1f), new Color(0.5f, 0.5f, 0.5f) };
			texture.SetPixels(pixels);
			go.AddComponent<MeshRenderer>().material = new Material((Shader)null) { mainTexture = texture };
			TextureHue hue = go.AddComponent<TextureHue>();
			hue.monoChromeEnabled = false;
			hue.applyHue = true;
			go.SetActive(true);
			// The recoloured pixels are read from TextureHue.texture. The grey third pixel must
			// stay grey too.
			Color[] result = ((Texture2D)hue.texture).GetPixels();
			for (int i = 0; i < pixels.Length; i++)
				for (int c = 0; c < 3; c++) Assert.Equal(pixels[i][c], result[i][c], 2);
		}
	}
}
