// The vehicle prefabs, one per VehicleData vehicle, registered under the vehicle's id: the bike's
// body with its paintable renderer, the rider, the axels, joints, wheels and suspension BikeControl
// holds, and the stunt, gravity, wheel, crush and head parts a level rides with (the garage strips
// them).
using System.Collections.Generic;
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class Vehicles
	{
		// Half the wheelbase BikeControl's lean torque is scaled to.
		const float HalfBase = 3.425f;

		public static void Register()
		{
			foreach (Vehicle v in VehicleData.vehicles)
			{
				string id = v.id;
				Host.RegisterPrefab(id, () => Bike(id));
			}
		}

		static GameObject Bike(string id)
		{
			GameObject bike = Obj(id);
			Add<Rigidbody>(bike);
			Add<SpecialGravityObject>(bike);
			Add<BikeControl>(bike, b =>
			{
				GameObject bodyRoot = Obj("BodyRoot", bike);
				b.root = bike.transform;
				b.bodyRoot = bodyRoot.transform;
				MeshRenderer body = Child<MeshRenderer>(bodyRoot, "Body", r => r.sharedMaterials = new[] { new Material((Shader)null) { name = "bikebodypaint_" + id } });
				b.paintableParts = new List<Renderer> { body };
				b.driver = Rider(bodyRoot);
				b.head = b.driver.Find("Armature/body_groin/Head");
				b.exhaust = Child<ParticleSystem>(bodyRoot, "Exhaust").transform;
				b.bodyColliderRootGo = Obj("BodyColliders", bodyRoot);
				b.backSuspensionJoint = At(Obj("BackSuspensionJoint", bodyRoot), -2f, 1.5f);
				b.frontSuspensionJoint = At(Obj("FrontSuspensionJoint", bodyRoot), 2f, 1.5f);
				b.backSuspension = Obj("BackSuspension", bodyRoot).transform;
				b.frontSuspension = Obj("FrontSuspension", bodyRoot).transform;
				b.leftHorizontalAxel = Body(bike, "LeftHorizontalAxel", -HalfBase);
				b.leftVerticalAxel = Body(bike, "LeftVerticalAxel", -HalfBase);
				b.rightHorizontalAxel = Body(bike, "RightHorizontalAxel", HalfBase);
				b.rightVerticalAxel = Body(bike, "RightVerticalAxel", HalfBase);
				b.leftWheelFixedJoint = At(Obj("LeftWheelFixedJoint", bike), -HalfBase, 0f);
				b.rightWheelFixedJoint = At(Obj("RightWheelFixedJoint", bike), HalfBase, 0f);
				b.leftWheel = Wheel(bike, "LeftWheel", -HalfBase);
				b.rightWheel = Wheel(bike, "RightWheel", HalfBase);
				b.bodyRotateTargetVelocity = 5f;
			});
			Add<BikeStunts>(bike, s => s.followingTextPrefab = FollowingText());
			Add<AudioSource>(bike, a => a.playOnAwake = false);
			Add<BikeAudioManager>(bike, a => a.idle = Clip("idle"));
			return bike;
		}

		static Transform At(GameObject go, float x, float y)
		{
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go.transform;
		}

		// NewtonBehavior finds its groin under "Armature" and its head by the "DriverHead" tag. The
		// head's hits go up to the rider's RagdollAudioManager.
		static Transform Rider(GameObject bodyRoot)
		{
			GameObject driver = Obj("Driver", bodyRoot);
			Add<Animator>(driver);
			Add<NewtonBehavior>(driver);
			Add<RagdollAudioManager>(driver);
			GameObject head = Obj("Head", Obj("body_groin", Obj("Armature", driver)));
			head.tag = "DriverHead";
			Add<SphereCollider>(head);
			Add<Rigidbody>(head);
			Add<HeadScript>(head);
			Add<SendMessageUpwardsConditional>(head, s => { s.condition = SendMessageUpwardsConditional.TriggerCondition.OnCollisionEnter; s.sendCollisionAsArgument = true; });
			return driver.transform;
		}

		// A jointed rigid body: an axel, or a wheel's drive.
		static Transform Body(GameObject bike, string name, float x)
		{
			GameObject go = Obj(name, bike);
			Add<Rigidbody>(go);
			Add<ConfigurableJoint>(go);
			return At(go, x, 0f);
		}

		static Transform Wheel(GameObject bike, string name, float x)
		{
			Transform wheel = Body(bike, name, x);
			wheel.tag = name;
			Add<SphereCollider>(wheel.gameObject);
			Add<WheelScript>(wheel.gameObject);
			GameObject crush = Obj("crushing detector", wheel.gameObject);
			Add<SphereCollider>(crush, c => c.isTrigger = true);
			Add<CrushDetection>(crush);
			return wheel;
		}

		// The flip and wheelie text BikeStunts pops up over the rider.
		static FollowingText FollowingText()
		{
			GameObject go = Obj("FollowingText");
			DynamicText text = Add<DynamicText>(go, d => d.mainText = Add<TextMesh>(go));
			return Add<FollowingText>(go, f => f.dynamicText = text);
		}
	}
}
