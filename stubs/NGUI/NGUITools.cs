// Stand-in for NGUI, written for this project: the helpers NGUITools, NGUIText and RealTime.
using UnityEngine;

public static class NGUITools
{
	// The first T on the object or above it, active or not.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIText
{
	// "RRGGBB" in upper-case hex, as used in [RRGGBB] color tags.
	public static string EncodeColor(Color c)
	{
		return Channel(c.r) + Channel(c.g) + Channel(c.b);
	}

	static string Channel(float v) { return Mathf.RoundToInt(Mathf.Clamp01(v) * 255f).ToString("X2"); }
}

// Time that runs on while the game is paused (Time.timeScale 0).
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
