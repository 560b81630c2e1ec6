// Stand-in for the iTween tweening library (iTween, its EaseType and LoopType), written for this
// project: a tween is an iTween component on its target that runs in Update on the engine's clock
// (real time with "ignoretimescale"), applies its value every frame, calls its callbacks by name with
// SendMessage and destroys itself when done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// There is no punch member, and the string "punch" gives linear here, while iTween's EaseType
	/// has punch.
	/// </summary>
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic
	}
	/// <summary>
	/// There is no loop member, and "loop" given as a string falls back to none. In iTween,
	/// LoopType.loop restarts the tween from its start at the end of each round.
	/// </summary>
	public enum LoopType { none, pingPong }

	const EaseType DefaultEase = EaseType.easeOutExpo;
	const float DefaultTime = 1f;
	const float Eps = 1e-5f;
	static readonly List<iTween> s_all = new List<iTween>();

	// The "name" argument, for StopByName and for callers looking for a tween of theirs.
	public string _name = "";

	Hashtable m_args;
	string m_kind = "", m_method = "";	// kind: move, rotate, scale or value; method: to or add
	EaseType m_ease = DefaultEase;
	LoopType m_loop;
	float m_time = DefaultTime, m_delay, m_waited, m_elapsed;
	bool m_realTime, m_local, m_begun, m_done, m_paused, m_reverse;
	Space m_space = Space.Self;
	Vector3 m_start, m_end, m_last;
	object m_from, m_to, m_value;

	#region public calls

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		if (args == null) return h;
		// With an odd number of arguments this logs an error and keeps the complete pairs, while
		// iTween's Hash logs an error and returns null.
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: an odd number of arguments; the last one is ignored");
		for (int i = 0; i + 1 < args.Length; i += 2)
			if (args[i] != null) h[args[i]] = args[i + 1];
		return h;
	}

	// "from"/"to" (float, Vector2, Vector3, Color or Rect); "onupdate" gets the current value.
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", "to", args); }
	// "position" (Vector3 or Transform) or "x"/"y"/"z"; world position unless "islocal".
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", "to", args); }
	// "rotation" (Euler Vector3, Quaternion or Transform) or "x"/"y"/"z"; each angle takes the short way.
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", "to", args); }
	// "amount" (Euler Vector3) or "x"/"y"/"z", added with Transform.Rotate in "space" (Self by default).
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "rotate", "add", args); }
	// "scale" (Vector3 or Transform) or "x"/"y"/"z"; always the local scale.
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", "to", args); }

	// Moves current toward target by speed * deltaTime of the remaining difference (never past it).
	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		// Clamp01 stops the step at the target when speed * deltaTime exceeds 1: speed 30 at
		// deltaTime 0.05 gives 1.5, clamped to 1, so the value moves the whole way. iTween adds
		// (target - current) * speed * deltaTime unclamped and can overshoot.
		return currentValue + (targetValue - currentValue) * Mathf.Clamp01(speed * Time.deltaTime);
	}

	public static void Stop(GameObject target) { Stop(target, false); }
	public static void Stop(GameObject target, bool includechildren)
	{
		if (target == null) return;
		iTween[] tweens = includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>();
		foreach (iTween t in tweens) t.Dispose();
	}
	public static void StopByName(string name)
	{
		foreach (iTween t in Live().Where(t => t._name == name).ToList()) t.Dispose();
	}
	public static void Pause(GameObject target) { foreach (iTween t in On(target)) t.m_paused = true; }
	public static void Resume(GameObject target) { foreach (iTween t in On(target)) t.m_paused = false; }
	// Tweens on the object that are still running, paused or waiting for their delay.
	public static int Count(GameObject target) { return On(target).Count(); }

	#endregion

	#region setup

	static IEnumerable<iTween> Live()
	{
		s_all.RemoveAll(t => !t);
		return s_all.Where(t => !t.m_done);
	}
	static IEnumerable<iTween> On(GameObject target)
	{
		if (target == null) return new iTween[0];
		return target.GetComponents<iTween>().Where(t => !t.m_done && t.m_args != null);
	}

	internal static iTween Launch(GameObject target, string kind, string method, Hashtable args)
	{
		if (target == null) { Debug.LogError("iTween: the target is null"); return null; }
		Hashtable copy = new Hashtable();
		if (args != null)
			foreach (DictionaryEntry e in args) copy[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.Setup(kind, method, copy);
		return t;
	}

	void Setup(string kind, string method, Hashtable args)
	{
		m_kind = kind; m_method = method; m_args = args;
		_name = args["name"] as string ?? "";
		m_ease = ParseEase(args["easetype"]);
		m_loop = ParseLoop(args["looptype"]);
		m_time = ToFloat(args["time"], DefaultTime);
		m_delay = ToFloat(args["delay"], 0f);
		m_realTime = ToBool(args["ignoretimescale"], false);
		m_local = ToBool(args["islocal"], false);
		if (args["space"] is Space) m_space = (Space)args["space"];
		s_all.Add(this);
	}

	static float ToFloat(object o, float def)
	{
		if (o is float) return (float)o;
		if (o is IConvertible && !(o is bool))
		{
			try { return Convert.ToSingle(o, CultureInfo.InvariantCulture); } catch { return def; }
		}
		return def;
	}
	static bool ToBool(object o, bool def)
	{
		if (o is bool) return (bool)o;
		bool b;
		return o is string && bool.TryParse((string)o, out b) ? b : def;
	}
	static EaseType ParseEase(object o)
	{
		if (o is EaseType) return (EaseType)o;
		string s = o as string;
		if (o == null || (s != null && s.Trim().Length == 0)) return DefaultEase;
		EaseType e;
		if (s != null && Enum.TryParse(s.Trim(), true, out e) && Enum.IsDefined(typeof(EaseType), e)) return e;
		return EaseType.linear;
	}
	static LoopType ParseLoop(object o)
	{
		if (o is LoopType) return (LoopType)o;
		LoopType l;
		return o is string && Enum.TryParse(((string)o).Trim(), true, out l) && Enum.IsDefined(typeof(LoopType), l) ? l : LoopType.none;
	}

	#endregion

	#region running

	void Start()
	{
		// A copy made by Instantiate has no arguments: it has nothing to do.
		if (m_args == null) { Destroy(this); return; }
		if (m_delay <= 0f && !m_done) Begin();
	}

	void Update()
	{
		if (m_args == null || m_done || m_paused) return;
		float dt = m_realTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_begun)
		{
			m_waited += dt;
			if (m_waited + Eps < m_delay) return;
			dt = Math.Max(0f, m_waited - m_delay);
			Begin();
			if (m_done) return;
		}
		Tick(dt);
	}

	void OnDestroy() { m_done = true; s_all.Remove(this); }

	internal void Dispose()
	{
		m_done = true;
		if (!this) return;
		s_all.Remove(this);
		Destroy(this);
	}

	void Begin()
	{
		m_begun = true;
		// The newer tween of a kind wins over an older one on the same object; value tweens run side by side.
		if (m_kind != "value")
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.m_begun && !other.m_done && other.m_kind == m_kind) other.Dispose();
		Capture();
		if (m_done) return;
		if (m_args.ContainsKey("speed") && !m_args.ContainsKey("time"))
		{
			float speed = ToFloat(m_args["speed"], 0f);
			m_time = speed > 0f ? Distance() / speed : DefaultTime;
		}
		Callback("onstart", m_args["onstartparams"]);
	}

	// Start and end values, read when the tween begins (after its delay).
	void Capture()
	{
		Transform t = transform;
		switch (m_kind)
		{
			case "move":
			{
				m_start = m_local ? t.localPosition : t.position;
				object p = m_args["position"];
				Vector3 end = m_start;
				if (p is Transform) end = m_local ? ((Transform)p).localPosition : ((Transform)p).position;
				else if (p is Vector3) end = (Vector3)p;
				else if (p is Vector2) end = (Vector2)p;
				m_end = Axes(end);
				break;
			}
			case "scale":
			{
				m_start = t.localScale;
				object s = m_args["scale"];
				Vector3 end = m_start;
				if (s is Transform) end = ((Transform)s).localScale;
				else if (s is Vector3) end = (Vector3)s;
				m_end = Axes(end);
				break;
			}
			case "rotate":
				if (m_method == "add")
				{
					m_start = m_last = Vector3.zero;
					m_end = Axes(m_args["amount"] is Vector3 ? (Vector3)m_args["amount"] : Vector3.zero);
				}
				else
				{
					m_start = m_local ? t.localEulerAngles : t.eulerAngles;
					object r = m_args["rotation"];
					Vector3 end = m_start;
					if (r is Transform) end = m_local ? ((Transform)r).localEulerAngles : ((Transform)r).eulerAngles;
					else if (r is Vector3) end = (Vector3)r;
					else if (r is Quaternion) end = ((Quaternion)r).eulerAngles;
					end = Axes(end);
					m_end = m_start + new Vector3(Mathf.DeltaAngle(m_start.x, end.x), Mathf.DeltaAngle(m_start.y, end.y), Mathf.DeltaAngle(m_start.z, end.z));
				}
				break;
			case "value":
				m_from = m_args["from"]; m_to = m_args["to"];
				if (IsNumber(m_from) && IsNumber(m_to)) { m_from = ToFloat(m_from, 0f); m_to = ToFloat(m_to, 0f); }
				if (m_from == null || m_to == null || m_from.GetType() != m_to.GetType() || Lerp(m_from, m_to, 0f) == null)
				{
					Debug.LogError("iTween.ValueTo: \"from\" and \"to\" must be two floats, Vector2s, Vector3s, Colors or Rects");
					Dispose();
					return;
				}
				m_value = m_from;
				break;
		}
	}

	Vector3 Axes(Vector3 v)
	{
		if (m_args.ContainsKey("x")) v.x = ToFloat(m_args["x"], v.x);
		if (m_args.ContainsKey("y")) v.y = ToFloat(m_args["y"], v.y);
		if (m_args.ContainsKey("z")) v.z = ToFloat(m_args["z"], v.z);
		return v;
	}

	static bool IsNumber(object o) { return o is float || o is int || o is double || o is long || o is short || o is byte || o is decimal; }

	float Distance()
	{
		if (m_kind != "value") return (m_end - m_start).magnitude;
		if (m_from is float) return Math.Abs((float)m_to - (float)m_from);
		if (m_from is Vector3) return ((Vector3)m_to - (Vector3)m_from).magnitude;
		if (m_from is Vector2) return ((Vector2)m_to - (Vector2)m_from).magnitude;
		return 1f;
	}

	void Tick(float dt)
	{
		m_elapsed += dt;
		bool end = m_time <= 0f || float.IsNaN(m_time) || m_elapsed + Eps >= m_time;
		float p = end ? 1f : m_elapsed / m_time;
		float f = m_reverse ? (end ? 0f : Ease(m_ease, 1f - p)) : (end ? 1f : Ease(m_ease, p));
		Apply(f);
		Callback("onupdate", m_kind == "value" ? m_value : m_args["onupdateparams"]);
		if (!end || m_done) return;
		if (m_loop == LoopType.none)
		{
			m_done = true;
			Callback("oncomplete", m_args["oncompleteparams"]);
			Dispose();
			return;
		}
		// Looping tweens start their next round at once and call oncomplete at the end of each.
		m_elapsed = 0f;
		if (m_loop == LoopType.pingPong) m_reverse = !m_reverse;
		Callback("oncomplete", m_args["oncompleteparams"]);
	}

	void Apply(float f)
	{
		Transform t = transform;
		Vector3 v = m_start + (m_end - m_start) * f;
		switch (m_kind)
		{
			case "move": if (m_local) t.localPosition = v; else t.position = v; break;
			case "scale": t.localScale = v; break;
			case "rotate":
				if (m_method == "add") { t.Rotate(v - m_last, m_space); m_last = v; }
				else if (m_local) t.localRotation = Quaternion.Euler(v);
				else t.rotation = Quaternion.Euler(v);
				break;
			case "value": m_value = Lerp(m_from, m_to, f); break;
		}
	}

	static object Lerp(object a, object b, float f)
	{
		if (a is float) return (float)a + ((float)b - (float)a) * f;
		if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * f;
		if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * f;
		if (a is Color) return (Color)a + ((Color)b - (Color)a) * f;
		if (a is Rect)
		{
			Rect r = (Rect)a, s = (Rect)b;
			return new Rect(r.x + (s.x - r.x) * f, r.y + (s.y - r.y) * f, r.width + (s.width - r.width) * f, r.height + (s.height - r.height) * f);
		}
		return null;
	}

	// Sends the callback named under key to its "<key>target" (this object by default).
	void Callback(string key, object arg)
	{
		string method = m_args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		object to = m_args[key + "target"];
		GameObject target = to is Component ? ((Component)to).gameObject : to as GameObject;
		if (ReferenceEquals(to, null)) target = gameObject;
		if (!target) return;
		target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region easing

	// The share (0 at the start, 1 at the end, overshooting for some) of the way at time share t.
	internal static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.easeInQuad: return In(t, 2);
			case EaseType.easeOutQuad: return Out(t, 2);
			case EaseType.easeInOutQuad: return InOut(t, 2);
			case EaseType.easeInCubic: return In(t, 3);
			case EaseType.easeOutCubic: return Out(t, 3);
			case EaseType.easeInOutCubic: return InOut(t, 3);
			case EaseType.easeInQuart: return In(t, 4);
			case EaseType.easeOutQuart: return Out(t, 4);
			case EaseType.easeInOutQuart: return InOut(t, 4);
			case EaseType.easeInQuint: return In(t, 5);
			case EaseType.easeOutQuint: return Out(t, 5);
			case EaseType.easeInOutQuint: return InOut(t, 5);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Math.Max(0f, 1f - t * t));
			case EaseType.easeOutCirc: return Mathf.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (1f - Mathf.Sqrt(Math.Max(0f, 1f - 4f * t * t))) / 2f
					: (1f + Mathf.Sqrt(Math.Max(0f, 1f - (2f - 2f * t) * (2f - 2f * t)))) / 2f;
			case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 4.5f) * Mathf.Exp(-6f * t);
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
			case EaseType.easeInBack: return BackIn(t, 1.70158f);
			case EaseType.easeOutBack: return 1f - BackIn(1f - t, 1.70158f);
			case EaseType.easeInOutBack: return t < 0.5f ? BackIn(2f * t, 2.5949f) / 2f : 1f - BackIn(2f - 2f * t, 2.5949f) / 2f;
			case EaseType.easeInElastic: return 1f - ElasticOut(1f - t);
			case EaseType.easeOutElastic: return ElasticOut(t);
			case EaseType.easeInOutElastic: return t < 0.5f ? (1f - ElasticOut(1f - 2f * t)) / 2f : (1f + ElasticOut(2f * t - 1f)) / 2f;
			default: return t;
		}
	}

	static float In(float t, int n) { return Mathf.Pow(t, n); }
	static float Out(float t, int n) { return 1f - Mathf.Pow(1f - t, n); }
	static float InOut(float t, int n) { return t < 0.5f ? In(2f * t, n) / 2f : 0.5f + Out(2f * t - 1f, n) / 2f; }
	static float BackIn(float t, float s) { return t * t * ((s + 1f) * t - s); }
	static float ElasticOut(float t)
	{
		if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
	}
	static float BounceOut(float t)
	{
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}

	#endregion
}
