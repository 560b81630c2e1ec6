// Stand-in for NGUI, written for this project: UICamera. NGUI's own input loop (raycasts from
// touches) is not rebuilt: the host delivers a player's UI input with Click and Press, and the
// messages reach the object as NGUI would send them (OnPress, OnClick, OnKey) through Notify.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
	public static GameObject selectedObject;

	Camera mCam;
	static readonly List<UICamera> s_list = new List<UICamera>();

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	void OnEnable() { s_list.Add(this); }
	void OnDisable() { s_list.Remove(this); }

	// As NGUI's keyboard input: the first enabled UICamera sends an arrow key that goes down to
	// the selected object as OnKey (a selected slider steps).
	void Update()
	{
		if (s_list[0] != this || selectedObject == null) return;
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow })
			if (Input.GetKeyDown(k)) Notify(selectedObject, "OnKey", k);
	}

	// Sends the message to an active object; a missing receiver is no error.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// NGUI reaches only objects whose collider is on; UIButton.isEnabled false turns it off. An
	// object without a collider takes input unless its UIButton is disabled that way.
	static bool TakesInput(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return false;
		UIButton b = go.GetComponent<UIButton>();
		return b == null || b.acceptsInput;
	}

	// The camera of the UICamera that would see the object: the nearest enabled one above it, else
	// any enabled one.
	static void SetCurrent(GameObject go)
	{
		UICamera cam = null;
		for (Transform t = go.transform; t != null && cam == null; t = t.parent)
		{
			UICamera c = t.GetComponent<UICamera>();
			if (c != null && c.enabled) cam = c;
		}
		if (cam == null)
			foreach (UICamera c in FindObjectsOfType<UICamera>())
				if (c.enabled) { cam = c; break; }
		if (cam != null) currentCamera = cam.cachedCamera;
	}

	static GameObject s_pressed;

	// Whether a touch is holding the object down (NGUI's currentTouch.pressed).
	public static bool IsPressed(GameObject go) { return go != null && s_pressed == go; }

	// A tap on an active object (false when it is not): it becomes the selected object, then gets
	// OnPress(true), OnClick and OnPress(false). A tap on a disabled button (see
	// TakesInput) lands but nothing happens, as in the game. NGUI reads touches in an Update, so
	// what the last frame loaded has had its Start (Click and Press).
	public static bool Click(GameObject go)
	{
		World.RunStarts();
		if (go == null || !go.activeInHierarchy) return false;
		if (!TakesInput(go)) return true;
		SetCurrent(go);
		selectedObject = go;
		Notify(go, "OnPress", true);
		Notify(go, "OnClick", null);
		Notify(go, "OnPress", false);
		return true;
	}

	// A touch going down on an active object (it becomes selected) or coming up (the
	// selection is cleared); the object gets OnPress(pressed). False when it is not active. A
	// release reaches the object that took the press even if it was disabled since.
	public static bool Press(GameObject go, bool pressed)
	{
		World.RunStarts();
		bool active = go != null && go.activeInHierarchy;
		if (!pressed)
		{
			if (selectedObject == go) selectedObject = null;
			bool held = s_pressed == go && go != null;
			if (held) s_pressed = null;
			if (!active) return false;
			if (!held && !TakesInput(go)) return true;
		}
		else
		{
			if (!active) return false;
			if (!TakesInput(go)) return true;
			s_pressed = go;
			selectedObject = go;
		}
		SetCurrent(go);
		Notify(go, "OnPress", pressed);
		return true;
	}
}
