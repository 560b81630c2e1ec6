// The host surface of this project's engine stand-in: what the Unity player and its physics engine
// would do, driven by the start program and the tests. Unity itself has no such class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Host
	{
		// Each frame advances the clock by this step (scaled by Time.timeScale for game time).
		public const float FrameStep = 0.02f;

		static readonly Dictionary<KeyCode, int> s_keyRelease = new Dictionary<KeyCode, int>();
		static readonly List<KeyCode> s_keyPress = new List<KeyCode>();
		static string s_typed = "";
		static GameObject s_tapTarget;
		static int s_tapReleaseFrame = -1;
		static GameObject s_pressed;
		static string s_guiClick;
		static readonly List<Contact> s_contacts = new List<Contact>();

		class Contact { public Collider a, b; public Vector3 velocity; public bool trigger; }

		// Raised when the player taps an object (TouchScript's gestures listen to it).
		public static event Action<GameObject> Tapped;

		// Clears everything: objects, scenes, resources, clock, input and the save file cache.
		public static void Reset(string dataPath)
		{
			World.Reset(); Time.Reset(); Input.Reset(); Physics.Reset(); Resources.Reset(); Application.Reset(); PlayerPrefs.Reset();
			Application.s_dataPath = dataPath;
			s_keyRelease.Clear(); s_keyPress.Clear(); s_typed = ""; s_tapTarget = null; s_pressed = null; s_tapReleaseFrame = -1;
			s_contacts.Clear(); Tapped = null; s_guiClick = null;
		}

		public static void RegisterScene(string name, Action build) { Application.s_scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterPrefab(string name, Func<GameObject> build) { Resources.s_factories[name] = () => build(); }
		public static void RegisterResource(string name, Func<Object> make) { Resources.s_factories[name] = make; }
		// The prefab asset registered under the name (built once; not part of any scene).
		public static GameObject Prefab(string name) { return Resources.Load(name) as GameObject; }

		// Loads a scene at once, as the player does with its first scene.
		public static void LoadScene(string name)
		{
			int index = Application.s_scenes.FindIndex(s => s.Key == name);
			if (index < 0) throw new ArgumentException("No scene named " + name);
			s_scheduler.Run(() => Application.LoadNow(index));
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Application.s_hasQuit; i++) s_scheduler.Run(() => World.Frame(FrameStep));
		}

		// Runs the player's own work (input handed to the game between frames) on the main thread.
		public static void OnMainThread(Action action) { s_scheduler.Run(action); }

		// The game's code runs as a task on this scheduler, so task continuations it schedules
		// (ContinueWith) run on the frame loop after the frame, as on the player's main thread.
		static readonly FrameScheduler s_scheduler = new FrameScheduler();
		class FrameScheduler : TaskScheduler
		{
			readonly List<Task> m_queue = new List<Task>();
			protected override void QueueTask(Task task) { lock (m_queue) m_queue.Add(task); }
			protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return TryExecuteTask(task); }
			protected override IEnumerable<Task> GetScheduledTasks() { lock (m_queue) return m_queue.ToList(); }
			public void Run(Action action)
			{
				Task frame = new Task(action);
				frame.RunSynchronously(this);
				for (int round = 0; round < 100; round++)
				{
					List<Task> ready;
					lock (m_queue) { ready = m_queue.ToList(); m_queue.Clear(); }
					if (ready.Count == 0) break;
					foreach (Task t in ready) TryExecuteTask(t);
				}
				if (frame.IsFaulted) throw frame.Exception.InnerException;
			}
		}

		// The player leaves the application without quitting it (a phone's home button).
		public static void Pause() { s_scheduler.Run(() => World.SendToAll("OnApplicationPause", true)); }

		public static bool HasQuit { get { return Application.s_hasQuit; } }
		public static int ExceptionCount { get { return World.exceptionCount; } }
		public static string SavePath { get { return PlayerPrefs.FilePath; } }

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}
		// Finds a scene object by its full path or, failing that, by a path's ending; inactive ones too
		// (of objects with the same path, a shown one first).
		public static GameObject Find(string path)
		{
			List<GameObject> all = World.LiveObjects().OrderBy(go => !go.activeInHierarchy).ToList();
			return all.FirstOrDefault(go => PathOf(go) == path) ?? all.FirstOrDefault(go => ("/" + PathOf(go)).EndsWith("/" + path));
		}

		#region input

		// The key goes down at the next frame and up after the given number of frames.
		public static void HoldKey(KeyCode key, int frames)
		{
			s_keyPress.Add(key);
			s_keyRelease[key] = Time.frameCount + 1 + Math.Max(frames, 1);
		}
		public static void Type(string text) { s_typed += text; }

		// A click on the immediate-mode GUI button with this text: GUI.Button answers true for it in
		// the next frame's OnGUI. False when no such button was drawn then.
		public static bool ClickGUI(string text)
		{
			s_guiClick = text;
			Frames(1);
			return GUI.s_answered;
		}

		// Mouse down on the object at the next frame (OnMouseDown, and Physics.Raycast hits its
		// collider while pressed), up a frame later.
		public static void Tap(GameObject go)
		{
			s_tapTarget = go;
		}

		internal static Collider PressedCollider { get { return s_pressed == null ? null : s_pressed.GetComponent<Collider>(); } }

		internal static void DeliverFrameInput()
		{
			int frame = Time.frameCount;
			foreach (KeyCode k in s_keyPress) Input.Press(k);
			s_keyPress.Clear();
			foreach (KeyValuePair<KeyCode, int> p in s_keyRelease.ToList())
				if (p.Value <= frame) { Input.Release(p.Key); s_keyRelease.Remove(p.Key); }
			Input.s_inputString = s_typed;
			s_typed = "";
			GUI.s_clicked = s_guiClick;
			GUI.s_answered = false;
			s_guiClick = null;
			if (s_pressed != null && frame >= s_tapReleaseFrame)
			{
				GameObject go = s_pressed;
				s_pressed = null;
				Input.Release(KeyCode.Mouse0);
				if (go) { World.Send(go, "OnMouseUp", null); World.Send(go, "OnMouseUpAsButton", null); }
			}
			if (s_tapTarget != null)
			{
				GameObject go = s_tapTarget;
				s_tapTarget = null;
				Camera cam = Camera.main;
				Input.mousePosition = cam != null && go ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2, Screen.height / 2, 0f);
				Input.Press(KeyCode.Mouse0);
				s_tapReleaseFrame = frame + 1;
				if (go)
				{
					s_pressed = go;
					if (go.GetComponent<Collider>() != null) World.Send(go, "OnMouseDown", null);
					if (Tapped != null) Tapped(go);
				}
			}
		}

		#endregion

		#region contacts

		static Collider ColliderOf(GameObject go)
		{
			Collider c = go.GetComponent<Collider>();
			if (c == null) throw new ArgumentException(go.name + " has no collider");
			return c;
		}

		// The physics engine reports a contact between the two objects' colliders: Enter now, Stay
		// every fixed step, until EndContact. Triggers get OnTrigger*, others OnCollision*.
		public static void BeginContact(GameObject a, GameObject b, Vector3 relativeVelocity)
		{
			Contact c = new Contact { a = ColliderOf(a), b = ColliderOf(b), velocity = relativeVelocity };
			c.trigger = c.a.isTrigger || c.b.isTrigger;
			EndContact(a, b, false);
			if (!Live(c) || Physics.Ignored(c.a, c.b)) return;
			s_contacts.Add(c);
			Deliver(c, "Enter");
		}

		public static void EndContact(GameObject a, GameObject b) { EndContact(a, b, true); }
		static void EndContact(GameObject a, GameObject b, bool send)
		{
			foreach (Contact c in s_contacts.Where(c => (c.a.gameObject == a && c.b.gameObject == b) || (c.a.gameObject == b && c.b.gameObject == a)).ToList())
			{
				s_contacts.Remove(c);
				if (send && Live(c)) Deliver(c, "Exit");
			}
		}

		static bool Live(Contact c)
		{
			return c.a && c.b && c.a.enabled && c.b.enabled && c.a.gameObject.activeInHierarchy && c.b.gameObject.activeInHierarchy;
		}

		internal static void RunContacts()
		{
			foreach (Contact c in s_contacts.ToList())
			{
				if (!Live(c)) { s_contacts.Remove(c); continue; }
				Deliver(c, "Stay");
			}
		}

		internal static void ClearContacts() { s_contacts.Clear(); }

		static void Deliver(Contact c, string phase)
		{
			if (c.trigger)
			{
				SendTo(c.a, "OnTrigger" + phase, c.b);
				SendTo(c.b, "OnTrigger" + phase, c.a);
				return;
			}
			SendTo(c.a, "OnCollision" + phase, MakeCollision(c.b, c.velocity, c.a));
			SendTo(c.b, "OnCollision" + phase, MakeCollision(c.a, c.velocity, c.b));
		}

		static Collision MakeCollision(Collider other, Vector3 velocity, Collider self)
		{
			Vector3 normal = (self.transform.position - other.transform.position).normalized;
			return new Collision
			{
				collider = other, rigidbody = other.attachedRigidbody, relativeVelocity = velocity,
				contacts = new[] { new ContactPoint { normal = normal } }
			};
		}

		// The collider's object gets the message, and so does its body's object when that is another.
		static void SendTo(Collider receiver, string message, object arg)
		{
			World.Send(receiver.gameObject, message, arg);
			Rigidbody body = receiver.attachedRigidbody;
			if (body != null && body.gameObject != receiver.gameObject) World.Send(body.gameObject, message, arg);
		}

		#endregion
	}
}
