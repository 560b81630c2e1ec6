// Stand-in for NGUI, written for this project: panels and layout (UIPanel, UIRoot, UIAnchor,
// UIGrid, UIScrollView, UIDragScrollView, UICenterOnChild, SpringPanel). Panels keep their
// alpha, depth and clip region; scrolling moves the panel and counter-moves its clip offset, so
// the visible region stays where it is while the content slides.
using System.Collections.Generic;
using UnityEngine;

public static class UIDrawCall
{
	public enum Clipping { None = 0, SoftClip = 3 }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	// Center (x, y) and size (z, w) of the clip region in the panel's space, before clipOffset.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	// Bottom-left, top-left, top-right and bottom-right corners in world space: of the clip region
	// when clipping, else of the view of the camera above the panel (or of the screen, sized as
	// the UIRoot sees it).
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = new Vector3[4];
			if (mClipping != UIDrawCall.Clipping.None)
			{
				float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
				float hw = mClipRange.z * 0.5f, hh = mClipRange.w * 0.5f;
				Transform t = transform;
				c[0] = t.TransformPoint(cx - hw, cy - hh, 0f);
				c[1] = t.TransformPoint(cx - hw, cy + hh, 0f);
				c[2] = t.TransformPoint(cx + hw, cy + hh, 0f);
				c[3] = t.TransformPoint(cx + hw, cy - hh, 0f);
				return c;
			}
			Camera cam = NGUITools.FindInParents<Camera>(gameObject);
			if (cam != null)
			{
				float z = Vector3.Dot(transform.position - cam.transform.position, cam.transform.forward);
				c[0] = cam.ViewportToWorldPoint(new Vector3(0f, 0f, z));
				c[1] = cam.ViewportToWorldPoint(new Vector3(0f, 1f, z));
				c[2] = cam.ViewportToWorldPoint(new Vector3(1f, 1f, z));
				c[3] = cam.ViewportToWorldPoint(new Vector3(1f, 0f, z));
				return c;
			}
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			Transform space = root != null ? root.transform : transform;
			float h = root != null ? root.activeHeight : Screen.height;
			float w = Screen.height > 0 ? h * Screen.width / Screen.height : h;
			c[0] = space.TransformPoint(-w * 0.5f, -h * 0.5f, 0f);
			c[1] = space.TransformPoint(-w * 0.5f, h * 0.5f, 0f);
			c[2] = space.TransformPoint(w * 0.5f, h * 0.5f, 0f);
			c[3] = space.TransformPoint(w * 0.5f, -h * 0.5f, 0f);
			return c;
		}
	}
}

// Scales its object by 2 / activeHeight every frame while enabled, so activeHeight UI units span
// the height of an orthographic camera of size 1.
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight { get { return Mathf.Max(2, manualHeight); } }

	void Start() { UpdateScale(); }
	void Update() { UpdateScale(); }

	void UpdateScale()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

// Only records the side it was meant to hold to; the stand-in does not move it.
public class UIAnchor : MonoBehaviour
{
	public enum Side { Left, Center }

	public Side side = Side.Center;
}

// Only holds its place: nothing here asks it to lay its children out, so it moves none.
public class UIGrid : MonoBehaviour
{
}

// A scrolled panel (the UIPanel on its object). No dragging happens in this player; the view is
// moved by SpringPanel and UICenterOnChild, and ResetPosition puts it back where it started.
public class UIScrollView : MonoBehaviour
{
	public float momentumAmount = 35f;
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;
	bool mHasStart;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	void Awake() { RememberStart(); }

	void RememberStart()
	{
		mHasStart = true;
		mStartPosition = transform.localPosition;
		if (panel != null) mStartClipOffset = panel.clipOffset;
	}

	public void ResetPosition()
	{
		if (!mHasStart) RememberStart();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		currentMomentum = Vector3.zero;
		transform.localPosition = mStartPosition;
		if (panel != null) panel.clipOffset = mStartClipOffset;
	}
}

// Lets a drag on its object scroll scrollView (found above it when unset).
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start() { FindScrollView(); }

	public void FindScrollView()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}
}

// Springs the scroll view above it so that a child lands in the middle of the panel's view;
// onFinished runs when it gets there.
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel panel = sv != null ? sv.panel : NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null)
		{
			if (onFinished != null) onFinished();
			return;
		}
		Transform pt = panel.transform;
		Vector3[] corners = panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(center);
		if (sv != null)
		{
			offset.y = 0f;
			sv.currentMomentum = Vector3.zero;
		}
		offset.z = 0f;
		offset = pt.localRotation * Vector3.Scale(offset, pt.localScale);
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
	}
}

// Moves its object's local position to target, quickly at first and slowing down (the higher the
// strength, the faster), in real time; a UIPanel on the object has its clip offset moved back by
// as much. On arrival it disables itself and runs onFinished.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-Mathf.Max(strength, 0.01f) * RealTime.deltaTime));
		bool done = (target - after).sqrMagnitude < 0.0025f;
		if (done) after = target;
		t.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 moved = Quaternion.Inverse(t.localRotation) * (after - before);
			panel.clipOffset = new Vector2(panel.clipOffset.x - moved.x, panel.clipOffset.y - moved.y);
		}
		if (!done) return;
		enabled = false;
		if (onFinished == null) return;
		onFinished();
	}
}
