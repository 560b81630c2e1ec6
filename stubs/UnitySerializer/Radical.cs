// Stand-in for UnitySerializer's Radical helpers that the game calls (FindIndex, MaxBy, MinBy,
// GetInterfaces, FirstAncestorOfType), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Radical
{
	// Index of the first item that matches, or -1.
	public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
	{
		if (source == null) return -1;
		int i = 0;
		foreach (T item in source)
		{
			if (predicate(item)) return i;
			i++;
		}
		return -1;
	}

	// The first item with the greatest (or least) key; default when there are none. Not extension
	// methods, so they never clash with System.Linq's MaxBy and MinBy.
	public static T MaxBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector) { return Best(source, selector, 1); }
	public static T MinBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector) { return Best(source, selector, -1); }

	static T Best<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, int sign)
	{
		Comparer<TKey> comparer = Comparer<TKey>.Default;
		T best = default(T);
		TKey bestKey = default(TKey);
		bool any = false;
		if (source == null) return best;
		foreach (T item in source)
		{
			TKey key = selector(item);
			if (!any || comparer.Compare(key, bestKey) * sign > 0) { best = item; bestKey = key; any = true; }
		}
		return best;
	}

	// The object's components that implement T (the object itself only, disabled ones included).
	public static T[] GetInterfaces<T>(this GameObject go) where T : class
	{
		if (go == null) return new T[0];
		return go.GetComponents<Component>().OfType<T>().ToArray();
	}

	// The first T on the object's parent, grandparent and so on up to the root; null if none.
	public static T FirstAncestorOfType<T>(this GameObject go) where T : class
	{
		if (go == null) return null;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
		{
			T found = t.gameObject.GetComponents<Component>().OfType<T>().FirstOrDefault();
			if (found != null) return found;
		}
		return null;
	}
}
