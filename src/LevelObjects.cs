/*
 * Collects the IResettable components under this object once in Start; reset then calls Reset on
 * each one, so reset must not run before Start.
 */
using System.Collections.Generic;
using UnityEngine;
using MelledorUtilities;

public class LevelObjects : MonoBehaviour
{
	List<Transform> directChildren;
	Rigidbody[] rigidbodies;
	
	Vector3[] initialPositions;
	Vector3[] initialRotations;
	
	Resettable[] resettables;
	IResettable[] iResettables;
	
	List <Transform> resettableTransforms;
	
	void Start ()
	{
		iResettables = gameObject.GetInterfacesInChildren<IResettable>(true);
	}
	
	public void reset ()
	{
		foreach (var t in iResettables)
			t.Reset();
	}
}
