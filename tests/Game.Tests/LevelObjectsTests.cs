/*
 * Tests level objects in a loaded level through session commands: switches, the detector, the door
 * button, the moving platform, TNT, the crate, hazards, the trigger zone and restarts. It then
 * tests the rules underneath on objects built outside a level, calling OnCollisionEnter,
 * OnTriggerEnter and the like directly with hand-made Collision and Collider values. Those rules
 * are Destructible's hit thresholds and health, TNT's damage by distance, trigger condition logic,
 * and EventHub's group routing. Most tests end by requiring no exceptions from the host.
 */
using System;
using System.Linq;
using EventManagement;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
	// The level object jobs, run with the start's commands (README, "Jobs: level objects"), and the
	// rules they rest on: Destructible's damage model, TNT's distances, the trigger conditions and
	// EventHub's groups.
	public class LevelObjectsTests
	{
		/// <summary>
		/// Visibility counts the parents, through activeInHierarchy.
		/// </summary>
		static bool Shown(string path) { return Host.Find(path).activeInHierarchy; }
		static Vector3 At(string path) { return Host.Find(path).transform.position; }
		static LevelManager Manager { get { return Find<LevelManager>("Level Over Manager"); } }
		/// <summary>
		/// True when any AudioManager source has played a clip by that name.
		/// </summary>
		static bool Played(string clip) { return Singleton<AudioManager>.Instance.GetComponents<AudioSource>().Any(a => a.playedClips.Any(c => c.name == clip)); }

		[Fact]
		public void ANotifiersHitTogglesTheSubSwitchWhoseGroupShowsTheLampWhoseNotifierShowsTheBridge()
		{
			// Entering Notifier toggles SubSwitch on. Its group shows Lamp, whose notifier then
			// shows Bridge.
			Session s = Level("trigger RightWheel Notifier");
			Assert.True(Find<Switch>("SubSwitch").isActive && Shown("Lamp") && Shown("Bridge"));
			// Leaving and entering again toggles the chain back off.
			s.Run("trigger RightWheel Notifier exit", "trigger RightWheel Notifier");
			Assert.False(Find<Switch>("SubSwitch").isActive || Shown("Lamp") || Shown("Bridge"));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TheDetectorTogglesTheSwitchAndSetsTheTNTOffTheButtonSlidesTheDoorAndThePlatformLoops()
		{
			Session s = Level("trigger RightWheel Detector");
			Assert.True(Find<Switch>("Switch").isActive && Shown("Bridge"));
			// The detector also sets the TNT off, which disables its collider.
			Assert.False(Find<Collider>("TNT").enabled);
			s.Run("trigger RightWheel Detector exit", "trigger RightWheel Detector");
			// A second entry leaves the switch on, unlike the notifier above.
			Assert.True(Find<Switch>("Switch").isActive);
			// Pressing ButtonTop to 0.5 and letting it back to 1 slides the door to y 4 within 90
			// frames. A second press brings it back to zero.
			s.Run("tap TapToStart", "move ButtonTop 0 0.5 0", "frames 1", "move ButtonTop 0 1 0", "frames 90");
			Assert.Equal(new Vector3(0f, 4f, 0f), At("Door"));
			Assert.True(Find<Switch>("Slidedoor").isActive);
			s.Run("move ButtonTop 0 0.5 0", "frames 1", "move ButtonTop 0 1 0", "frames 90");
			Assert.Equal(Vector3.zero, At("Door"));
			// 170 frames are sampled one at a time. The platform climbs above 5.9 and comes back
			// below 0.1 while x stays -10.
			float[] y = Enumerable.Range(0, 170).Select(i => { s.Run("frames 1"); return At("MovingPlatform").y; }).ToArray();
			Assert.True(y.Max() > 5.9f && y.Min() < 0.1f && At("MovingPlatform").x == -10f);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void AHardHitSetsTheTNTOffTheChainFollowsTheCrateIsPushedAndHurtAndTheBikeNearbyFails()
		{
			// The bike waits at x 56. The TNT is grounded first, then the right wheel hits it at
			// 30.
			Level("tap TapToStart", "move \"Bike root\" 56 0 0", "collide TNT Ground", "collide RightWheel TNT 30 0 0");
			// Both TNT colliders are off, so the first blast set off TNT2.
			Assert.False(Find<Collider>("TNT").enabled || Find<Collider>("TNT2").enabled);
			Destructible crate = Find<Destructible>("Crate");
			// The blast took the crate from 10 health down to 5.
			Assert.Equal(5f, crate.currentHealth, 3);
			Assert.True(crate.rigidbody.velocity.x > 0f && Find<Rigidbody>("Bike root").velocity.x < 0f);
			// The blast detaches the right axle only, and the bike counts as dead.
			Assert.False(Host.Find("RightHorizontalAxel").activeSelf);
			Assert.True(Host.Find("LeftHorizontalAxel").activeSelf);
			Assert.True(Manager.playerDead);
			Assert.True(Played("tntClip"));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void AWheelSmashingTheCrateBreaksItAndItCountsForABreakGoal()
		{
			Session s = new Session();
			// The goals are set before the scene loads so the level picks them up.
			Session.State.currentLevel.goals = new[] { new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.BreakDestructibleObjects, 1), new Goal(LevelGoal.Time, 8) };
			// The crate is grounded first, then hit by the right wheel at 20, which breaks it.
			s.Run("scene mp00lvl01", "frames 1", "tap TapToStart", "collide Crate Ground", "collide RightWheel Crate 20 0 0");
			Destructible crate = Find<Destructible>("Crate");
			Assert.Equal(0f, crate.currentHealth);
			Assert.False(crate.renderer.enabled || crate.collider.enabled);
			ParticleSystem bits = crate.breakParticleSystemObject.particleSystem;
			// The break particles show 12 particles from an instance parented under the crate, not
			// from the prefab itself.
			Assert.True(bits.renderer.enabled && bits.particleCount == 12);
			Assert.True(bits.transform.parent == crate.transform && bits.gameObject != Host.Prefab("breakParticleSystem"));
			Assert.True(Played("destructibleDieClips0"));
			s.Run("trigger RightWheel ExitPoint");
			// The exit completes all three goals: exit, one break, and the time limit.
			Assert.Equal(new[] { true, true, true }, Session.State.currentLevel.getCompletedGoals());
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void SpikesWaterRepelTorqueStonePlanetAndTheGravityAppleActOnTheBike()
		{
			Session s = Level("tap TapToStart", "collide RightWheel Spikes");
			// The spikes detach the right axle.
			Assert.False(Host.Find("RightHorizontalAxel").activeSelf);
			Rigidbody wheel = Find<Rigidbody>("LeftWheel");
			Vector3 v = wheel.velocity;
			s.Run("trigger LeftWheel Water", "frames 5");
			// In water, drag is 4 and the wheel rises.
			Assert.True(wheel.drag == 4f && wheel.velocity.y > v.y);
			s.Run("trigger LeftWheel Water exit", "trigger LeftWheel Repel", "frames 5", "trigger LeftWheel Repel exit");
			// Repel pushes the wheel along +x, and leaving the water put drag back to 0.
			Assert.True(wheel.drag == 0f && wheel.velocity.x > v.x);
			Assert.Equal(new Vector3(0f, 0f, 3f), Find<Rigidbody>("Stone").angularVelocity);
			Rigidbody head = Find<Rigidbody>("Head");
			v = head.velocity;
			s.Run("move \"Bike root\" 195 0 0", "frames 2");
			// At x 195 the head gains more than 30 in x within two frames.
			Assert.True(head.velocity.x > v.x + 30f);
			s.Run("move \"Bike root\" 0 0 0", "trigger LeftWheel GravityApple", "frames 60");
			// The gravity apple turns gravity upward, and within 60 frames the camera has rolled
			// to 180 degrees.
			Assert.True(Physics.gravity.y > 0f && Find<SpecialGravityObject>("Bike root").gravity == GravityDirection.Up);
			Assert.Equal(180f, Host.Find("Camera").transform.eulerAngles.z, 1);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TheTriggerZoneFiresItsEventsOnceForARightWheelAndARestartRearmsIt()
		{
			Session s = Level("tap TapToStart", "trigger LeftWheel TriggerZone");
			// The left wheel doesn't fire the zone, so the wall is still shown.
			Assert.True(Shown("Wall"));
			s.Run("frames 50", "trigger RightWheel TriggerZone");
			Assert.True(At("Wall").y > 0f);
			System.IO.TextWriter console = System.Console.Out;
			System.IO.StringWriter log = new System.IO.StringWriter();
			// Console output is captured so that a StackOverflowException logged by TriggerEvent
			// can be spotted later.
			System.Console.SetOut(log);
			Assert.True(!Shown("Wall") && Shown("Ramp") && Find<Switch>("Switch").isActive && Shown("Lamp"));
			Find<Switch>("Switch").isActive = false;
			s.Run("trigger RightWheel TriggerZone exit", "trigger RightWheel TriggerZone");
			// The zone has fired once already, so re-entering doesn't toggle the switch that was
			// turned off by hand.
			Assert.False(Find<Switch>("Switch").isActive);
			s.Run("click RestartButton");
			System.Console.SetOut(console);
			Assert.DoesNotContain("TriggerEvent: StackOverflowException", log.ToString());
			// The restart brings the wall back and hides the ramp and lamp again.
			Assert.True(Shown("Wall") && !Shown("Ramp") && !Shown("Lamp"));
			s.Run("tap TapToStart", "trigger RightWheel TriggerZone");
			// After the restart the right wheel fires the zone again.
			Assert.True(!Shown("Wall") && Shown("Ramp"));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void ARestartPutsPosesHealthSwitchesTheDoorThePlatformTheButtonAndTheTNTBack()
		{
			Session s = Level("tap TapToStart", "trigger RightWheel Detector", "move ButtonTop 0 0.5 0", "frames 30", "move Crate 70 3 0 45");
			Assert.True(At("Door").y > 0f && At("MovingPlatform").y > 0f);
			// Switch's object is turned off and on before the restart, and the restart must still
			// put it back off.
			Host.Find("Switch").SetActive(false);
			Host.Find("Switch").SetActive(true);
			s.Run("click RestartButton");
			Destructible crate = Find<Destructible>("Crate");
			// The crate moved to 70 with a 45 degree turn is put back at 62 with no rotation and
			// full health.
			Assert.Equal(new Vector3(62f, 0f, 0f), crate.transform.position);
			Assert.Equal(Quaternion.identity, crate.transform.rotation);
			Assert.Equal(10f, crate.currentHealth);
			Assert.True(Find<Collider>("TNT").enabled && Find<Destructible>("TNT2").currentHealth == 10f);
			Assert.False(Find<Switch>("Switch").isActive || Find<Switch>("SubSwitch").isActive || Shown("Lamp") || Shown("Bridge"));
			Assert.Equal(Vector3.zero, At("Door"));
			Assert.Equal(new Vector3(-10f, 0f, 0f), At("MovingPlatform"));
			Assert.Equal(new Vector3(0f, 1f, 0f), Host.Find("ButtonTop").transform.localPosition);
			// After the restart the TNT can be set off again and the platform runs again.
			s.Run("tap TapToStart", "collide TNT Ground", "collide RightWheel TNT 30 0 0", "frames 20");
			Assert.False(Find<Collider>("TNT").enabled);
			Assert.True(At("MovingPlatform").y > 0f);
			Assert.Equal(0, Host.ExceptionCount);
		}

		// A wooden or stone thing outside a level, started.
		static Destructible Breakable(MATERIAL material, float size, float x = 0f)
		{
			GameObject go = new GameObject("breakable");
			// The object is kept inactive until material and size are set, so Destructible's setup
			// on activation sees them.
			go.SetActive(false);
			go.transform.position = new Vector3(x, 0f, 0f);
			go.AddComponent<BoxCollider>();
			Destructible d = go.AddComponent<Destructible>();
			// The PhysicsObject found here sets which hit threshold applies.
			go.GetComponent<PhysicsObject>().materialType = material;
			d.sizeFactor = size;
			d.particleImage = new Texture2D(1, 1);
			go.SetActive(true);
			// One frame lets the new components start.
			Host.Frames(1);
			return d;
		}

		static Collision Hit(GameObject by, Vector3 normal, Vector3 velocity)
		{
			// A collision with one contact whose normal is given, plus the other body's collider,
			// rigidbody and relative velocity.
			return new Collision { collider = by.GetComponent<Collider>(), rigidbody = by.GetComponent<Rigidbody>(), relativeVelocity = velocity, contacts = new[] { new ContactPoint { normal = normal } } };
		}

		[Fact]
		public void DestructibleTakesHitsAboveItsMaterialsThresholdAfterTheFirstTouchAndBreaksOnce()
		{
			new Session();
			Destructible stone = Breakable(MATERIAL.STONE, 4f);
			// Health is size times 10: stone of size 4 starts at 40.
			Assert.Equal(40f, stone.currentHealth);
			stone.Damage(8f);
			Assert.Equal(40f, stone.currentHealth);
			stone.Damage(9f);
			// Stone ignores 8 damage but takes 9 in full: 40 - 9 = 31.
			Assert.Equal(31f, stone.currentHealth);

			Destructible wood = Breakable(MATERIAL.WOOD, 1f);
			int broken = 0;
			wood.Destroyed += (o, e) => broken++;
			GameObject wall = new GameObject("wall");
			wall.AddComponent<BoxCollider>();
			GameObject wheel = new GameObject("wheel") { tag = "LeftWheel" };
			wheel.AddComponent<SphereCollider>();
			wood.OnCollisionEnter(Hit(wall, Vector3.right, new Vector3(50f, 0f, 0f)));
			// The first touch, even from a wall at 50, does no damage.
			Assert.Equal(10f, wood.currentHealth);
			wood.OnCollisionEnter(Hit(wheel, Vector3.right, new Vector3(10f, 0f, 0f)));
			// A wheel hit at 10 takes 5 from the wood.
			Assert.Equal(5f, wood.currentHealth);
			wood.OnCollisionEnter(Hit(wheel, Vector3.right, new Vector3(10f, 0f, 0f)));
			// An immediate second hit does nothing, and 11 frames pass before the next one.
			Assert.Equal(5f, wood.currentHealth);
			Host.Frames(11);
			wood.OnCollisionEnter(Hit(wall, Vector3.right, new Vector3(0f, 50f, 0f)));
			// Speed across the contact normal does no harm.
			Assert.Equal(5f, wood.currentHealth);
			Host.Frames(11);
			wood.OnCollisionEnter(Hit(wall, Vector3.right, new Vector3(2.5f, 0f, 0f)));
			// 2.5 along the normal breaks the wood.
			Assert.Equal(0f, wood.currentHealth);
			wood.Damage(100f);
			// Damage after the break doesn't raise Destroyed again, and the collider is off.
			Assert.Equal(1, broken);
			Assert.False(wood.collider.enabled);
			wood.Reset();
			// Reset restores full health and the collider.
			Assert.True(wood.currentHealth == 10f && wood.collider.enabled);

			Destructible rock = Breakable(MATERIAL.STONE, 1f, 2f);
			// The first touch doesn't hurt, so the ball's hit is the one that counts.
			rock.OnCollisionEnter(Hit(wall, Vector3.right, Vector3.right));
			GameObject ball = new GameObject("ball");
			ball.AddComponent<SphereCollider>();
			ball.AddComponent<Rigidbody>().mass = 4f;
			ball.rigidbody.velocity = new Vector3(3f, 0f, 0f);
			rock.OnCollisionEnter(Hit(ball, Vector3.right, new Vector3(3f, 0f, 0f)));
			// A ball of mass 4 at speed 3 takes 2 from the rock: 10 becomes 8.
			Assert.Equal(8f, rock.currentHealth);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void TNTHurtsByDistancePushesWithinItsRadiusAndKillsOnlyWithinItsKillRadius()
		{
			// TNT2 is at x 80, the crate at 62.5 and the bike at 55.
			Level("move TNT2 80 0 0", "move Crate 62.5 0 0", "move \"Bike root\" 55 0 0");
			Find<TNT>("TNT").Activate();
			Destructible crate = Find<Destructible>("Crate"), far = Find<Destructible>("TNT2");
			// The near crate drops to 6 and is pushed +x. TNT2 is untouched, at full health and at
			// rest.
			Assert.Equal(6f, crate.currentHealth, 3);
			Assert.True(crate.rigidbody.velocity.x > 0f);
			Assert.True(far.currentHealth == 10f && far.rigidbody.velocity == Vector3.zero);
			Assert.False(Host.Find("RightHorizontalAxel").activeSelf);
			// The bike loses its right axle but lives, so it is outside the kill radius.
			Assert.True(Host.Find("LeftHorizontalAxel").activeSelf && !Manager.playerDead);
			far.Damage(5f);
			Host.Frames(120);
			// A half-damaged TNT2 keeps its collider after 120 frames and has lost it by 126.
			Assert.True(far.collider.enabled);
			Host.Frames(6);
			Assert.False(far.collider.enabled);
			Assert.Equal(0, Host.ExceptionCount);
		}

		static TriggerEvent Zone(TriggerEvent.TRIGGERTYPE type, TriggerEvent.TIGGERERTYPE by, Action<TriggerCondition> setup)
		{
			GameObject go = new GameObject("zone");
			// The zone is kept inactive until the condition's setup callback has run.
			go.SetActive(false);
			TriggerEvent te = go.AddComponent<TriggerEvent>();
			TriggerCondition c = te.triggerConditionContainer.condition;
			c.triggerType = type;
			c.triggererType = by;
			setup(c);
			go.SetActive(true);
			return te;
		}

		[Fact]
		public void TriggerConditionsPassUpThroughNoneStopAtNotAndPassAnAndOnlyWhenEveryChildIsTrue()
		{
			new Session();
			Collider other = new GameObject("other").AddComponent<BoxCollider>();
			// The setup makes the condition's parent an AND. Its root has two child containers, a
			// and b.
			TriggerEvent te = Zone(TriggerEvent.TRIGGERTYPE.ENTER, TriggerEvent.TIGGERERTYPE.ANY, c => c.parent.boolOperator = TriggerEvent.OPERATOR.AND);
			TriggerConditionContainer root = te.triggerConditionContainer, a = root.triggerConditionContainers[0], b = root.triggerConditionContainers[1];
			b.boolOperator = TriggerEvent.OPERATOR.NOT;
			// b is a NOT over an exit condition.
			b.condition.triggerType = TriggerEvent.TRIGGERTYPE.EXIT;
			te.OnTriggerEnter(other);
			// Entering satisfies a, but the AND is not met, so the event stays enabled.
			Assert.True(a.condition.condition && te.enabled);
			b.conditionIsTrue = true;
			te.OnTriggerExit(other);
			// b's exit condition holds, but the NOT stops it, so b isn't true and the event
			// doesn't fire.
			Assert.True(b.condition.condition && !b.conditionIsTrue && te.enabled);
			a.conditionIsTrue = b.conditionIsTrue = true;
			te.OnTriggerEnter(other);
			// With both children true, entering fires the event, which disables it.
			Assert.False(te.enabled);
			// Two leaves that fire under an AND fire it.
			TriggerEvent both = Zone(TriggerEvent.TRIGGERTYPE.ENTER, TriggerEvent.TIGGERERTYPE.ANY, c => c.parent.boolOperator = TriggerEvent.OPERATOR.AND);
			both.OnTriggerEnter(other);
			Assert.False(both.enabled);
		}

		[Fact]
		public void TriggerConditionsMatchTheirPhaseAndTriggererAndATimeRunsOut()
		{
			new Session();
			GameObject head = new GameObject("Head") { tag = "DriverHead" };
			Collider headCollider = head.AddComponent<SphereCollider>(), other = new GameObject("other").AddComponent<BoxCollider>();
			GameObject bike = new GameObject("Bike");
			// The bike has its own child named Head, a separate object from the tagged head.
			new GameObject("Head").transform.parent = bike.transform;

			TriggerEvent stay = Zone(TriggerEvent.TRIGGERTYPE.STAY, TriggerEvent.TIGGERERTYPE.TAGEDOBJECT, c => c.triggererTag = "DriverHead");
			stay.OnTriggerEnter(headCollider);
			stay.OnTriggerStay(other);
			// Entering, or staying with the wrong collider, doesn't fire the stay condition.
			Assert.True(stay.enabled);
			stay.OnTriggerStay(headCollider);
			// Staying with the tagged head fires it.
			Assert.False(stay.enabled);

			TriggerEvent exit = Zone(TriggerEvent.TRIGGERTYPE.EXIT, TriggerEvent.TIGGERERTYPE.GAMEOBJECT, c => c.triggerer = bike);
			exit.OnTriggerExit(other);
			// Another object's exit doesn't fire it.
			Assert.True(exit.enabled);
			exit.OnTriggerExit(headCollider);
			// The tagged head's exit fires it, although the bike's only child is the other object
			// named Head.
			Assert.False(exit.enabled);

			TriggerEvent timed = Zone(TriggerEvent.TRIGGERTYPE.TIME, TriggerEvent.TIGGERERTYPE.ANY, c => c.time = 0.11f);
			Host.Frames(5);
			// Five frames aren't enough for the 0.11 second timer; seven are.
			Assert.True(timed.enabled);
			Host.Frames(2);
			Assert.False(timed.enabled);
			timed.Reset();
			// Reset rearms the event.
			Assert.True(timed.enabled);

			// A body's kinematic flag is its disabled state, read as it is set.
			Rigidbody body = new GameObject("body").AddComponent<Rigidbody>();
			TriggeredEvent ev = ScriptableObject.CreateInstance<TriggeredEvent>();
			ev.eventTargetType = TriggerEvent.EVENTTARGETTYPE.COMPONENT;
			ev.eventTargetComponent = body;
			Assert.True(ev.isTargetEnabled());
			ev.setTargetEnabled(false);
			// Disabling the target makes the body kinematic, and the body then reads as disabled.
			Assert.True(body.isKinematic && !ev.isTargetEnabled());
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void EventHubReachesOnlyTheNamedGroupAndASubSwitchIgnoresItsOwnEvents()
		{
			new Session();
			GameObject shown = new GameObject("shown"), go = new GameObject("switches");
			go.SetActive(false);
			go.AddComponent<EnableToggler>().gameObjects.Add(shown);
			// The toggler shows or hides shown when group G is toggled.
			go.GetComponent<EnableToggler>().SwitchGroup = "G";
			Switch sub = go.AddComponent<Switch>();
			sub.IsASubSwitch = sub.signToSwitchToggledEvent = sub.signToCollisionEvent = true;
			sub.SwitchID = "sub";
			sub.OwnGroupID = "S";
			// The sub-switch belongs to group S, acts on group G, and has ID sub.
			sub.EffectGroupID = "G";
			go.SetActive(true);
			EventHub.SwitchToggled(go, "x", "other", false);
			// A toggle to another group leaves shown as it was.
			Assert.True(shown.activeSelf);
			EventHub.SwitchToggled(go, "x", "G", false);
			// A toggle to group G hides shown.
			Assert.False(shown.activeSelf);
			EventHub.SwitchToggled(go, "x", "S", true);
			// A toggle to group S turns the sub-switch on, which toggles G and shows shown again.
			Assert.True(sub.isActive && shown.activeSelf);
			EventHub.SwitchToggled(go, "sub", "S", false);
			// Events carrying the sub-switch's own ID are ignored.
			Assert.True(sub.isActive);
			EventHub.CollisionOccurred(go, "n", "other", null, null);
			Assert.True(sub.isActive);
			EventHub.CollisionOccurred(go, "n", "S", null, null);
			// A collision in another group is ignored. One in group S toggles the sub-switch off
			// and hides shown.
			Assert.False(sub.isActive || shown.activeSelf);
			// SubscribeToEvent returns false for a plain Action.
			Assert.False(EventHub.SubscribeToEvent(new Action(() => { })));
			Assert.Equal(0, Host.ExceptionCount);
		}
	}
}
