// Stand-in for Unity 4's rendering, camera, text, particle, animation and audio components, written
// for this project. Plain: they hold what the code sets and give it back; nothing is drawn, played
// or animated. Texture2D keeps real pixels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, unlike Unity, where Find returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			foreach (KeyValuePair<string, object> p in source.m_props) m_props[p.Key] = p.Value;
		}

		/// <summary>
		/// The answer comes from the fixed names "_Color" and "_MainTex" plus any property stored
		/// by a setter. In Unity it comes from the properties of the material's shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return propertyName == "_Color" || propertyName == "_MainTex" || m_props.ContainsKey(propertyName); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; else m_props[propertyName + "_ST"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { object v; return propertyName == "_MainTex" ? mainTextureOffset : m_props.TryGetValue(propertyName + "_ST", out v) ? (Vector2)v : Vector2.zero; }
	}

	public class Texture : Object { }

	// Keeps real pixels; Apply has nothing to upload to.
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		int m_width, m_height;
		public bool readable = true;

		public Texture2D(int width, int height)
		{
			m_width = width; m_height = height;
			m_pixels = Enumerable.Repeat(new Color(1f, 1f, 1f, 1f), width * height).ToArray();
		}
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		void CheckReadable() { if (!readable) throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts."); }
		public Color[] GetPixels() { CheckReadable(); return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { CheckReadable(); if (colors.Length != m_pixels.Length) throw new UnityException("SetPixels: wrong size"); m_pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
	}
	/// <summary>
	/// Here mesh and sharedMesh are one field. In Unity, reading mesh gives the filter its own copy
	/// of the shared mesh.
	/// </summary>
	public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		Material[] m_materials = new Material[0];
		bool m_instanced;

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; m_instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = (Material[])value.Clone(); m_instanced = false; } }
		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (m_materials.Length == 0 || m_materials[0] == null) return null;
				if (!m_instanced) { m_materials = m_materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); m_instanced = true; }
				return m_materials[0];
			}
			set { sharedMaterial = value; m_instanced = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; }

	public class TextMesh : Component
	{
		public string text = "";
		public int fontSize;
		public float characterSize = 1f;
		public float offsetZ;
	}

	// Screen and world coordinates map through an orthographic or perspective projection of the
	// camera's pose onto Screen's size.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		/// <summary>
		/// The setter ignores its value, so aspect always follows Screen's size. In Unity an
		/// assigned aspect is kept until ResetAspect.
		/// </summary>
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } set { } }
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}
		public static Camera[] allCameras
		{
			get { return World.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
		}

		float Scale(float z) { return orthographic ? orthographicSize : Mathf.Max(z, 1e-4f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float s = Scale(local.z);
			return new Vector3(0.5f + local.x / (2f * s * aspect), 0.5f + local.y / (2f * s), local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float s = Scale(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * s * aspect, (position.y - 0.5f) * 2f * s, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { Vector3 v = WorldToViewportPoint(position); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public class ParticleSystem : Component
	{
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public float gravityModifier;
		public bool enableEmission = true;
		public uint randomSeed;
		public float time;
		int m_emitted;
		bool m_playing;

		public bool isPlaying { get { return m_playing; } }
		/// <summary>
		/// Emitted particles never expire here, so the count only grows until Clear. In Unity
		/// particles die after their lifetime as the system runs or is simulated.
		/// </summary>
		public int particleCount { get { return m_emitted; } }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Clear() { m_emitted = 0; }
		public void Emit(int count) { m_emitted += count; }
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
	}
	public class ParticleSystemRenderer : Renderer { }

	public enum AnimatorUpdateMode { Normal }

	public class AnimationEvent
	{
		public string stringParameter = "";
	}

	public class Animator : Behaviour
	{
		public bool applyRootMotion;
		public AnimatorUpdateMode updateMode;
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { m_params[name] = value; }
		public void Update(float deltaTime) { }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	// Holds what is set; "playing" stays true until Stop, or for a one-shot source, until the clip's
	// length has passed in game time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool ignoreListenerPause;
		float m_stopAt = -1f;
		bool m_playing;
		public readonly List<AudioClip> playedClips = new List<AudioClip>();

		public bool isPlaying
		{
			get
			{
				if (m_playing && !loop && m_stopAt >= 0f && Time.time >= m_stopAt) m_playing = false;
				return m_playing;
			}
		}
		public void Play() { if (clip == null) return; m_playing = true; m_stopAt = loop ? -1f : Time.time + clip.length; playedClips.Add(clip); }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			playedClips.Add(clip);
			m_playing = true;
			m_stopAt = Mathf.Max(m_stopAt, Time.time + clip.length);
		}
		public void Stop() { m_playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class GUIStyle
	{
	}

	// Immediate-mode GUI draws nothing here; a button answers true in the frame the player clicks
	// the button with its text (Host.ClickGUI).
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		internal static string s_clicked;
		internal static bool s_answered;
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			if (s_clicked == null || text != s_clicked) return false;
			s_answered = true;
			return true;
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
