// Stand-in for Unity 4's player services (Time, Input, Application, PlayerPrefs, Debug, Resources,
// Screen, SystemInfo, coroutine yields), written for this project. Time runs on a simulated clock
// that Host advances a fixed step per frame, so runs are repeatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_time, s_deltaTime, s_realtime, s_unscaledDelta, s_fixedTime, s_fixedAccumulator;
		internal static int s_frameCount;
		static float s_timeScale = 1f;
		static float s_fixedDeltaTime = 0.02f;

		internal static void Reset()
		{
			s_time = s_deltaTime = s_realtime = s_unscaledDelta = s_fixedTime = s_fixedAccumulator = 0f;
			s_frameCount = 0; s_timeScale = 1f; s_fixedDeltaTime = 0.02f;
		}

		internal static void BeginFrame(float step)
		{
			s_frameCount++;
			s_unscaledDelta = step;
			s_realtime += step;
			s_deltaTime = step * s_timeScale;
			s_time += s_deltaTime;
		}

		public static float time { get { return World.inFixedUpdate ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return World.inFixedUpdate ? s_fixedDeltaTime : s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
		public static float fixedTime { get { return s_fixedTime; } }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }
		/// <summary>
		/// Unity reads this from the wall clock; here it only sums the steps Host passes to
		/// BeginFrame, so it stands still within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static int frameCount { get { return s_frameCount; } }
		public static float timeScale
		{
			get { return s_timeScale; }
			set { if (value < 0f || value > 100f) Debug.LogError("Time.timeScale is out of range."); else s_timeScale = value; }
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_waitFrame;
		internal float m_resumeTime;
		internal bool m_done;
		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			m_owner = owner; m_methodName = methodName;
			m_stack.Push(root);
		}
	}
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Unity's progress climbs while an asynchronous load runs; here it stays 0 until
		/// RunPendingLoad completes the whole load at the end of the frame, then becomes 1.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	// The frame's input comes from Host; keys and mouse buttons are held for the frames it says.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		internal static string s_inputString = "";
		/// <summary>
		/// A writable field here, set by Host; Unity's Input.mousePosition is a read-only property.
		/// </summary>
		public static Vector3 mousePosition;

		internal static void Reset()
		{
			s_held.Clear(); s_down.Clear(); s_up.Clear(); s_inputString = ""; mousePosition = Vector3.zero;
		}

		internal static void Press(KeyCode key) { if (s_held.Add(key)) s_down.Add(key); }
		internal static void Release(KeyCode key) { if (s_held.Remove(key)) s_up.Add(key); }
		internal static void EndFrame() { s_down.Clear(); s_up.Clear(); s_inputString = ""; }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return s_held.Count > 0; } }
		public static string inputString { get { return s_inputString; } }
	}

	public static class Application
	{
		internal static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
		static int s_loadedLevel = -1;
		static int s_pendingLevel = -1;
		static AsyncOperation s_pendingOp;
		static bool s_cancelQuit, s_quitAsked;
		internal static bool s_hasQuit;
		internal static string s_dataPath;

		internal static void Reset()
		{
			s_scenes.Clear(); s_loadedLevel = -1; s_pendingLevel = -1; s_pendingOp = null; s_cancelQuit = s_quitAsked = false; s_hasQuit = false;
		}

		public static string persistentDataPath
		{
			get
			{
				string path = s_dataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// A licence check: this player has no Pro licence, and nothing can change that.
		public static bool HasProLicense() { return false; }

		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevel < 0 ? "" : s_scenes[s_loadedLevel].Key; } }
		public static bool isLoadingLevel { get { return s_pendingLevel >= 0; } }

		static int IndexOf(string name) { return s_scenes.FindIndex(s => s.Key == name); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return IndexOf(levelName) >= 0; }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < s_scenes.Count; }

		// The load happens at the end of the current frame, as in the player.
		public static void LoadLevel(string name)
		{
			int index = IndexOf(name);
			if (index < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else LoadLevel(index);
		}
		public static void LoadLevel(int index)
		{
			if (!CanStreamedLevelBeLoaded(index)) { Debug.LogError("Level " + index + " couldn't be loaded."); return; }
			s_pendingLevel = index;
		}
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return s_pendingOp = new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return s_pendingOp = new AsyncOperation(); }

		internal static void RunPendingLoad()
		{
			if (s_pendingLevel < 0) return;
			int index = s_pendingLevel;
			s_pendingLevel = -1;
			LoadNow(index);
			if (s_pendingOp != null) { s_pendingOp.m_done = true; s_pendingOp = null; }
		}

		internal static void LoadNow(int index)
		{
			s_loadedLevel = index;
			World.LoadScene(index, s_scenes[index].Value);
		}

		// As in the player, the code after Quit runs on and the quit comes at the end of the frame:
		// OnApplicationQuit goes to every behaviour, and a handler's CancelQuit keeps the application
		// running; a Quit asked for meanwhile comes at the end of the next frame the same way.
		public static void Quit() { s_quitAsked = true; }

		internal static void RunPendingQuit()
		{
			if (!s_quitAsked) return;
			s_quitAsked = false;
			s_cancelQuit = false;
			World.SendToAll("OnApplicationQuit", null);
			if (s_cancelQuit) return;
			s_hasQuit = true;
			PlayerPrefs.Save();
		}
		public static void CancelQuit() { s_cancelQuit = true; }
	}

	// Kept in a plain text file under persistentDataPath: one "kind<TAB>key<TAB>value" line a key.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_file;

		internal static void Reset() { s_values = null; s_file = null; }
		internal static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string file = FilePath;
				if (s_values != null && s_file == file) return s_values;
				s_file = file;
				s_values = new Dictionary<string, object>();
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), value = Unescape(p[2]);
						if (p[0] == "i") s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else if (p[0] == "f") s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						else s_values[key] = value;
					}
				}
				return s_values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		/// <summary>
		/// Unity's PlayerPrefs also has DeleteKey and one-argument getters that default to 0, 0f
		/// and an empty string; this stub has none of them.
		/// </summary>
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values.OrderBy(p => p.Key, StringComparer.Ordinal))
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				b.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString());
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { World.LogException(exception); }
	}

	// Returns what the start registered under a name; prefabs are built once, as assets.
	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> s_factories = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		internal static void Reset() { s_factories.Clear(); s_loaded.Clear(); }

		public static Object Load(string path)
		{
			Object o;
			if (s_loaded.TryGetValue(path, out o) && Object.Alive(o)) return o;
			Func<Object> make;
			if (!s_factories.TryGetValue(path, out make)) return null;
			World.buildingAsset++;
			try { o = make(); }
			finally { World.buildingAsset--; }
			s_loaded[path] = o;
			return o;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are writable fields with fixed starting values here; in Unity, Screen.width,
		/// height and dpi are read-only properties that report the actual display.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320f;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is the same value on every run and machine here; Unity returns an identifier that
		/// differs between devices.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
	}
}
