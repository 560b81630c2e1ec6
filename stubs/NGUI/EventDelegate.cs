// Stand-in for NGUI, written for this project: EventDelegate, a callback kept as a target
// behaviour and a method name, so a copy made by Instantiate calls the copy's method by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot = false;

	// Resolved lazily; an Instantiate'd copy still holds the original's delegate, so the cache is
	// trusted only while it points at the current target. Methods are cached by type, not here.
	[NonSerialized] Callback mCachedCallback;
	// A delegate whose target is no behaviour (a closure, a static method) can only be kept as is.
	[NonSerialized] bool mRawDelegate;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	void Clear(bool keepRaw)
	{
		mCachedCallback = null;
		if (!keepRaw) mRawDelegate = false;
	}

	public void Set(Callback call)
	{
		Clear(false);
		mTarget = null; mMethodName = null;
		if (call == null) return;
		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (!ReferenceEquals(mb, null))
		{
			mTarget = mb;
			mMethodName = call.Method.Name;
			mCachedCallback = call;
		}
		else
		{
			mRawDelegate = true;
			mCachedCallback = call;
			mMethodName = call.Method.Name;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear(false);
		mTarget = target;
		mMethodName = methodName;
	}

	static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

	static MethodInfo FindMethod(Type type, string name)
	{
		Dictionary<string, MethodInfo> byName;
		if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo>();
		MethodInfo found;
		if (!byName.TryGetValue(name, out found)) byName[name] = found = LookUp(type, name);
		return found;
	}

	static MethodInfo LookUp(Type type, string name)
	{
		MethodInfo best = null;
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || m.IsGenericMethodDefinition) continue;
				if (best == null || m.GetParameters().Length < best.GetParameters().Length) best = m;
			}
			if (best != null) return best;
		}
		return null;
	}

	// Brings the cache in line with the current target; false when there is nothing to call.
	bool Resolve()
	{
		if (mRawDelegate) return mCachedCallback != null;
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		if (mCachedCallback != null && ReferenceEquals(mCachedCallback.Target, mTarget)) return true;
		mCachedCallback = null;
		MethodInfo m = FindMethod(mTarget.GetType(), mMethodName);
		if (m == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType().Name);
			return false;
		}
		if (m.GetParameters().Length == 0 && m.ReturnType == typeof(void))
			mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m, false);
		return true;
	}

	public bool Execute()
	{
		if (!Resolve()) return false;
		if (mCachedCallback != null) { mCachedCallback(); return true; }
		MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
		ParameterInfo[] ps = method.GetParameters();
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type pt = ps[i].ParameterType;
			args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : (pt.IsValueType ? Activator.CreateInstance(pt) : null);
		}
		try { method.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return false;
		Callback cb = obj as Callback;
		if (cb != null)
		{
			if (mRawDelegate) return cb.Equals(mCachedCallback);
			return ReferenceEquals(cb.Target, mTarget) && cb.Method.Name == mMethodName;
		}
		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			if (ReferenceEquals(del, this)) return true;
			if (mRawDelegate || del.mRawDelegate) return mRawDelegate == del.mRawDelegate && Equals(mCachedCallback, del.mCachedCallback);
			return ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
		}
		return false;
	}

	public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }

	public override string ToString()
	{
		if (mRawDelegate) return "[delegate] " + mMethodName;
		return ReferenceEquals(mTarget, null) ? "[null]" : mTarget.GetType().Name + "/" + mMethodName;
	}

	// Runs every delegate of the list in order; one-shot ones are removed once run. A failing
	// callback is logged and the rest still run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception e) { Debug.LogException(e); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		if (ev.oneShot != oneShot)
		{
			EventDelegate copy = new EventDelegate();
			copy.mTarget = ev.mTarget; copy.mMethodName = ev.mMethodName;
			copy.mRawDelegate = ev.mRawDelegate; copy.mCachedCallback = ev.mCachedCallback;
			copy.oneShot = oneShot;
			ev = copy;
		}
		list.Add(ev);
	}
}
