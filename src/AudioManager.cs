using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds through AudioSources on its own object, each at masterVolume times the
/// volume GameStateManager holds for its kind of sound, and applies volume changes when
/// GameStateManager.volumeChangedFlag is set. The clips are inspector references; a null clip
/// plays nothing.
/// </summary>
[Prefab]
public class AudioManager : Singleton<AudioManager>
{
	#region clips
	public AudioClip garageMusicClip;

	public AudioClip buttonClickEnabledClip;
	public AudioClip buttonClickDisabledClip;
	public AudioClip upgradeBoughtClip;
	public AudioClip upgradeFitClip;
	public AudioClip vehicleChangedClip;
	public AudioClip paintClickedClip;

	public AudioClip appleClip;
	public AudioClip tntClip;
	public AudioClip frontflipClip;
	public AudioClip backflipClip;
	public AudioClip wheelHitClip;
	public AudioClip wheelHitSpikeClip;
	public AudioClip gruntClip;
	public AudioClip boneCrackClip;
	public AudioClip levelCompletedClip;
	public AudioClip levelFailedClip;
	public AudioClip levelResetClip;

	/// <summary>
	/// Indexed by DestructibleMaterialInfo's material IDs.
	/// </summary>
	public AudioClip[] destructibleHitClips = new AudioClip[DestructibleMaterialInfo.materialCount];
	public AudioClip[] destructibleDieClips = new AudioClip[DestructibleMaterialInfo.materialCount];
	#endregion

	AudioSource m_musicSource;
	AudioSource m_effectSource;
	AudioSource m_ambienceSource;
	/// <summary>
	/// Button and garage sounds at the effect volume; they keep playing while the game is paused,
	/// so the pause menu's own clicks are heard.
	/// </summary>
	AudioSource m_interfaceSource;
	/// <summary>
	/// Grunts at the effect volume, on their own so isPainClipPlaying can tell.
	/// </summary>
	AudioSource m_painSource;

	public override void Initialize()
	{
		m_musicSource = AddSource(true);
		m_musicSource.loop = true;
		m_effectSource = AddSource(false);
		m_ambienceSource = AddSource(false);
		m_interfaceSource = AddSource(true);
		m_painSource = AddSource(false);
		ApplyVolumes();
	}

