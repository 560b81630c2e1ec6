using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A string-keyed dictionary Unity can serialize: the pairs live in the subclass's own serialized
/// list, read through KeyValuePairs, and every write of one value goes through SetKeyValuePair.
/// </summary>
[Serializable]
public abstract class UnityDictionary<V>
{
	protected abstract List<UnityKeyValuePair<string, V>> KeyValuePairs { get; set; }

	protected abstract void SetKeyValuePair(string k, V v);
}
