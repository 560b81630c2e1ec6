using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup with a title, a description and Yes/No buttons; each button runs its callbacks and then
/// hides the window.
/// </summary>
public class ConfirmationWindow : UIWindow {

	public List<EventDelegate> onConfirmed = new List<EventDelegate>();
	public List<EventDelegate> onCanceled = new List<EventDelegate>();

	public UILabel titleLabel;
	public UILabel descriptionLabel;

	/// <summary>
	/// The Yes button's onClick.
	/// </summary>
	public void OnConfirmButtonClicked() {
		// Callbacks run before the click sound and before Hide, as in NotificationWindow.
		EventDelegate.Execute(onConfirmed);

		Singleton<AudioManager>.Instance.playButtonClickEnabled();

		Hide();
	}

	/// <summary>
	/// The No button's onClick.
	/// </summary>
	public void OnCancelButtonClicked() {
		EventDelegate.Execute(onCanceled);

		Singleton<AudioManager>.Instance.playButtonClickEnabled();

		Hide();
	}

	/// <summary>
	/// Replaces the confirm, cancel and closed lists (null leaves none) and shows the window.
	/// </summary>
	public void Show(string title, string description, List<EventDelegate> onConfirmed, List<EventDelegate> onCanceled, List<EventDelegate> onClosed) {
		this.titleLabel.text = title;
		this.descriptionLabel.text = description;
		this.onConfirmed = onConfirmed;
		this.onCanceled = onCanceled;
		this.onClosed = onClosed;

		Show();
	}
}
