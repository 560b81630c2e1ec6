// Stand-in for Unity 4's physics components, written for this project. Plain: bodies, colliders and
// joints hold what the code sets and give it back; nothing integrates or collides. AddForce and
// AddTorque change the velocities by ForceMode. Collisions and triggers come from Host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the values of Unity 4's physics components, records ignored collider and layer pairs
	/// for Host's contact reports, and answers raycasts and sphere overlaps from Host's pressed
	/// collider and object positions.
	/// </summary>
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None, Interpolate }
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePosition = 14, FreezeRotation = 112
	}
	public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }
	[Flags] public enum JointDriveMode { None = 0, Velocity = 2 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		// A property, as in the engine (TriggeredEvent reaches it through get_ and set_isKinematic).
		public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
		bool m_isKinematic;
		public float maxAngularVelocity = 7f;
		public Vector3 centerOfMass;
		public Vector3 inertiaTensor = Vector3.one;
		public RigidbodyInterpolation interpolation;
		public RigidbodyConstraints constraints;
		public bool detectCollisions = true;
		bool m_sleeping;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		static Vector3 Change(Vector3 v, ForceMode mode, float mass)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return v * (dt / Mathf.Max(mass, 1e-7f));
				case ForceMode.Acceleration: return v * dt;
				case ForceMode.Impulse: return v / Mathf.Max(mass, 1e-7f);
				default: return v;
			}
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { velocity += Change(force, mode, mass); m_sleeping = false; } }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			// Torque is scaled by mass here, as a force is, unlike Unity, where the inertia tensor
			// sets how torque changes the angular velocity.
			angularVelocity += Change(torque, mode, mass);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			m_sleeping = false;
		}
		public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
		// The usual falloff: full force at the centre, none at the radius, pushing away from the centre.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = worldCenterOfMass - from;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 0f ? d / dist : Vector3.up) * explosionForce * scale, mode);
		}
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { m_sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { m_sleeping = false; }
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one; }
	public class SphereCollider : Collider { public float radius = 0.5f; }

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	// What OnCollision* receives: the other object as seen from the receiver.
	public class Collision
	{
		public Vector3 relativeVelocity;
		public Rigidbody rigidbody;
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Transform transform { get { return collider != null ? collider.transform : rigidbody != null ? rigidbody.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : rigidbody != null ? rigidbody.gameObject : null; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		static readonly HashSet<long> s_ignoredPairs = new HashSet<long>();
		static readonly HashSet<int> s_ignoredLayers = new HashSet<int>();

		internal static void Reset() { gravity = new Vector3(0f, -9.81f, 0f); s_ignoredPairs.Clear(); s_ignoredLayers.Clear(); }

		static long Key(int a, int b) { return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a; }
		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			long k = Key(collider1.GetInstanceID(), collider2.GetInstanceID());
			if (ignore) s_ignoredPairs.Add(k); else s_ignoredPairs.Remove(k);
		}
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int k = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) s_ignoredLayers.Add(k); else s_ignoredLayers.Remove(k);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_ignoredLayers.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2)); }

		// True when the engine would not report contact between the two colliders.
		internal static bool Ignored(Collider a, Collider b)
		{
			if (a == null || b == null) return false;
			return s_ignoredPairs.Contains(Key(a.GetInstanceID(), b.GetInstanceID())) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
		}

		// A ray hits the collider of the object the player is pressing on (Host's tap), if any.
		internal static bool RaycastCollider(Collider only, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Collider c = Host.PressedCollider;
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (only != null && c != only)) return false;
			hit.collider = c;
			return true;
		}
		static bool Raycast(out RaycastHit hit, int layerMask)
		{
			bool ok = RaycastCollider(null, out hit);
			return ok && ((1 << hit.collider.gameObject.layer) & layerMask) != 0;
		}
		/// <summary>
		/// This stub ignores the ray and the distance: only the collider under Host's tap can be
		/// hit, and only when its layer is in the default mask, unlike Unity, which casts along the
		/// ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(out hitInfo, DefaultRaycastLayers); }

		// The colliders whose position lies inside the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return World.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
				.Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
		}
	}

	[Serializable]
	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring;
		public float positionDamper;
		public float maximumForce;
		public override string ToString() { return "(" + mode + ", spring " + Mathf.Format(positionSpring, "F1") + ", damper " + Mathf.Format(positionDamper, "F1") + ", maximumForce " + Mathf.Format(maximumForce, "F2") + ")"; }
	}
	[Serializable]
	public struct SoftJointLimit
	{
		public float limit;
		public float spring;
		public float damper;
		public float bounciness;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 axis = Vector3.right;
		public float breakForce = Mathf.Infinity;
		public float breakTorque = Mathf.Infinity;
	}
	public class HingeJoint : Joint
	{
	}
	public class CharacterJoint : Joint
	{
	}
	public class FixedJoint : Joint { }
	public class ConfigurableJoint : Joint
	{
		public Vector3 secondaryAxis = Vector3.up;
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public SoftJointLimit linearLimit;
		public JointDrive angularYZDrive;
		public Vector3 targetAngularVelocity;
	}
}