	AudioSource AddSource(bool ignorePause)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.ignoreListenerPause = ignorePause;
		return source;
	}

	void Update()
	{
		GameStateManager gsm = Singleton<GameStateManager>.Instance;
		if (gsm.volumeChangedFlag)
		{
			ApplyVolumes();
			gsm.volumeChangedFlag = false;
		}
	}

	void ApplyVolumes()
	{
		m_musicSource.volume = Volume(VolumeLevelType.music);
		m_effectSource.volume = Volume(VolumeLevelType.effect);
		m_interfaceSource.volume = Volume(VolumeLevelType.effect);
		m_painSource.volume = Volume(VolumeLevelType.effect);
		m_ambienceSource.volume = Volume(VolumeLevelType.ambience);
	}

	float Volume(VolumeLevelType type)
	{
		GameStateManager gsm = Singleton<GameStateManager>.Instance;
		switch (type)
		{
		case VolumeLevelType.music:
			return gsm.masterVolume * gsm.musicVolume;
		case VolumeLevelType.ambience:
			return gsm.masterVolume * gsm.ambienceVolume;
		default:
			return gsm.masterVolume * gsm.effectVolume;
		}
	}

	AudioSource Source(VolumeLevelType type)
	{
		switch (type)
		{
		case VolumeLevelType.music:
			return m_musicSource;
		case VolumeLevelType.ambience:
			return m_ambienceSource;
		default:
			return m_effectSource;
		}
	}

	static void PlayOneShot(AudioSource source, AudioClip clip, float volumeScale = 1f)
	{
		if (clip != null)
		{
			source.PlayOneShot(clip, volumeScale);
		}
	}

	#region clips given by callers
	public void PlayOneShotAudioClip(AudioClip clip, VolumeLevelType volumeLevelType)
	{
		PlayOneShot(Source(volumeLevelType), clip);
	}

	/// <summary>
	/// Plays every clip in the list at once.
	/// </summary>
	public void PlayOneShotAudioClips(List<AudioClip> clips, VolumeLevelType volumeLevelType)
	{
		foreach (AudioClip clip in clips)
		{
			PlayOneShot(Source(volumeLevelType), clip);
		}
	}

	/// <summary>
	/// Plays every clip in the list at once, as the settings' kind of sound scaled by their
	/// volumeScale.
	/// </summary>
	public void PlaySpecialAudioClips(List<AudioClip> clips, SpecialAudioClipSettings settings)
	{
		foreach (AudioClip clip in clips)
		{
			PlayOneShot(Source(settings.volumeLevelType), clip, settings.volumeScale);
		}
	}
	#endregion

	#region interface and garage
	/// <summary>
	/// Starts the garage music looping, unless it is already playing.
	/// </summary>
	public void playGarageMusic()
	{
		if (m_musicSource.clip == garageMusicClip && m_musicSource.isPlaying)
		{
			return;
		}
		m_musicSource.clip = garageMusicClip;
		if (garageMusicClip != null)
		{
			m_musicSource.Play();
		}
	}

	public void playButtonClickEnabled()
	{
		PlayOneShot(m_interfaceSource, buttonClickEnabledClip);
	}

	public void playButtonClickDisabled()
	{
		PlayOneShot(m_interfaceSource, buttonClickDisabledClip);
	}

	public void playUpgradeBought()
	{
		PlayOneShot(m_interfaceSource, upgradeBoughtClip);
	}

	public void playUpgradeFit()
	{
		PlayOneShot(m_interfaceSource, upgradeFitClip);
	}

	public void playVehicleChanged()
	{
		PlayOneShot(m_interfaceSource, vehicleChangedClip);
	}

	public void playPaintClicked()
	{
		PlayOneShot(m_interfaceSource, paintClickedClip);
	}
	#endregion

	#region gameplay
	public void playApple()
	{
		PlayOneShot(m_effectSource, appleClip);
	}

	public void playTNT()
	{
		PlayOneShot(m_effectSource, tntClip);
	}

	public void playFrontflip()
	{
		PlayOneShot(m_effectSource, frontflipClip);
	}

	public void playBackflip()
	{
		PlayOneShot(m_effectSource, backflipClip);
	}

	public void playWheelHit()
	{
		PlayOneShot(m_effectSource, wheelHitClip);
	}

	public void playWheelHitSpike()
	{
		PlayOneShot(m_effectSource, wheelHitSpikeClip);
	}

	public void playGrunt()
	{
		PlayOneShot(m_painSource, gruntClip);
	}

	public bool isPainClipPlaying()
	{
		return m_painSource.isPlaying;
	}

	public void playBoneCrack()
	{
		PlayOneShot(m_effectSource, boneCrackClip);
	}

	public void playDestructibleHit(int materialId)
	{
		PlayOneShot(m_effectSource, destructibleHitClips[materialId]);
	}

	public void playDestructibleDie(int materialId)
	{
		PlayOneShot(m_effectSource, destructibleDieClips[materialId]);
	}
	#endregion

	#region level
	public void levelCompleted()
	{
		PlayOneShot(m_effectSource, levelCompletedClip);
	}

	public void levelFailed()
	{
		PlayOneShot(m_effectSource, levelFailedClip);
	}

	/// <summary>
	/// A restart also ends a pause, since LevelManager restarts from the pause menu without
	/// continuing first.
	/// </summary>
	public void levelReset()
	{
		unPause();
		PlayOneShot(m_effectSource, levelResetClip);
	}

	/// <summary>
	/// Pauses every sound but the music and the interface sounds, through AudioListener.pause.
	/// </summary>
	public void pause()
	{
		AudioListener.pause = true;
	}

	public void unPause()
	{
		AudioListener.pause = false;
	}

	/// <summary>
	/// Leaving a level from its pause menu loads the next scene without continuing the game, so a
	/// scene load ends any pause.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		unPause();
	}
	#endregion

	/// <summary>
	/// Makes the object's AudioListener (added if missing) the only enabled one.
	/// </summary>
	public void SetAudioListener(GameObject listenerObject)
	{
		foreach (AudioListener listener in FindObjectsOfType<AudioListener>())
		{
			listener.enabled = false;
		}
		listenerObject.GetOrAddComponent<AudioListener>().enabled = true;
	}
}
