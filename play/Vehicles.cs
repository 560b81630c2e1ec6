// The vehicle prefabs, one per VehicleData vehicle, registered under the vehicle's id: the bike's
// body with its paintable renderer, the rider, the axels, joints and wheels BikeControl holds.
using System.Collections.Generic;
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class Vehicles
	{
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
			Add<BikeControl>(bike, b =>
			{
				GameObject bodyRoot = Obj("BodyRoot", bike);
				b.root = bike.transform;
				b.bodyRoot = bodyRoot.transform;
				MeshRenderer body = Child<MeshRenderer>(bodyRoot, "Body", r => r.sharedMaterials = new[] { new Material((Shader)null) { name = "bikebodypaint_" + id } });
				b.paintableParts = new List<Renderer> { body };
				b.driver = Rider(bodyRoot);
				b.head = b.driver.Find("Armature/body_groin/Head");
				b.exhaust = Obj("Exhaust", bodyRoot).transform;
				b.bodyColliderRootGo = Obj("BodyColliders", bodyRoot);
				b.backSuspensionJoint = Obj("BackSuspensionJoint", bodyRoot).transform;
				b.frontSuspensionJoint = Obj("FrontSuspensionJoint", bodyRoot).transform;
				b.leftHorizontalAxel = Body(bike, "LeftHorizontalAxel");
				b.leftVerticalAxel = Body(bike, "LeftVerticalAxel");
				b.rightHorizontalAxel = Body(bike, "RightHorizontalAxel");
				b.rightVerticalAxel = Body(bike, "RightVerticalAxel");
				b.leftWheelFixedJoint = Obj("LeftWheelFixedJoint", bike).transform;
				b.rightWheelFixedJoint = Obj("RightWheelFixedJoint", bike).transform;
				b.leftWheel = Wheel(bike, "LeftWheel");
				b.rightWheel = Wheel(bike, "RightWheel");
			});
			return bike;
		}

		// NewtonBehavior finds its groin under "Armature" and its head by the "DriverHead" tag.
		static Transform Rider(GameObject bodyRoot)
		{
			GameObject driver = Obj("Driver", bodyRoot);
			Add<Animator>(driver);
			Add<NewtonBehavior>(driver);
			GameObject head = Obj("Head", Obj("body_groin", Obj("Armature", driver)));
			head.tag = "DriverHead";
			Add<SphereCollider>(head);
			Add<Rigidbody>(head);
			return driver.transform;
		}

		// A jointed rigid body: an axel, or a wheel's drive.
		static Transform Body(GameObject bike, string name)
		{
			GameObject go = Obj(name, bike);
			Add<Rigidbody>(go);
			Add<ConfigurableJoint>(go);
			return go.transform;
		}

		static Transform Wheel(GameObject bike, string name)
		{
			Transform wheel = Body(bike, name);
			wheel.tag = name;
			Add<SphereCollider>(wheel.gameObject);
			Obj("crushing detector", wheel.gameObject);
			return wheel;
		}
	}
}
