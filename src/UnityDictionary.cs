using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A string-keyed dictionary Unity can serialize: the pairs live in the subclass's own serialized
/// list, read through KeyValuePairs, and every write of one value goes through SetKeyValuePair. A
/// missing key reads as default(V).
/// </summary>
[Serializable]
public abstract class UnityDictionary<V>
{
	protected abstract List<UnityKeyValuePair<string, V>> KeyValuePairs { get; set; }

	protected abstract void SetKeyValuePair(string k, V v);

	public V this[string key]
	{
		get
		{
			UnityKeyValuePair<string, V> pair = KeyValuePairs.Find(x => x.Key == key);
			return pair == null ? default(V) : pair.Value;
		}
		set
		{
			SetKeyValuePair(key, value);
		}
	}

	public int Count
	{
		get { return KeyValuePairs.Count; }
	}

	public bool ContainsKey(string key)
	{
		return KeyValuePairs.Exists(x => x.Key == key);
	}

	/// <summary>
	/// KeyValuePairs may hand out a copy, so the shortened list is written back through it.
	/// </summary>
	public bool Remove(string key)
	{
		List<UnityKeyValuePair<string, V>> pairs = KeyValuePairs;
		int index = pairs.FindIndex(x => x.Key == key);
		if (index == -1)
		{
			return false;
		}
		pairs.RemoveAt(index);
		KeyValuePairs = pairs;
		return true;
	}
}
