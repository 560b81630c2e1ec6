// Stand-in for TouchScript's gestures (Gesture, TapGesture, ScaleGesture, SimpleScaleGesture),
// written for this project: taps come from the host's Host.Tapped, pinches from ScaleGesture.Pinch.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		// Whether a touch on that object reaches this gesture: it is the gesture's object or below it.
		protected bool Receives(GameObject hit)
		{
			if (!isActiveAndEnabled || hit == null) return false;
			for (Transform t = hit.transform; t != null; t = t.parent)
				if (t == transform) return true;
			return false;
		}
	}

	public class TapGesture : Gesture
	{
		public event EventHandler<EventArgs> Tapped;

		void OnEnable() { Host.Tapped += OnHostTapped; }
		void OnDisable() { Host.Tapped -= OnHostTapped; }

		void OnHostTapped(GameObject hit)
		{
			if (!Receives(hit)) return;
			EventHandler<EventArgs> handler = Tapped;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}

	public class ScaleGesture : Gesture
	{
		public event EventHandler<EventArgs> ScaleStarted;
		public event EventHandler<EventArgs> Scaled;
		public event EventHandler<EventArgs> ScaleCompleted;

		float m_localDeltaScale = 1f;
		// The scale change of the current step (factor during Scaled, 1 otherwise).
		public float LocalDeltaScale { get { return m_localDeltaScale; } }

		// For the host: a pinch by factor on every enabled scale gesture on go (ScaleStarted, Scaled,
		// ScaleCompleted); false if there is none.
		public static bool Pinch(GameObject go, float factor)
		{
			if (go == null) return false;
			bool any = false;
			foreach (ScaleGesture g in go.GetComponents<ScaleGesture>())
			{
				if (!g || !g.isActiveAndEnabled) continue;
				any = true;
				g.m_localDeltaScale = 1f;
				if (g.ScaleStarted != null) g.ScaleStarted(g, EventArgs.Empty);
				if (!g) continue;
				g.m_localDeltaScale = factor;
				if (g.Scaled != null) g.Scaled(g, EventArgs.Empty);
				g.m_localDeltaScale = 1f;
				if (g && g.ScaleCompleted != null) g.ScaleCompleted(g, EventArgs.Empty);
			}
			return any;
		}
	}
}

namespace TouchScript.Gestures.Simple
{
	public class SimpleScaleGesture : ScaleGesture { }
}
