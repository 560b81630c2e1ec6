/*
 * Event data holding the previous and new GameplayUIState of a UI state change.
 */
using UnityEngine;
using System;

public class InGameNGUIStateChangeEventArgs : EventArgs {
	public InGameNGUIStateChangeEventArgs() {}
	public GameplayUIState newState {
		get;
		set;
	}

	public GameplayUIState oldState {
		get;
		set;
	}
}
