// The level's objects under "PhysicsObjects" (LevelObjects resets every IResettable there on a
// restart), one of each kind and wired as the level editor would, and the resources they load by
// name (the PhysicMaterials of PhysicsObject, Destructible's "breakParticleSystem"). The TNTs,
// the crate and the planet stand apart (x 59..62 and 200) so that explosions and pulls reach only
// what is moved there.
using System;
using System.Collections.Generic;
using System.Reflection;
using EventManagement;
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class LevelObjectsContent
	{
		public static void Register()
		{
			foreach (string m in new[] { "Glass", "Ice", "Metal", "Stone", "Wood" })
				Host.RegisterResource(m, () => new PhysicMaterial(m));
			Host.RegisterPrefab("breakParticleSystem", () => Add<ParticleSystemRenderer>(Add<ParticleSystem>(Obj("breakParticleSystem")).gameObject).gameObject);
		}

		// Collected, it turns gravity (and the camera) up.
		public static void GravityApple(GameObject collectables)
		{
			GameObject a = Obj("GravityApple", collectables);
			Add<SphereCollider>(a, c => c.isTrigger = true);
			Add<CollectableApple>(a, c => { c.kind = CollectableApple.Kind.GravityApple; c.gravityDirection = GravityDirection.Up; });
		}

		public static void Make(GameObject p)
		{
			// The crusher, looping from (-10, 0) up to (-10, 6) and back.
			GameObject platform = At(Obj("MovingPlatform", p), -10f, 0f), points = Obj("PlatformPoints", p);
			platform.tag = "MovingPlatform";
			Add<BoxCollider>(platform);
			At(Obj("P1", points), -10f, 6f);
			At(Obj("P2", points), -10f, 0f);
			Add<MovingPlatfrom>(platform, m => { m.movingSpeed = 3f; m.easyOutMode = "linear"; m.pointParent = points.transform; m.movingObject = platform.transform; });

			// Switches: the Notifier's hits (group "Hit") and the Switch's events toggle the sub-switch,
			// whose group "Lamp" shows or hides the Lamp; the Lamp's EnableNotifier (group "LampOn")
			// the Bridge.
			Trigger(Child<CollisionNotifier>(p, "Notifier", n => { n.collisionNotifierID = "Notifier"; n.effectGroupID = "Hit"; n.singleShot = false; }));
			Switch sw = Child<Switch>(p, "Switch", s => { s.SwitchID = "Switch"; s.EffectGroupID = "Hit"; });
			Child<Switch>(p, "SubSwitch", s => { s.SwitchID = "SubSwitch"; s.IsASubSwitch = s.signToSwitchToggledEvent = s.signToCollisionEvent = true; s.OwnGroupID = "Hit"; s.EffectGroupID = "Lamp"; });
			GameObject lamp = Obj("Lamp", p), bridge = Obj("Bridge", p);
			Add<EnableNotifier>(lamp, n => { n.SwitchID = "Lamp"; n.GroupID = "LampOn"; });
			Add<BoxCollider>(bridge);
			lamp.SetActive(false);
			bridge.SetActive(false);
			Child<EnableToggler>(p, "Toggler", t => { t.SwitchGroup = "Lamp"; t.gameObjects.Add(lamp); });
			Child<EnableToggler>(p, "BridgeToggler", t => { t.SwitchGroup = "LampOn"; t.gameObjects.Add(bridge); });

			// TNT (and TNT2 a unit away, for the chain) by a crate.
			TNT tnt = Tnt(p, "TNT", 60f);
			Tnt(p, "TNT2", 59f);
			Add<Destructible>(Breakable(p, "Crate", 62f));

			// The Detector (single shot) toggles the Switch and sets the TNT off.
			Trigger(Child<CollisionDetector>(p, "Detector", d => { d.activatableScripts = new List<IActivatable> { sw, tnt }; d.methodNames.AddRange(new[] { "Toggle", "Activate" }); }));

			// The button, pushed down past 0.2, activates the door's Switch; its SendMessage reaches
			// the Slidedoor on the same object, which slides the Door to DoorOpen and back.
			GameObject slide = Obj("Slidedoor", p), door = Obj("Door", slide), open = At(Obj("DoorOpen", slide), 0f, 4f);
			Switch doorSwitch = Add<Switch>(slide, s => { s.SwitchID = "Door"; s.EffectGroupID = "Door"; });
			door.tag = "Slidedoor";
			Add<BoxCollider>(door);
			Add<BoxCollider>(open);
			Add<Slidedoor>(slide, d => { d.door = door.transform; d.destination = open.transform; d.movingSpeed = 2f; d.easetype = "linear"; });
			GameObject button = Obj("PressableButton", p), stand = Obj("Stand", button), top = At(Obj("ButtonTop", button), 0f, 1f);
			Add<BoxCollider>(stand);
			Add<BoxCollider>(top);
			Add<PressableButton>(button, b =>
			{
				b.button = top.transform;
				b.stand = stand.transform;
				b.buttonRigidbody = Add<Rigidbody>(top);
				b.buttonJoint = Add<ConfigurableJoint>(top, j => j.connectedBody = button.GetComponent<Rigidbody>());
				b.buttonTreshold = 0.2f;
				b.newPressTimeThreshold = 1f;
				b.objectsToActivate = new List<MonoBehaviour> { doorSwitch };
			});

			Add<BoxCollider>(Child<SpikeBehaviour>(p, "Spikes").gameObject);
			GameObject water = Obj("Water", p);
			Add<MeshRenderer>(water, r => r.sharedMaterial = new Material((Shader)null));
			Trigger(Add<Water>(water, w => { w.waterDrag = w.waterAngularDrag = 4f; w.upwardsForce = 15f; w.textureFlowingSpeed = new Vector2(0.5f, 0f); }));
			GameObject planet = At(Obj("Planet", p), 200f, 0f);
			Add<SphereCollider>(planet);
			Add<Rigidbody>(planet, r => r.isKinematic = true);
			Add<Planet>(planet, g => { g.range = 10f; g.gravityMagnitude = -10f; g.rotateVelocity = new Vector3(0f, 0f, 30f); });
			// Its up points along +x.
			Trigger(Child<RepelObjects>(p, "Repel", r => { r.force = 50f; r.transform.rotation = Quaternion.Euler(0f, 0f, -90f); }));
			GameObject stone = Obj("Stone", Obj("TorqueStone", p));
			Add<SphereCollider>(stone);
			Add<Rigidbody>(stone);
			Add<TorqueStoneBehaviour>(stone, s => s.ANGULARVELOCITY = 3f);

			// The trigger zone: the first "RightWheel" to enter hides the (hovering) Wall, shows the
			// Ramp and activates the Switch.
			GameObject wall = Obj("Wall", p), ramp = Obj("Ramp", p);
			Add<BoxCollider>(wall);
			Add<Hovering>(wall);
			Add<BoxCollider>(ramp);
			ramp.SetActive(false);
			TriggerEvent te = Trigger(Child<TriggerEvent>(p, "TriggerZone"));
			TriggerCondition tc = te.triggerConditionContainer.condition;
			tc.triggererType = TriggerEvent.TIGGERERTYPE.TAGEDOBJECT;
			tc.triggererTag = "RightWheel";
			te.addEvent();
			te.addEvent();
			List<TriggeredEvent> events = te.triggeredEvents;
			events[0].init(te).eventTarget = wall;
			// What the editor records (TriggeredEvent.Awake at edit time): the Wall starts shown.
			typeof(TriggeredEvent).GetField("eventTargetEnabled", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(events[0], true);
			events[1].eventType = TriggerEvent.EVENTTYPE.ENABLE;
			events[1].eventTarget = ramp;
			events[2].eventType = TriggerEvent.EVENTTYPE.FUNCTION;
			events[2].eventTarget = sw.gameObject;
			events[2].eventTargetComponent = sw;
			events[2].targetFunctionPopID = Array.FindIndex(typeof(Switch).GetMethods(BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance), m => m.Name == "Activate");
		}

		static GameObject At(GameObject go, float x, float y)
		{
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		// The component's object gets a trigger collider.
		static T Trigger<T>(T c) where T : Component
		{
			Add<BoxCollider>(c.gameObject, b => b.isTrigger = true);
			return c;
		}

		// A wooden destructible's object: collider and sprite.
		static GameObject Breakable(GameObject p, string name, float x)
		{
			GameObject go = At(Obj(name, p), x, 0f);
			Add<BoxCollider>(go);
			Add<SpriteRenderer>(go, r => r.sharedMaterial = new Material((Shader)null) { mainTexture = new Texture2D(1, 1) });
			return go;
		}

		// Its explosion particles, a kill radius of 5 and a wobble when it is about to go off.
		static TNT Tnt(GameObject p, string name, float x)
		{
			GameObject go = Breakable(p, name, x);
			Child<ParticleSystem>(go, "Explosion");
			return Add<TNT>(go, t =>
			{
				t.killRadius = 5f;
				t.spriteRenderer = go.GetComponent<SpriteRenderer>();
				t.aboutToExplodeAnimation = Add<iTweenEvent>(go, e => { e.type = iTweenEvent.TweenType.RotateAdd; e.Values = iTween.Hash("amount", new Vector3(0f, 0f, 10f), "time", 0.1f, "looptype", "pingPong"); });
			});
		}
	}
}
