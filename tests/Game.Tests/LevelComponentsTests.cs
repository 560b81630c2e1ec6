/*
 * Tests the level's background, camera, moving props, abyss, bridge, crash sounds and start
 * sparkles. Each test starts from Level, a Session helper imported statically, with its own
 * commands, and checks positions, angles, clips and joint settings afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
	// The level's other components, run with the start's commands (README, "Jobs: the level's other
	// components").
	public class LevelComponentsTests
	{
		static Vector3 At(string path) { return Host.Find(path).transform.position; }
		static Vector2 Offset(string path) { return Find<Renderer>(path).material.mainTextureOffset; }
		/// <summary>
		/// Positions within a thousandth count as equal.
		/// </summary>
		static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 1e-3f; }

		[Fact]
		public void TheBackgroundsLayersMoveByTheirShareAsTheCameraFollowsAndTheSunIsHued()
		{
			Level("tap TapToStart", "move \"Bike root\" 10 4 0", "frames 50");
			Vector3 cam = At("Camera");
			// The layers scale with the camera's zoom: its size now over its size at their start.
			float scale = Host.Find("Parallax").transform.localScale.x;
			// The bike moved ten along x, and the camera's zoom has since shrunk the layers below
			// half scale.
			Assert.True(scale < 0.5f);
			// The far layer sits 5 left of and 0.8 below the camera, scaled, at z 50.
			Assert.True(Near(new Vector3(cam.x - 5f * scale, cam.y - 0.8f * scale, 50f), At("FarLayer")));
			// The clouds scroll their texture by 5% of the camera's x.
			Assert.True(Near(new Vector3(cam.x * 0.05f, 0f, 0f), Offset("Clouds")));
			// The hills follow 75% of the camera's x and 50% of its y, at z 30.
			Assert.True(Near(new Vector3(cam.x * 0.75f, cam.y * 0.5f, 30f), At("Hills")));
			// The backdrop stays fixed at z 100.
			Assert.Equal(new Vector3(0f, 0f, 100f), At("Backdrop"));
			Assert.True(Offset("Stream").y < -0.5f);
			Color[] hued = ((Texture2D)Find<TextureHue>("Sun").texture).GetPixels();
			// The hued sun has red 0 and blue 1 in every pixel. The prefab's texture still starts
			// with (1, 0.5, 0, 1), so the hue goes to another texture and not the shared one.
			Assert.True(hued.All(c => c.r == 0f && c.b == 1f));
			Assert.Equal(new Color(1f, 0.5f, 0f, 1f), ((Texture2D)Host.Prefab("Background").transform.Find("Sun").renderer.sharedMaterial.mainTexture).GetPixels()[0]);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TheCameraSettlesAtItsIdleSizeAtRestAndZoomsOutWithTheBikesSpeed()
		{
			Session s = Level("tap TapToStart");
			// The bike held still, as on a ground (the physics stand-in has none), then moving at 30.
			Rigidbody bike = Find<Rigidbody>("Bike root");
			// Kinematic with zero velocity holds the bike still.
			bike.isKinematic = true;
			bike.velocity = Vector3.zero;
			s.Run("frames 50");
			// At rest the camera settles near size 20.
			Assert.Equal(20f, Find<Camera>("Camera").orthographicSize, 1);
			bike.velocity = new Vector3(30f, 0f, 0f);
			s.Run("frames 50");
			// At a speed of 30 the camera zooms out to about 25.
			Assert.Equal(25f, Find<Camera>("Camera").orthographicSize, 1);
		}

		[Fact]
		public void TheMoverMovesTheWindmillAndTheGearTurnAndThePinnedObjectKeepsItsZ()
		{
			Session s = Level("tap TapToStart", "frames 50");
			// The mover has moved past x -19.
			Assert.True(At("Mover").x > -19f);
			// The gear turns 30 degrees a second of game time, 1.2 seconds a real one.
			Assert.True(Host.Find("Windmill").transform.eulerAngles.z > 70f);
			Assert.InRange(Host.Find("Gear").transform.eulerAngles.z, 36f, 38f);
			s.Run("move Pinned -32 5 5", "frames 1");
			// Moved with z 5, the pinned object keeps z 0.
			Assert.Equal(new Vector3(-32f, 5f, 0f), At("Pinned"));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TheAbyssDestroysWhatHitsItOrFallsIntoIt()
		{
			Level("collide Crate Abyss", "trigger TNT2 AbyssTrigger");
			// Colliding with Abyss destroyed the crate, and entering AbyssTrigger destroyed TNT2.
			// Abyss itself stays.
			Assert.Null(Host.Find("Crate"));
			Assert.Null(Host.Find("TNT2"));
			Assert.NotNull(Host.Find("Abyss"));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TheBridgeGivesItsInnerJointsItsLimits()
		{
			Level();
			HingeJoint[] joints = Find<BridgeBehaviour>("RopeBridge").GetComponentsInChildren<HingeJoint>();
			// Of the five joints, both ends are unbreakable and the three inner ones break at 500
			// force.
			Assert.Equal(new[] { Mathf.Infinity, 500f, 500f, 500f, Mathf.Infinity }, joints.Select(j => j.breakForce));
			// The inner joints break at 50 torque.
			Assert.Equal(new[] { Mathf.Infinity, 50f, 50f, 50f, Mathf.Infinity }, joints.Select(j => j.breakTorque));
		}

		[Fact]
		public void AHardHeadHitPlaysTheWheelHitAGruntAndABoneCrackAndReleasingWPlaysTheIdleClip()
		{
			Session s = Level("collide Head Ground 20 0 0");
			string[] played = Singleton<AudioManager>.Instance.GetComponents<AudioSource>().SelectMany(a => a.playedClips).Select(c => c.name).ToArray();
			// Only names ending in Clip are kept, and the level-failed clip is dropped. The order
			// is wheel hit, bone crack, grunt.
			Assert.Equal(new[] { "wheelHitClip", "boneCrackClip", "gruntClip" }, played.Where(n => n.EndsWith("Clip") && n != "levelFailedClip"));
			s.Run("key W", "frames 1");
			// Releasing W made the bike's own source play the idle clip and nothing else.
			Assert.Equal("idle", Find<AudioSource>("Bike root").playedClips.Single().name);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TheSparklesPlayOnceAndRunInRealTimeBeforeTheFirstTap()
		{
			Level("frames 10");
			ParticleSystem sparkles = Find<ParticleSystem>("Sparkles");
			// The sparkles play even though the wrapper's play flag is false.
			Assert.True(sparkles.isPlaying && !Find<PlayParticleSystemWrapper>("Sparkles").play);
			// Time is stopped before the first tap, yet 10 frames advanced the sparkles 0.2, which
			// is 0.02 a frame of real time.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(0.2f, sparkles.time, 3);
		}
	}
}
