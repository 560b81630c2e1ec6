/*
 * Shows or hides its own GameObject and then runs the onOpened or onClosed delegates. SetDepth
 * writes to the UIPanel cached in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWindow : MonoBehaviour {

	UIPanel m_cachedPanel;

	public List<EventDelegate> onOpened = new List<EventDelegate>();
	public List<EventDelegate> onClosed = new List<EventDelegate>();

	void Awake()
	{
		m_cachedPanel = gameObject.GetComponent<UIPanel>();
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		EventDelegate.Execute(onOpened);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
		EventDelegate.Execute(onClosed);
	}
	
	public void SetDepth(int depth)
	{
		m_cachedPanel.depth = depth; 
	}

	/// <summary>
	/// Recreates the list if the public field was set to null, so adding always succeeds.
	/// </summary>
	public void AddOnOpened(EventDelegate openedDelegate)
	{
		if (onOpened == null)
			onOpened = new List<EventDelegate>();

		onOpened.Add(openedDelegate);
	}

	public void AddOnClosed(EventDelegate closedDelegate)
	{
		if (onClosed == null)
			onClosed = new List<EventDelegate>();
		
		onClosed.Add(closedDelegate);		
	}
}
