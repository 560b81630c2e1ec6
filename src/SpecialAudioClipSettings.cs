using UnityEngine;

/// <summary>
/// An AudioClipPlayer's own way of playing its clips, used instead of its volumeLevelType alone.
/// </summary>
public class SpecialAudioClipSettings : MonoBehaviour
{
	/// <summary>
	/// The id of the AudioClipPlayer using these settings; null while none has claimed them.
	/// </summary>
	public string playerId;
	public VolumeLevelType volumeLevelType = VolumeLevelType.effect;
	/// <summary>
	/// Scales the volume of that kind of sound, 0 to 1.
	/// </summary>
	public float volumeScale = 1f;
}
