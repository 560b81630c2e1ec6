// Stand-in for the Unity player's runtime, written for this project: the live objects, their
// lifecycle messages (Awake, OnEnable, Start, Update...), coroutines, Destroy, Instantiate
// and scene loading, all driven frame by frame from Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> startQueue = new List<Component>();
		static readonly List<Component> pendingActivation = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int buildingAsset;
		static int deferDepth;
		internal static bool inFixedUpdate;
		internal static int exceptionCount;


		internal static void Reset()
		{
			// What teardown creates (a singleton looked up in an OnDestroy) goes as well.
			while (objects.Any(o => !o.m_destroyed))
				foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); startQueue.Clear(); pendingActivation.Clear();
			pendingDestroy.Clear(); coroutines.Clear();
			buildingAsset = 0; deferDepth = 0; exceptionCount = 0;
		}

		internal static void Register(GameObject go) { if (!go.m_isAsset) objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.m_destroyed).ToList(); }

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		#region components and lifecycle

		internal static Component AddComponent(GameObject go, Type type, bool withRequired)
		{
			if (withRequired)
			{
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (req != null && go.GetComponent(req) == null) AddComponent(go, req, true);
			}
			if (type == typeof(Transform)) return go.m_transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (go.m_isAsset) return c;
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (go.activeInHierarchy) Activate(c);
			return c;
		}

		internal static void BeginDefer() { deferDepth++; }
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			while (pendingActivation.Count > 0)
			{
				Component c = pendingActivation[0];
				pendingActivation.RemoveAt(0);
				if (Object.Alive(c) && c.m_gameObject.activeInHierarchy) Activate(c);
			}
		}

		// The component's object became active in the hierarchy (or the component was added to one).
		static void Activate(Component c)
		{
			if (deferDepth > 0) { if (!pendingActivation.Contains(c)) pendingActivation.Add(c); return; }
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				Call(c, "Awake", null);
				if (!Object.Alive(c) || !c.m_gameObject.activeInHierarchy) return;
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.m_enableSent)
			{
				c.m_enableSent = true;
				Call(c, "OnEnable", null);
			}
			if (!c.m_started && !startQueue.Contains(c) && c is MonoBehaviour) startQueue.Add(c);
		}

		static void Deactivate(Component c)
		{
			pendingActivation.Remove(c);
			if (c.m_enableSent)
			{
				c.m_enableSent = false;
				Call(c, "OnDisable", null);
			}
			if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_gameObject == null || b.m_gameObject.m_isAsset || b.m_destroyed) return;
			if (!b.m_gameObject.activeInHierarchy) return;
			if (b.enabled) Activate(b);
			else if (b.m_enableSent) { b.m_enableSent = false; Call(b, "OnDisable", null); }
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_activeSelf == value) return;
			bool was = go.activeInHierarchy;
			go.m_activeSelf = value;
			HierarchyActiveChanged(go, was);
		}

		internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
		{
			if (go.m_isAsset || go.m_destroyed) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (Transform t in go.m_transform.SelfAndDescendants().ToList())
			{
				if (t.m_gameObject != go && !t.m_gameObject.m_activeSelf) continue;
				if (now && !t.m_gameObject.activeInHierarchy) continue;
				foreach (Component c in t.m_gameObject.m_components.ToList())
				{
					if (c.m_destroyed) continue;
					if (now) { if (t.m_gameObject.activeInHierarchy) Activate(c); }
					else Deactivate(c);
				}
			}
		}

		#endregion

		#region messages

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					if (n == 1 && one == null) one = m;
				}
				if (zero != null || one != null) break;
			}
			found = withArg ? (one ?? zero) : (zero ?? one);
			methodCache[key] = found;
			return found;
		}

		// Calls a message on one component; a coroutine-shaped message (IEnumerator Start...) is started.
		internal static bool Call(Component c, string name, object arg, bool withArg = false)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = FindMethod(c.GetType(), name, withArg);
			if (m == null) return false;
			object result = Invoke(c, m, arg);
			IEnumerator e = result as IEnumerator;
			if (e != null && Object.Alive(c)) StartCoroutine((MonoBehaviour)c, e, null);
			return true;
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { Coerce(arg, ps[0].ParameterType) };
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		static object Coerce(object arg, Type t)
		{
			if (arg == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(arg)) return arg;
			try { return Convert.ChangeType(arg, t); } catch { return t.IsValueType ? Activator.CreateInstance(t) : null; }
		}

		internal static void LogException(Exception e)
		{
			exceptionCount++;
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_components.ToList())
				if (!c.m_destroyed && Call(c, name, value, true)) received = true;
			return received;
		}

		// Sends a message to every live behaviour, as Unity does for OnLevelWasLoaded and OnApplicationQuit.
		internal static void SendToAll(string name, object value)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				if (Object.Alive(b) && b.m_gameObject.activeInHierarchy) Call(b, name, value, value != null);
		}

		internal static IEnumerator CallForEnumerator(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name, value != null);
			if (m == null) return null;
			return Invoke(b, m, value) as IEnumerator;
		}

		static void RunMessage(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (!b.m_started || b.m_destroyed || !b.enabled || !b.m_gameObject.activeInHierarchy) continue;
				MethodInfo m = FindMethod(b.GetType(), name, false);
				if (m != null) Invoke(b, m, null);
			}
		}

		#endregion

		#region coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.Where(c => c.m_owner == owner && match(c)).ToList())
			{
				co.m_done = true;
				coroutines.Remove(co);
			}
		}

		// Runs a coroutine until its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			while (co.m_stack.Count > 0 && !co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); moved = false; co.m_stack.Clear(); break; }
				if (co.m_done) return;
				if (!moved) { co.m_stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator) { co.m_stack.Push((IEnumerator)cur); continue; }
				co.m_wait = cur;
				co.m_waitFrame = Time.frameCount;
				WaitForSeconds ws = cur as WaitForSeconds;
				if (ws != null) co.m_resumeTime = Time.time + ws.m_Seconds;
				return;
			}
			co.m_done = true;
			coroutines.Remove(co);
		}

		enum Phase { Fixed, Update, EndOfFrame }

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.m_done) continue;
				if (!Object.Alive(co.m_owner) || !co.m_owner.m_gameObject.activeInHierarchy) { co.m_done = true; coroutines.Remove(co); continue; }
				if (Ready(co, phase)) Step(co);
			}
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object w = co.m_wait;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Update || co.m_waitFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_resumeTime;
			// A yielded Coroutine is checked only in the Update phase of a later frame, so the
			// waiting coroutine resumes in the first Update after the other one ends. Unity
			// instead resumes it as soon as the other coroutine finishes.
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		#endregion

		#region destroy

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.m_transform.m_children.ToList()) DestroyNow(child.m_gameObject);
				bool wasActive = go.activeInHierarchy;
				foreach (Component c in go.m_components.ToList()) DestroyComponent(c, wasActive);
				if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
				go.m_destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.m_gameObject); return; }
				DestroyComponent(comp, comp.m_gameObject.activeInHierarchy);
				comp.m_gameObject.m_components.Remove(comp);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c, bool wasActive)
		{
			if (c.m_destroyed) return;
			if (wasActive && !c.m_gameObject.m_isAsset) Deactivate(c);
			if (c.m_awoken) Call(c, "OnDestroy", null);
			c.m_destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) { behaviours.Remove(b); StopCoroutines(b, co => true); }
			startQueue.Remove(c);
			pendingActivation.Remove(c);
		}

		static void RunPendingDestroys()
		{
			foreach (KeyValuePair<Object, float> p in pendingDestroy.ToList())
			{
				if (p.Value > Time.time) continue;
				pendingDestroy.Remove(p);
				DestroyNow(p.Key);
			}
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_gameObject : null);
			if (go != null) go.m_transform.root.m_gameObject.m_dontDestroy = true;
		}

		#endregion

		#region find

		internal static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in objects)
			{
				if (go.m_destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_parent;
					ok = t != null && t.m_gameObject.name == parts[i];
				}
				if (ok && (!fromRoot || t.m_parent == null)) return go;
			}
			return null;
		}

		internal static IEnumerable<Object> FindObjectsOfType(Type type)
		{
			// For typeof(Object) this gives only the live, active game objects. Unity's
			// FindObjectsOfType(typeof(Object)) also returns the components on them.
			if (type == typeof(GameObject) || type == typeof(Object))
				return objects.Where(o => !o.m_destroyed && o.activeInHierarchy).Cast<Object>().ToList();
			return objects.Where(o => !o.m_destroyed && o.activeInHierarchy)
				.SelectMany(o => o.m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed)).Cast<Object>().ToList();
		}

		#endregion

		#region instantiate

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			BeginDefer();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			try
			{
				clone = CloneHierarchy(srcGo, null, map);
				foreach (KeyValuePair<Object, Object> p in map.ToList())
					if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
				clone.name = srcGo.name + "(Clone)";
				clone.m_transform.localPosition = position ?? srcGo.m_transform.position;
				clone.m_transform.localRotation = rotation ?? srcGo.m_transform.rotation;
				clone.m_transform.localScale = srcGo.m_transform.localScale;
				foreach (Component c in clone.m_transform.SelfAndDescendants().SelectMany(t => t.m_gameObject.m_components).ToList())
				{
					if (c.m_gameObject.m_isAsset) break;
					if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
					if (c.m_gameObject.activeInHierarchy) Activate(c);
				}
			}
			finally { EndDefer(); }
			Object result;
			return map.TryGetValue(original, out result) ? result : clone;
		}

		static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer; go.m_activeSelf = src.m_activeSelf;
			go.isStatic = src.isStatic;
			map[src] = go; map[src.m_transform] = go.m_transform;
			Transform t = go.m_transform;
			t.localPosition = src.m_transform.localPosition;
			t.localRotation = src.m_transform.localRotation;
			t.localScale = src.m_transform.localScale;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = go;
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.m_transform.m_children) CloneHierarchy(child.m_gameObject, t, map);
			return go;
		}

		// Copies what Unity would serialize: public and [SerializeField] fields; the engine's own
		// components keep all their state. References into the cloned hierarchy point at the clone.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.Name.StartsWith("<")) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					bool ok;
					object v = CloneValue(f.GetValue(src), f.FieldType, map, engine, 0, out ok);
					if (ok) f.SetValue(dst, v);
				}
			}
		}

		static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, bool engine, int depth, out bool ok)
		{
			ok = true;
			if (v == null) { ok = engine || !typeof(Delegate).IsAssignableFrom(declared); return null; }
			Object o = v as Object;
			if (o != null)
			{
				Object r;
				if (map.TryGetValue(o, out r)) return r;
				// A ScriptableObject that is part of the prefab (as one a scene holds is part of the
				// scene) is copied with it, its references into the prefab pointing at the copy.
				if (!(o is ScriptableObject) || !((ScriptableObject)o).m_inAsset) return o;
				map[o] = r = ScriptableObject.CreateInstance(o.GetType());
				CopyFields(o, r, map);
				return r;
			}
			Type t = v.GetType();
			// Any struct is copied whole here, with every field and whether or not it is marked
			// [Serializable]. Unity leaves out the struct fields it does not serialize.
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (depth > 8 || v is Delegate) { ok = engine; return v; }
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { bool eok; copy.SetValue(CloneValue(arr.GetValue(i), t.GetElementType(), map, engine, depth + 1, out eok), i); }
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) { bool eok; list.Add(CloneValue(item, t.GetGenericArguments()[0], map, engine, depth + 1, out eok)); }
				return list;
			}
			// Inside a nested [Serializable] object this copies every instance field, including
			// private, readonly and [NonSerialized] ones. A field that cannot be cloned, such as a
			// delegate, a dictionary or a value nested deeper than eight levels, keeps the
			// original's reference, so the original and the clone share it. Unity copies only
			// public or [SerializeField] fields there and does not copy the rest.
			if (t.IsSerializable && !(v is IDictionary))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool fok;
						object fv = CloneValue(f.GetValue(v), f.FieldType, map, engine, depth + 1, out fok);
						f.SetValue(copy, fok ? fv : f.GetValue(v));
					}
				return copy;
			}
			ok = engine;
			return v;
		}

		#endregion

		#region frame loop and scenes

		internal static void RunStarts()
		{
			foreach (Component c in startQueue.ToList())
			{
				if (!Object.Alive(c)) { startQueue.Remove(c); continue; }
				Behaviour b = c as Behaviour;
				if (!c.m_gameObject.activeInHierarchy || (b != null && !b.enabled)) continue;
				startQueue.Remove(c);
				c.m_started = true;
				Call(c, "Start", null);
			}
		}

		internal static void Frame(float step)
		{
			// What the player's input destroyed between frames is gone before the next frame: Unity
			// destroys after the current Update loop, before rendering.
			RunPendingDestroys();
			Time.BeginFrame(step);
			RunStarts();
			Host.DeliverFrameInput();
			float fixedStep = Time.fixedDeltaTime;
			Time.s_fixedAccumulator += Time.deltaTime;
			while (fixedStep > 0f && Time.s_fixedAccumulator >= fixedStep - 1e-6f)
			{
				Time.s_fixedAccumulator -= fixedStep;
				Time.s_fixedTime += fixedStep;
				inFixedUpdate = true;
				RunMessage("FixedUpdate");
				Host.RunContacts();
				RunCoroutines(Phase.Fixed);
				inFixedUpdate = false;
			}
			RunMessage("Update");
			RunCoroutines(Phase.Update);
			RunMessage("LateUpdate");
			// OnGUI runs once per frame here, with no event passes. Unity calls it once for each
			// GUI event, with at least a layout pass and a repaint pass each frame.
			RunMessage("OnGUI");
			RunCoroutines(Phase.EndOfFrame);
			RunPendingDestroys();
			Application.RunPendingLoad();
			Application.RunPendingQuit();
			Input.EndFrame();
		}

		// Unloads the scene's objects (but those kept with DontDestroyOnLoad), builds the new one
		// and sends OnLevelWasLoaded.
		internal static void LoadScene(int index, Action build)
		{
			foreach (GameObject go in objects.ToList())
				if (Object.Alive(go) && go.m_transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
			pendingDestroy.RemoveAll(p => !Object.Alive(p.Key));
			Host.ClearContacts();
			BeginDefer();
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { EndDefer(); }
			SendToAll("OnLevelWasLoaded", index);
		}

		#endregion
	}
}
