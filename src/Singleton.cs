using System;
using UnityEngine;

/// <summary>
/// Names the prefab that Singleton loads for its instance; without a name the class name is used.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class PrefabAttribute : Attribute
{
	public readonly string Name;

	public PrefabAttribute() { }
	public PrefabAttribute(string name) { Name = name; }
}

/// <summary>
/// One instance per class, kept across scene loads. Instance finds the scene's instance or creates
/// it from its [Prefab] (a new GameObject when there is none), and runs PreInitialize and
/// Initialize once before it is handed out. Once the application is quitting (a quit that a handler
/// cancels included) Instance hands out only a live instance and creates none.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T s_instance;
	private static bool s_applicationIsQuitting;
	private bool m_initialized;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (T)FindObjectOfType(typeof(T));
			}
			if (s_instance == null)
			{
				if (s_applicationIsQuitting)
				{
					return null;
				}
				s_instance = Create();
			}
			s_instance.InitializeOnce();
			return s_instance;
		}
	}

	private static T Create()
	{
		PrefabAttribute prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
		GameObject prefabGo = prefab != null ? Resources.Load(prefab.Name ?? typeof(T).Name) as GameObject : null;
		if (prefabGo != null)
		{
			T created = ((GameObject)Instantiate(prefabGo)).GetComponent<T>();
			if (created != null)
			{
				return created;
			}
			Debug.LogWarning("Prefab " + prefabGo.name + " has no " + typeof(T).Name);
		}
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	private void InitializeOnce()
	{
		if (m_initialized)
		{
			return;
		}
		m_initialized = true;
		DontDestroyOnLoad(gameObject);
		PreInitialize();
		Initialize();
	}

	/// <summary>
	/// The first instance to wake becomes the singleton; a later one destroys its own object.
	/// </summary>
	public virtual void Awake()
	{
		if (s_instance == null)
		{
			s_instance = (T)this;
		}
		else if (s_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		InitializeOnce();
	}

	public virtual void PreInitialize() { }

	public virtual void Initialize() { }

	protected virtual void OnApplicationQuit()
	{
		s_applicationIsQuitting = true;
	}
}
