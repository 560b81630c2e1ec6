using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Acts on every collider under this object (the bike's body colliders). onCollidersEnabled runs
/// when ExecuteAction leaves the colliders colliding, so ignore pairs can be applied again.
/// </summary>
public class ColliderUtility : MonoBehaviour
{
	public List<EventDelegate> onCollidersEnabled = new List<EventDelegate>();
	
	private Collider[] cachedColliders_m;
	
	public Collider[] cachedColliders
	{
		get
		{
			if (cachedColliders_m == null)
			{
				cachedColliders_m = GetComponentsInChildren<Collider>(true);
			}
			return cachedColliders_m;
		}
	}
	
	void Awake ()
	{
		cachedColliders_m = GetComponentsInChildren<Collider>(true);
	}
	
	/// <summary>
	/// Ignores (or stops ignoring) collisions between these colliders and every collider under
	/// other.
	/// </summary>
	public void IgnoreCollisions (bool ignore, Transform other)
	{
		if (other == null)
		{
			return;
		}
		
		Collider[] otherColliders = other.GetComponentsInChildren<Collider>(true);
		foreach (Collider c in cachedColliders)
		{
			foreach (Collider o in otherColliders)
			{
				if (c != null && o != null && c != o)
				{
					Physics.IgnoreCollision(c, o, ignore);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs action on every collider; collidersEnabled true means they collide afterwards, and then
	/// onCollidersEnabled runs.
	/// </summary>
	public void ExecuteAction (Action<Collider> action, bool collidersEnabled)
	{
		foreach (Collider c in cachedColliders)
		{
			if (c != null)
			{
				action(c);
			}
		}
		
		if (collidersEnabled)
		{
			EventDelegate.Execute(onCollidersEnabled);
		}
	}
}
