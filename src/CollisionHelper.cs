using UnityEngine;

/// <summary>
/// Tells what hit something, for Destructible's damage.
/// </summary>
public static class CollisionHelper
{
	/// <summary>
	/// A wheel of the bike: tagged LeftWheel or RightWheel, or carrying a WheelScript.
	/// </summary>
	public static bool IsWheelCollision (Collision hit)
	{
		return GetWheel(hit) != null || hasWheelTag(hit.gameObject);
	}
	
	/// <summary>
	/// A wheel in a special state: sliding on a rail (WheelScript.onRail).
	/// </summary>
	public static bool IsSpecialCollision (Collision hit)
	{
		WheelScript wheel = GetWheel(hit);
		return wheel != null && wheel.onRail;
	}
	
	private static WheelScript GetWheel (Collision hit)
	{
		if (hit == null)
		{
			return null;
		}
		
		WheelScript wheel = null;
		if (hit.collider != null)
		{
			wheel = hit.collider.GetComponent<WheelScript>();
		}
		if (wheel == null && hit.rigidbody != null)
		{
			wheel = hit.rigidbody.GetComponent<WheelScript>();
		}
		return wheel;
	}
	
	private static bool hasWheelTag (GameObject go)
	{
		return go != null && (go.CompareTag("LeftWheel") || go.CompareTag("RightWheel"));
	}
}
