/*
 * Event data for UpgradeUI open and close events, carrying the loaded scene index.
 */
using UnityEngine;

public class UpgradeUIEventArgs : System.EventArgs
{
	// constructor
	public UpgradeUIEventArgs()
	{
	}

	public int sceneNumber {get; set;}
}
