// Small helpers the scene and prefab builders use to put objects together.
using System;
using UnityEngine;

namespace Play
{
	public static class Build
	{
		// A new object, under parent when one is given.
		public static GameObject Obj(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		// Adds a component and sets its inspector values before the scene wakes it.
		public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			T c = go.AddComponent<T>();
			if (setup != null) setup(c);
			return c;
		}

		// A child object holding one component.
		public static T Child<T>(GameObject parent, string name, Action<T> setup = null) where T : Component
		{
			return Add(Obj(name, parent), setup);
		}

		public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	}
}
