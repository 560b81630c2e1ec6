// Stand-in for iTween's iTweenEvent component, written for this project: it holds one tween's kind
// and arguments and starts (Play) or stops (Stop) that tween on its own object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType { MoveTo, RotateAdd }

	public TweenType type = TweenType.MoveTo;
	// The tween's arguments as pairs, kept in arrays so Instantiate copies them; set them with Values.
	public string[] keys = new string[0];
	public object[] values = new object[0];

	readonly List<iTween> m_started = new List<iTween>();

	public Hashtable Values
	{
		get
		{
			Hashtable h = new Hashtable();
			for (int i = 0; i < keys.Length && i < values.Length; i++) if (keys[i] != null) h[keys[i]] = values[i];
			return h;
		}
		set
		{
			List<string> k = new List<string>();
			List<object> v = new List<object>();
			if (value != null) foreach (DictionaryEntry e in value) { k.Add(e.Key.ToString()); v.Add(e.Value); }
			keys = k.ToArray(); values = v.ToArray();
		}
	}

	// Starts the tween (after stopping the one this event started before).
	public void Play()
	{
		Stop();
		Hashtable args = Values;
		string kind = "move", method = "to";
		if (type == TweenType.RotateAdd) { kind = "rotate"; method = "add"; }
		iTween t = iTween.Launch(gameObject, kind, method, args);
		if (t != null) m_started.Add(t);
	}

	// Stops the tweens this event started; the object stays where they left it.
	public void Stop()
	{
		foreach (iTween t in m_started) if (t) t.Dispose();
		m_started.Clear();
	}
}
