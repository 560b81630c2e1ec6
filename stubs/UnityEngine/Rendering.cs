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
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public int renderQueue = 2000;
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			foreach (KeyValuePair<string, object> p in source.m_props) m_props[p.Key] = p.Value;
		}
		public Material(string contents) { }

		public bool HasProperty(string propertyName) { return propertyName == "_Color" || propertyName == "_MainTex" || m_props.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; else m_props[propertyName] = value; }
		public Color GetColor(string propertyName) { object v; return propertyName == "_Color" ? color : m_props.TryGetValue(propertyName, out v) ? (Color)v : Color.clear; }
		public void SetFloat(string propertyName, float value) { m_props[propertyName] = value; }
		public float GetFloat(string propertyName) { object v; return m_props.TryGetValue(propertyName, out v) ? (float)v : 0f; }
		public void SetTexture(string propertyName, Texture value) { if (propertyName == "_MainTex") mainTexture = value; else m_props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { object v; return propertyName == "_MainTex" ? mainTexture : m_props.TryGetValue(propertyName, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; else m_props[propertyName + "_ST"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { object v; return propertyName == "_MainTex" ? mainTextureOffset : m_props.TryGetValue(propertyName + "_ST", out v) ? (Vector2)v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { if (propertyName == "_MainTex") mainTextureScale = scale; }
		public Vector2 GetTextureScale(string propertyName) { return mainTextureScale; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
	}

	// Keeps real pixels; Apply has nothing to upload to.
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		int m_width, m_height;
		public TextureFormat format = TextureFormat.RGBA32;
		public bool readable = true;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width; m_height = height; this.format = format;
			m_pixels = Enumerable.Repeat(new Color(1f, 1f, 1f, 1f), width * height).ToArray();
		}
		public override int width { get { return m_width; } set { } }
		public override int height { get { return m_height; } set { } }
		void CheckReadable() { if (!readable) throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts."); }
		public Color[] GetPixels() { CheckReadable(); return (Color[])m_pixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color32[] GetPixels32() { return GetPixels().Select(c => (Color32)c).ToArray(); }
		public void SetPixels(Color[] colors) { CheckReadable(); if (colors.Length != m_pixels.Length) throw new UnityException("SetPixels: wrong size"); m_pixels = (Color[])colors.Clone(); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		public void SetPixels32(Color32[] colors) { SetPixels(colors.Select(c => (Color)c).ToArray()); }
		public Color GetPixel(int x, int y) { CheckReadable(); return m_pixels[Mathf.Clamp(y, 0, m_height - 1) * m_width + Mathf.Clamp(x, 0, m_width - 1)]; }
		public void SetPixel(int x, int y, Color color) { CheckReadable(); if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = color; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (makeNoLongerReadable) readable = false; }
		public bool Resize(int width, int height) { m_width = width; m_height = height; m_pixels = new Color[width * height]; return true; }
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Bounds bounds;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}
	public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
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
		public Material[] materials { get { Material m = material; return (Material[])m_materials.Clone(); } set { m_materials = (Material[])value.Clone(); m_instanced = true; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		internal Vector3[] m_positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public class TrailRenderer : Renderer { public float time = 5f, startWidth = 1f, endWidth; }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public class Font : Object { public Material material; }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public float offsetZ;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public FontStyle fontStyle;
		public Font font;
		public bool richText = true;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Screen and world coordinates map through an orthographic or perspective projection of the
	// camera's pose onto Screen's size.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } set { } }
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		public bool useOcclusionCulling = true;

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras
		{
			get { return World.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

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
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
		public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
		public void Render() { }
	}
	public class RenderTexture : Texture { }
	public class GUILayer : Behaviour { }
	public class FlareLayer : Behaviour { }

	public enum LightType { Spot, Directional, Point }
	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; public float range = 10f; public LightType type = LightType.Point; }

	public class ParticleSystem : Component
	{
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public float gravityModifier;
		public float playbackSpeed = 1f;
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public uint randomSeed;
		public float time;
		int m_emitted;
		bool m_playing;

		public bool isPlaying { get { return m_playing; } }
		public bool isStopped { get { return !m_playing; } }
		public bool isPaused { get { return false; } }
		public int particleCount { get { return m_emitted; } }
		public void Play() { m_playing = true; }
		public void Play(bool withChildren) { Play(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_playing = false; }
		public void Pause() { m_playing = false; }
		public void Clear() { m_emitted = 0; }
		public void Emit(int count) { m_emitted += count; }
		public void Simulate(float t) { time += t; }
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
	}
	public class ParticleSystemRenderer : Renderer { }
	public class ParticleEmitter : Component { public bool emit; }
	public class ParticleAnimator : Component { public bool autodestruct; }

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum AnimatorCullingMode { AlwaysAnimate, BasedOnRenderers }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class AnimationClip : Object { public float length; public WrapMode wrapMode; public void AddEvent(AnimationEvent evt) { } }
	public class AnimationEvent
	{
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public float time;
	}
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return Linear(timeStart, valueStart, timeEnd, valueEnd); }
	}
	[Serializable] public struct Keyframe { public float time, value, inTangent, outTangent; public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; } }

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		string m_playing;
		public bool isPlaying { get { return m_playing != null; } }
		public bool Play() { m_playing = clip != null ? clip.name : ""; return true; }
		public bool Play(string animation) { m_playing = animation; return true; }
		public void CrossFade(string animation) { m_playing = animation; }
		public void Stop() { m_playing = null; }
		public bool IsPlaying(string name) { return m_playing == name; }
		public System.Collections.IEnumerator GetEnumerator() { return new object[0].GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object { }
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;
		public AnimatorUpdateMode updateMode;
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		public string currentState = "";

		public void SetBool(string name, bool value) { m_params[name] = value; }
		public bool GetBool(string name) { object v; return m_params.TryGetValue(name, out v) && (bool)v; }
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public float GetFloat(string name) { object v; return m_params.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public int GetInteger(string name) { object v; return m_params.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetTrigger(string name) { m_params[name] = true; }
		public void ResetTrigger(string name) { m_params.Remove(name); }
		public void Play(string stateName) { currentState = stateName; }
		public void Play(string stateName, int layer) { currentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
		public static int StringToHash(string name) { return name.GetHashCode(); }
		public void Update(float deltaTime) { }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public int samples, channels = 1, frequency = 44100;
		public bool isReadyToPlay { get { return true; } }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	// Holds what is set; "playing" stays true until Stop, or for a one-shot source, until the clip's
	// length has passed in game time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume, ignoreListenerPause, bypassEffects;
		public float panLevel = 1f, pan, spread, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public float time;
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
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			playedClips.Add(clip);
			m_playing = true;
			m_stopAt = Mathf.Max(m_stopAt, Time.time + clip.length);
		}
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; } }
	}
	public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
	public class GUISkin : Object { public GUIStyle button = new GUIStyle(), label = new GUIStyle(), box = new GUIStyle(); }

	// Immediate-mode GUI draws nothing here; buttons are never pressed.
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static GUISkin skin = new GUISkin();
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static string TextField(Rect position, string text) { return text; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
