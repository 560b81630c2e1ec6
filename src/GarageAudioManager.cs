using UnityEngine;

/// <summary>
/// Starts garage music once when this object starts; nothing here stops it.
/// </summary>
public class GarageAudioManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AudioManager.Instance.playGarageMusic();
	}
}
