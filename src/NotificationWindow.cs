using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup with a title, a description and an OK button; OK runs the onDismiss callbacks and then
/// hides the window.
/// </summary>
public class NotificationWindow : UIWindow {

	public List<EventDelegate> onDismiss = new List<EventDelegate>();

	public UILabel titleLabel;
	public UILabel descriptionLabel;

	public void OnOkButtonClicked() {
		// Callbacks run before the click sound and before Hide.
		EventDelegate.Execute(onDismiss);

		Singleton<AudioManager>.Instance.playButtonClickEnabled();

		Hide();
	}

	/**
	 * Show a window with a single title with an OK dismiss button
	 * [IN] title - Window title
	 * [IN] description - Window description
	 * */
	public void Show(string title, string description) {
		Show(title, description, null, null, null);
	}

	/**
	 * Show a window with a single title with an OK dismiss button
	 * [IN] title - Window title
	 * [IN] description - Window description
	 * [IN] onDismiss - Callback event on window dismiss
	 * */
	public void Show(string title, string description, List<EventDelegate> onDismiss) {
		Show(title, description, onDismiss, null, null);
	}

	/**
	 * Show a window with a single title with an OK dismiss button
	 * [IN] title - Window title
	 * [IN] description - Window description
	 * [IN] onDismiss - Callback event on window dismiss
	 * [IN] onOpened - Callback event on window opened
	 * [IN] onClosed - Callback event on window close
	 * */
	public void Show(string title, string description, List<EventDelegate> onDismiss, List<EventDelegate> onOpened, List<EventDelegate> onClosed) {
		this.titleLabel.text = title;
		this.descriptionLabel.text = description;
		// Replaces the lists rather than adding to them. The shorter overloads pass null, which
		// drops callbacks left from an earlier Show.
		this.onDismiss = onDismiss;
		this.onOpened = onOpened;
		this.onClosed = onClosed;

		Show();
	}

	/// <summary>
	/// Call after Show, because Show overwrites onDismiss.
	/// </summary>
	public void AddOnDismiss(EventDelegate dismissDelegate) {
		if(onDismiss == null) {
			onDismiss = new List<EventDelegate>();
		}

		onDismiss.Add(dismissDelegate);
	}
}
