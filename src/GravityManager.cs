using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points Physics.gravity the level's way at gravityMagnitude, and every physics step pulls the
/// bodies of each registered SpecialGravityObject (whose own gravity is off) its own way at the
/// same magnitude.
/// </summary>
public class GravityManager : Singleton<GravityManager>
{
	public float gravityMagnitude = 9.81f;

	private List<SpecialGravityObject> m_specialGravityObjects = new List<SpecialGravityObject>();

	public void InitGravity(GravityDirection direction, float magnitude)
	{
		gravityMagnitude = magnitude;
		ChangeGravity(direction);
	}

	public void ChangeGravity(GravityDirection direction)
	{
		Physics.gravity = DirectionVector(direction) * gravityMagnitude;
	}

	public void AddNewSpecialGravityObject(SpecialGravityObject specialGravityObject)
	{
		if (!m_specialGravityObjects.Contains(specialGravityObject))
		{
			m_specialGravityObjects.Add(specialGravityObject);
		}
	}

	public void RemoveSpecialGravityObject(SpecialGravityObject specialGravityObject)
	{
		m_specialGravityObjects.Remove(specialGravityObject);
	}

	void FixedUpdate()
	{
		foreach (SpecialGravityObject specialGravityObject in m_specialGravityObjects)
		{
			Vector3 gravity = DirectionVector(specialGravityObject.gravity) * gravityMagnitude;
			foreach (Rigidbody body in specialGravityObject.cachedRigidbodies)
			{
				// A cached body may have been destroyed since.
				if (body != null)
				{
					body.AddForce(gravity, ForceMode.Acceleration);
				}
			}
		}
	}

	static Vector3 DirectionVector(GravityDirection direction)
	{
		switch (direction)
		{
		case GravityDirection.Up:
			return Vector3.up;
		case GravityDirection.Left:
			return Vector3.left;
		case GravityDirection.Right:
			return Vector3.right;
		default:
			return Vector3.down;
		}
	}
}
