/*
 * Extension methods that return a component of type T already on the object, or add and return a
 * new one when none is found.
 */
using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform {
	
	public static T GetOrAddComponent<T>(this Component child) where T : Component {
		T result = child.GetComponent<T>();
		if (result == null)
			result = child.gameObject.AddComponent<T>();
		return result;
	}

	public static T GetOrAddComponent<T>(this GameObject go) where T : Component {
		return go.transform.GetOrAddComponent<T>();
	}
}
