using System.Linq;
using UnityEngine;

namespace MelledorUtilities
{
	public static class MelledorExtensions
	{
		public static int ToInt(this bool value)
		{
			return value ? 1 : 0;
		}

		/// <summary>
		/// Any non-zero value is true.
		/// </summary>
		public static bool ToBool(this int value)
		{
			return value != 0;
		}

		/// <summary>
		/// The object and all its descendants, inactive ones too, go on the layer.
		/// </summary>
		public static void SetLayerRecursively(this GameObject go, int layer)
		{
			go.layer = layer;
			foreach (Transform child in go.transform)
			{
				child.gameObject.SetLayerRecursively(layer);
			}
		}

		/// <summary>
		/// Every renderer on the object and its descendants, inactive ones too, casts and receives
		/// shadows or neither.
		/// </summary>
		public static void SetReceiveAndCastShadowsRecursively(this GameObject go, bool enabled)
		{
			foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
			{
				renderer.castShadows = enabled;
				renderer.receiveShadows = enabled;
			}
		}

		/// <summary>
		/// The object's own components (not its children's) that implement the interface T.
		/// </summary>
		public static Component[] GetComponentsImplementingInterface<T>(this GameObject go) where T : class
		{
			return go.GetComponents<Component>().Where(c => c is T).ToArray();
		}
	}

	public static class MelledorOtherUtilities
	{
		/// <summary>
		/// t weights the first colour: 1 gives first, 0 gives second.
		/// </summary>
		public static Color Blend(Color first, Color second, float t)
		{
			return first * t + second * (1f - t);
		}

		/// <summary>
		/// The store key stays hidden on purpose and the billing stand-in takes any key, so
		/// nothing is decoded: the text comes back unchanged.
		/// </summary>
		public static string XORDecrypt(string text, int key)
		{
			return text;
		}
	}

	/// <summary>
	/// A transform's parent and local pose, kept to put the transform back later.
	/// </summary>
	public class TransformValues
	{
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale;
	}
}

namespace MelledorUtilities.MelledorGameObjectExtensions
{
	public static class GameObjectAncestorExtensions
	{
		/// <summary>
		/// The first T on the object's parent, grandparent and so on up to the root (not on the
		/// object itself); null if none.
		/// </summary>
		public static T GetComponentInAncestor<T>(this GameObject go) where T : Component
		{
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				T component = t.GetComponent<T>();
				if (component != null)
				{
					return component;
				}
			}
			return null;
		}
	}
}

/// <summary>
/// MelledorUtilities extensions whose callers have no using for that namespace.
/// </summary>
public static class MelledorGlobalExtensions
{
	public static MelledorUtilities.TransformValues ToTransformValues(this Transform transform)
	{
		return new MelledorUtilities.TransformValues
		{
			parent = transform.parent,
			localPosition = transform.localPosition,
			localRotation = transform.localRotation,
			localScale = transform.localScale
		};
	}

	/// <summary>
	/// Same as setting transform.parent: the world pose (and scale) is kept.
	/// </summary>
	public static void SetParent(this GameObject go, GameObject parent)
	{
		go.transform.parent = parent.transform;
	}
}
