/*
 * Singleton that shows pooled notification and confirmation windows under the UI camera and closes
 * them in stack order. Initialize must run first: it builds both pools from the prefabs, caches
 * the camera transform and creates the single close callback handed to every window. Each Show
 * call pulls an object from the matching pool, resets its transform, pushes the window and gives
 * it the next depth. OnUIWindowClosed undoes those steps for the top window and returns its object
 * to its pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[PrefabAttribute]
public class UIWindowManager : Singleton<UIWindowManager> 
{
	public Camera uiWindowCamera;

	/// <summary>
	/// True while at least one window has been shown and not yet closed, as tracked by the depth
	/// counter.
	/// </summary>
	public bool isAnyWindowVisible
	{
		get
		{
			return m_currentTopMostWindowDepth >= 0;
		}
	}

    private Transform m_uiWindowCameraTransform;

	public GameObject notificationWindowPrefab;
	public GameObject confirmationWindowPrefab;

    private Pool m_notificationWindowPool;
    private Pool m_confirmationWindowPool;

	private readonly string NOTIFICATIONWINDOWPOOLID = "notification_window_pool";
	private readonly string CONFIRMATIONWINDOWPOOLID = "confirmation_window_pool";

	private readonly int INITIALNOTIFICATIONWINDOWPOOLSIZE = 1;
	private readonly int INITIALCONFIRMATIONWINDOWPOOLSIZE = 1;

	/// <summary>
	/// -1 means no window is open; otherwise it is the depth of the topmost window, one less than
	/// the number of open windows.
	/// </summary>
	private int m_currentTopMostWindowDepth = -1;

	/// <summary>
	/// Passed to each window's Show as its close delegates, so closing any window runs
	/// OnUIWindowClosed.
	/// </summary>
	private List<EventDelegate> m_onUIWindowClosed;

	/// <summary>
	/// Open windows, most recent on top; OnUIWindowClosed pops from here.
	/// </summary>
	private Stack<UIWindow> m_visibleUIWindows = new Stack<UIWindow>();

	public override void Initialize()
	{
		m_notificationWindowPool = PoolManager.Instance.InitializePoolFromPrefab (NOTIFICATIONWINDOWPOOLID, notificationWindowPrefab, INITIALNOTIFICATIONWINDOWPOOLSIZE, false);
		m_confirmationWindowPool = PoolManager.Instance.InitializePoolFromPrefab (CONFIRMATIONWINDOWPOOLID, confirmationWindowPrefab, INITIALCONFIRMATIONWINDOWPOOLSIZE, false);
		m_onUIWindowClosed = new List<EventDelegate> () { new EventDelegate (OnUIWindowClosed) };

        m_uiWindowCameraTransform = uiWindowCamera.transform;
	}

	public void ShowConfirmationWindow(string title, string description, List<EventDelegate> onConfirmed, List<EventDelegate> onCanceled)
	{
		GameObject confirmationWindowObject = m_confirmationWindowPool.GetGameObjectFromPool ();
		Transform confirmationWindowObjectTransform = confirmationWindowObject.transform;
        // Unit scale and zero local position put a reused pooled object at the camera's origin,
        // whatever state it was left in last time.
        confirmationWindowObjectTransform.parent = m_uiWindowCameraTransform;
        confirmationWindowObjectTransform.localScale = Vector3.one;
        confirmationWindowObjectTransform.localPosition = Vector3.zero;

		ConfirmationWindow window = confirmationWindowObject.GetComponent<ConfirmationWindow> ();
		m_visibleUIWindows.Push (window);
		window.Show (title, description, onConfirmed, onCanceled, m_onUIWindowClosed);
		window.SetDepth (IncrementTopMostWindowDepth ());
	}

	public void ShowNotificationWindow(string title, string description)
	{
		ShowNotificationWindow (title, description, null);
	}

	public void ShowNotificationWindow(string title, string description, List<EventDelegate> onDismissed)
	{
		GameObject notificationWindowObject = m_notificationWindowPool.GetGameObjectFromPool ();
		Transform notificationWindowObjectTransform = notificationWindowObject.transform;
        notificationWindowObjectTransform.parent = m_uiWindowCameraTransform;
        notificationWindowObjectTransform.localScale = Vector3.one;
        notificationWindowObjectTransform.localPosition = Vector3.zero;

		NotificationWindow window = notificationWindowObject.GetComponent<NotificationWindow> ();
		m_visibleUIWindows.Push (window);
		window.Show (title, description, onDismissed, null, m_onUIWindowClosed);
		window.SetDepth (IncrementTopMostWindowDepth ());
	}

	/// <summary>
	/// Example: from -1 the first window gets depth 0, the next 1, then 2.
	/// </summary>
	private int IncrementTopMostWindowDepth()
	{
		int newDepth = m_currentTopMostWindowDepth < 0 ? 0 : m_currentTopMostWindowDepth + 1;
		m_currentTopMostWindowDepth = newDepth;
		return newDepth;
	}

	/// <summary>
	/// Stops at -1: from 0 it goes to -1, and from -1 it stays at -1.
	/// </summary>
	private int DecrementTopMostWindowDepth()
	{
		int newDepth = m_currentTopMostWindowDepth > 0 ? m_currentTopMostWindowDepth - 1 : -1;
		m_currentTopMostWindowDepth = newDepth;
		return newDepth;
	}

	private void OnUIWindowClosed()
	{
		DecrementTopMostWindowDepth ();

		// Pops the most recent window whichever window triggered the callback, so windows are
		// expected to close in reverse order of opening.
		UIWindow window = m_visibleUIWindows.Pop ();

		NotificationWindow notificationWindow = window as NotificationWindow;
		if (notificationWindow != null) 
		{
			m_notificationWindowPool.ReturnGameObjectToPool (notificationWindow.gameObject);
			return;
		}

		ConfirmationWindow confirmationWindow = window as ConfirmationWindow;
		if (confirmationWindow != null) 
		{
			m_confirmationWindowPool.ReturnGameObjectToPool (confirmationWindow.gameObject);
			return;
		}
	}
}
