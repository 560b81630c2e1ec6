// The start's command interpreter: runs frames and hands the player's input to the engine stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Play
{
	public class Player
	{
		readonly TextWriter m_out;

		public Player(TextWriter output) { m_out = output; }

		public bool HasQuit { get { return Host.HasQuit; } }

		// Resets the engine (the save goes under dataPath, or where UNITY_PERSISTENT_DATA_PATH or
		// the default says when null), registers the game and loads its first scene.
		public void Start(string dataPath)
		{
			Host.Reset(dataPath);
			Game.Register();
			Host.LoadScene(Game.FirstScene);
			Host.Frames(1);
		}

		public void Run(string line)
		{
			// Words split at spaces; "double quotes" keep a path with spaces whole.
			string[] a = System.Text.RegularExpressions.Regex.Matches(line.Trim(), "\"([^\"]*)\"|(\\S+)").Cast<System.Text.RegularExpressions.Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
			if (a.Length == 0 || a[0].StartsWith("#")) return;
			try
			{
				Host.OnMainThread(() => Execute(a[0], a.Skip(1).ToArray(), line.Trim().Substring(a[0].Length).Trim()));
			}
			catch (ArgumentException e)
			{
				m_out.WriteLine("error: " + e.Message);
			}
		}

		void Execute(string command, string[] a, string rest)
		{
			switch (command)
			{
				case "frames": Host.Frames(Int(a, 0, 1)); m_out.WriteLine("frame " + Time.frameCount); break;
				case "key": Host.HoldKey(Key(Arg(a, 0)), Int(a, 1, 1)); Host.Frames(Int(a, 1, 1)); break;
				case "type": Host.Type(rest); Host.Frames(1); break;
				case "tap": Host.Tap(Path(Arg(a, 0))); Host.Frames(2); break;
				case "click": Click(Path(Arg(a, 0))); break;
				case "press": Press(Path(Arg(a, 0)), Int(a, 1, 1)); break;
				case "gui": if (!Host.ClickGUI(rest)) m_out.WriteLine("no GUI button shown: " + rest); break;
				case "collide": Contact(a, false); break;
				case "trigger": Contact(a, true); break;
				case "move": Move(a); break;
				case "pinch": if (!TouchScript.Gestures.ScaleGesture.Pinch(Path(Arg(a, 0)), Float(a, 1))) m_out.WriteLine("no scale gesture: " + a[0]); Host.Frames(1); break;
				case "show": Show(); break;
				case "inspect": Inspect(Path(Arg(a, 0))); break;
				case "scene": Scene(Arg(a, 0)); break;
				// A handler may hold the quit back (the Facebook manager's cloud save, 10 s at most).
				case "quit": Application.Quit(); Host.Frames(600); m_out.WriteLine(Host.HasQuit ? "quit" : "quit cancelled"); break;
				default: m_out.WriteLine("unknown command: " + command); break;
			}
		}

		static string Arg(string[] a, int i)
		{
			if (i >= a.Length) throw new ArgumentException("missing argument");
			return a[i];
		}
		static int Int(string[] a, int i, int dflt) { return i < a.Length ? int.Parse(a[i], CultureInfo.InvariantCulture) : dflt; }
		static float Float(string[] a, int i) { return float.Parse(Arg(a, i), CultureInfo.InvariantCulture); }

		static KeyCode Key(string name)
		{
			KeyCode k;
			if (!Enum.TryParse(name, true, out k)) throw new ArgumentException("unknown key: " + name);
			return k;
		}

		public static GameObject Path(string path)
		{
			GameObject go = Host.Find(path);
			if (go == null) throw new ArgumentException("unknown path: " + path);
			return go;
		}

		// A UI click goes through NGUI's camera, which sends OnPress and OnClick.
		void Click(GameObject go)
		{
			if (!UICamera.Click(go)) m_out.WriteLine("not clickable (inactive): " + Host.PathOf(go));
			Host.Frames(1);
		}

		void Press(GameObject go, int frames)
		{
			if (!UICamera.Press(go, true)) { m_out.WriteLine("not pressable (inactive): " + Host.PathOf(go)); return; }
			Host.Frames(frames);
			UICamera.Press(go, false);
			Host.Frames(1);
		}

		// collide A B [vx vy vz]: contact begins; collide A B exit: it ends. The same for trigger.
		void Contact(string[] a, bool trigger)
		{
			GameObject first = Path(Arg(a, 0)), second = Path(Arg(a, 1));
			if (a.Length > 2 && a[2] == "exit") Host.EndContact(first, second);
			else
			{
				Vector3 v = a.Length > 4 ? new Vector3(Float(a, 2), Float(a, 3), Float(a, 4)) : Vector3.zero;
				Collider ca = first.GetComponent<Collider>(), cb = second.GetComponent<Collider>();
				if (ca == null || cb == null) throw new ArgumentException("both objects need a collider");
				if (trigger != (ca.isTrigger || cb.isTrigger)) m_out.WriteLine(trigger ? "note: neither collider is a trigger" : "note: one collider is a trigger");
				Host.BeginContact(first, second, v);
			}
			Host.Frames(1);
		}

		// move PATH x y z [angle]: the physics engine's part, a new pose (angle about the z axis).
		void Move(string[] a)
		{
			GameObject go = Path(Arg(a, 0));
			go.transform.position = new Vector3(Float(a, 1), Float(a, 2), Float(a, 3));
			if (a.Length > 4) go.transform.rotation = Quaternion.Euler(0f, 0f, Float(a, 4));
		}

		void Scene(string name)
		{
			if (!Application.CanStreamedLevelBeLoaded(name)) throw new ArgumentException("unknown scene: " + name);
			Application.LoadLevel(name);
			Host.Frames(1);
		}

		// Every label and text mesh that is shown, with its object's path.
		void Show()
		{
			foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (l.enabled && !string.IsNullOrEmpty(l.text)) m_out.WriteLine(Host.PathOf(l.gameObject) + ": " + l.text.Replace("\n", "\\n"));
			foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
				if (!string.IsNullOrEmpty(t.text)) m_out.WriteLine(Host.PathOf(t.gameObject) + ": " + t.text.Replace("\n", "\\n"));
		}

		// An object's state and each component's public fields and properties.
		void Inspect(GameObject go)
		{
			m_out.WriteLine(Host.PathOf(go) + (go.activeInHierarchy ? "" : " (inactive)") + " tag=" + go.tag + " layer=" + go.layer
				+ " position=" + go.transform.position + " rotation=" + go.transform.eulerAngles);
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Transform) continue;
				m_out.WriteLine("  " + c.GetType().Name);
				foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
				{
					if (m.DeclaringType == typeof(UnityEngine.Object) || m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(Behaviour) || m.DeclaringType == typeof(MonoBehaviour)) continue;
					object v;
					FieldInfo f = m as FieldInfo;
					PropertyInfo p = m as PropertyInfo;
					try
					{
						if (f != null) v = f.GetValue(c);
						else if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) v = p.GetValue(c);
						else continue;
					}
					catch (Exception) { continue; }
					m_out.WriteLine("    " + m.Name + " = " + Format(v));
				}
			}
		}

		static string Format(object v)
		{
			if (v == null) return "null";
			UnityEngine.Object o = v as UnityEngine.Object;
			// A material with its texture and offset, a readable texture with its pixels.
			Material mat = v as Material;
			if (mat) return mat.name + " (texture " + (mat.mainTexture ? mat.mainTexture.name : "none") + ", offset " + mat.mainTextureOffset + ")";
			if (o is Texture2D && o && ((Texture2D)o).readable) return o.name + " " + Format(((Texture2D)o).GetPixels());
			if (!ReferenceEquals(o, null)) return o ? o.name : "null";
			if (v is string) return "\"" + v + "\"";
			if (v is System.Collections.IEnumerable)
				return "[" + string.Join(", ", ((System.Collections.IEnumerable)v).Cast<object>().Take(20).Select(Format)) + "]";
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}
	}
}
