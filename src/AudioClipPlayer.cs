/*
 * Plays its clip list through the AudioManager singleton when the chosen trigger event reaches
 * this object, or when Play is called directly. The trigger can be a click or a collision or
 * trigger enter or exit. Its settings are serialized but hidden from the Inspector, so they are
 * changed through the properties. Turning hasSpecialSettings on attaches a
 * SpecialAudioClipSettings component carrying the same player id, and Play then passes the clips
 * to that component's path instead of the plain volume type.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioClipPlayer : MonoBehaviour {
    #region serialized properties
    [SerializeField, HideInInspector]
    string m_playerId = string.Empty;
    [SerializeField, HideInInspector]
    AudioClipPlayTrigger m_playTrigger;
    [HideInInspector, SerializeField]
    bool m_hasSpecialSettings;
    [SerializeField, HideInInspector]
    SpecialAudioClipSettings m_specialSettings;
    [SerializeField, HideInInspector]
    VolumeLevelType m_volumeLevelType = VolumeLevelType.effect;
    #endregion

    public List<AudioClip> audioClips = new List<AudioClip>();

    #region public properties
    public string playerId {
        get { return m_playerId; }
        set {
            // Kept in step with the attached special settings so both carry the same id.
            m_playerId = value;
            if (m_specialSettings != null) {
                m_specialSettings.playerId = value;
            }
        }
    }

    public AudioClipPlayTrigger playTrigger {
        get { return m_playTrigger; }
        set { m_playTrigger = value; }
    }

    public VolumeLevelType volumeLevelType {
        get { return m_volumeLevelType; }
        set { m_volumeLevelType = value; }
    }

    public bool hasSpecialSettings {
        get { return m_hasSpecialSettings; }
        set {
            // Only a real change does any work, so setting the same value again neither adds a
            // second component nor destroys the current one.
            if (m_hasSpecialSettings != value) {
                m_hasSpecialSettings = value;
                if (m_hasSpecialSettings) {
                    m_specialSettings = this.gameObject.GetComponent<SpecialAudioClipSettings>();
                    // A found component whose playerId is non-null counts as already used, so a
                    // new one is added; a component with a null id is reused.
                    if (m_specialSettings == null || m_specialSettings.playerId != null) {
                        m_specialSettings = this.gameObject.AddComponent<SpecialAudioClipSettings>();
                    }
                    m_specialSettings.playerId = m_playerId;
                }
                else if (m_specialSettings != null) {
                    // m_specialSettings keeps the destroyed reference, which Unity's bool test in
                    // Play reads as false.
                    DestroyImmediate(m_specialSettings);
                }
            }
        }
    }
    #endregion

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Play() {
        if (m_specialSettings) {
            Singleton<AudioManager>.Instance.PlaySpecialAudioClips(audioClips, m_specialSettings);
        }
        else {
            Singleton<AudioManager>.Instance.PlayOneShotAudioClips(audioClips, m_volumeLevelType);
        }
    }

	void OnMouseDown() {
        if (m_playTrigger == AudioClipPlayTrigger.OnClick) {
            Play();
        }
	}

    void OnCollisionEnter(Collision col) {
        if (m_playTrigger == AudioClipPlayTrigger.OnCollisionEnter) {
            Play();
        }
    }

	void OnCollisionExit(Collision col) {
        if (m_playTrigger == AudioClipPlayTrigger.OnCollisionExit) {
            Play();
        }
	}

	void OnTriggerEnter(Collider col) {
        if (m_playTrigger == AudioClipPlayTrigger.OnTriggerEnter) {
            Play();
        }
	}

	void OnTriggerExit(Collider col) {
        if (m_playTrigger == AudioClipPlayTrigger.OnTriggerExit) {
            Play();
        }
	}

}
