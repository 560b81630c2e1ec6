/// <summary>
/// Which of GameStateManager's volumes a sound plays at (always times masterVolume).
/// </summary>
public enum VolumeLevelType
{
	music,
	effect,
	ambience
}

/// <summary>
/// The event on which an AudioClipPlayer plays its clips.
/// </summary>
public enum AudioClipPlayTrigger
{
	OnClick,
	OnCollisionEnter,
	OnCollisionExit,
	OnTriggerEnter,
	OnTriggerExit
}
