/*
 * Concrete UnityDictionary for UnityEngine.Object values. Its entries are kept in a public
 * List<ObjectKvp> field, and the two overrides read, replace and edit that list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public sealed class ObjectKvp : UnityNameValuePair<UnityEngine.Object>
{
	/// <summary>
	/// Storage for Value; the base constructor's Value assignment lands here through the override.
	/// </summary>
	public UnityEngine.Object value;

	public override UnityEngine.Object Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}

	public ObjectKvp(string key, UnityEngine.Object value) : base(key, value) { }
}

[Serializable]
public class ObjectDictionary : UnityDictionary<UnityEngine.Object>
{
	public List<ObjectKvp> values;

	protected override List<UnityKeyValuePair<string, UnityEngine.Object>> KeyValuePairs
	{
		get
		{
			// Builds a new base-typed list on each read, so adding to or removing from the
			// returned list leaves values unchanged.
			return values.ConvertAll(x => (UnityKeyValuePair<string, UnityEngine.Object>)x);
		}
		set
		{
			// A null assignment clears the entries to an empty list instead of leaving values
			// null.
			if (value == null)
			{
				values = new List<ObjectKvp>();
				return;
			}
			values = value.ConvertAll<ObjectKvp>(x => new ObjectKvp(x.Key, x.Value));
		}
	}

	protected override void SetKeyValuePair(string k, UnityEngine.Object v)
	{
		// Keys are matched with ==. For an existing key, a null v removes the entry and any other
		// v replaces it; a missing key is appended even when v is null.
		int i = values.FindIndex(x => x.Key == k);
		if (i != -1)
		{
			if (v == null)
				values.RemoveAt(i);
			else
				values[i] = new ObjectKvp(k, v);
		}
		else
			values.Add(new ObjectKvp(k, v));
	}
}
