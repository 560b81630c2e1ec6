using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A string-keyed dictionary Unity can serialize: the pairs live in the subclass's own serialized
/// list, read through KeyValuePairs, and every write of one value goes through SetKeyValuePair. A
/// missing key reads as default(V).
/// </summary>
[Serializable]
public abstract class UnityDictionary<V> : IDictionary<string, V>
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

	public ICollection<string> Keys
	{
		get { return KeyValuePairs.ConvertAll(x => x.Key); }
	}

	public ICollection<V> Values
	{
		get { return KeyValuePairs.ConvertAll(x => x.Value); }
	}

	public int Count
	{
		get { return KeyValuePairs.Count; }
	}

	public bool IsReadOnly
	{
		get { return false; }
	}

	public void Add(string key, V value)
	{
		this[key] = value;
	}

	public void Add(KeyValuePair<string, V> item)
	{
		this[item.Key] = item.Value;
	}

	public bool ContainsKey(string key)
	{
		return KeyValuePairs.Exists(x => x.Key == key);
	}

	public bool Contains(KeyValuePair<string, V> item)
	{
		return KeyValuePairs.Exists(x => x.Key == item.Key && EqualityComparer<V>.Default.Equals(x.Value, item.Value));
	}

	public bool TryGetValue(string key, out V value)
	{
		UnityKeyValuePair<string, V> pair = KeyValuePairs.Find(x => x.Key == key);
		value = pair == null ? default(V) : pair.Value;
		return pair != null;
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

	public bool Remove(KeyValuePair<string, V> item)
	{
		return Contains(item) && Remove(item.Key);
	}

	public void Clear()
	{
		KeyValuePairs = new List<UnityKeyValuePair<string, V>>();
	}

	public void CopyTo(KeyValuePair<string, V>[] array, int arrayIndex)
	{
		foreach (UnityKeyValuePair<string, V> pair in KeyValuePairs)
		{
			array[arrayIndex++] = new KeyValuePair<string, V>(pair.Key, pair.Value);
		}
	}

	public IEnumerator<KeyValuePair<string, V>> GetEnumerator()
	{
		foreach (UnityKeyValuePair<string, V> pair in KeyValuePairs)
		{
			yield return new KeyValuePair<string, V>(pair.Key, pair.Value);
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
