// Stand-in for UnitySerializer's transform and game object extensions that the game calls
// (GetAllComponentsInChildren, GetChildByName, GetInterfacesInChildren), written for this project.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TransformExtensions
{
	// Every T on the transform's object and its descendants, inactive ones included.
	public static T[] GetAllComponentsInChildren<T>(this Transform transform)
	{
		if (transform == null) return new T[0];
		return transform.gameObject.GetComponentsInChildren<T>(true);
	}
	public static T[] GetAllComponentsInChildren<T>(this GameObject go)
	{
		if (go == null) return new T[0];
		return go.GetComponentsInChildren<T>(true);
	}

	// The nearest descendant (not the object itself) with that name, inactive ones included; null if none.
	public static GameObject GetChildByName(this GameObject go, string name)
	{
		if (go == null) return null;
		Queue<Transform> queue = new Queue<Transform>();
		foreach (Transform child in go.transform) queue.Enqueue(child);
		while (queue.Count > 0)
		{
			Transform t = queue.Dequeue();
			if (t.name == name) return t.gameObject;
			foreach (Transform child in t) queue.Enqueue(child);
		}
		return null;
	}

	// The components that implement T on the object and its descendants.
	public static T[] GetInterfacesInChildren<T>(this GameObject go, bool includeInactive = false) where T : class
	{
		if (go == null) return new T[0];
		return go.GetComponentsInChildren<Component>(includeInactive).OfType<T>().ToArray();
	}
}
