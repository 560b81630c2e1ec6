/*
 * Plays registered clips through the AudioManager when this object collides, optionally filtered
 * by impact speed and by whether the clip is still sounding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayAudioClipOnCollisionEnter : MonoBehaviour {

	public bool playOverlapping = false;
	private List<AudioClipWithvelocityThreshold> clips = new List<AudioClipWithvelocityThreshold>();
	

	void OnCollisionEnter(Collision hit) {
		if(clips != null && Singleton<AudioManager>.Instance != null) {
			foreach(AudioClipWithvelocityThreshold clip in clips) {
				// Equivalent to playOverlapping or the clip not currently playing.
				if((!playOverlapping && !clip.playing) || playOverlapping) {
					// A threshold of 0 means any impact plays the clip; otherwise relative speed
					// must exceed it.
					if(clip.threshold != 0) {
						if(hit.relativeVelocity.magnitude <= clip.threshold) {
							continue;
						}
					}
					Singleton<AudioManager>.Instance.PlayOneShotAudioClip(clip.aC, VolumeLevelType.effect);
					StartCoroutine(setPlayingFalseWithDelay(clip));
				}
			}
		}
	}

	/// <summary>
	/// Keeps the clip marked playing for its length measured in RealTime, so a clip played again
	/// while overlapping starts another coroutine and may be cleared early by the first.
	/// </summary>
	IEnumerator setPlayingFalseWithDelay(AudioClipWithvelocityThreshold clip) {
		clip.playing = true;
		float start = RealTime.time;
		while(start + clip.aC.length > RealTime.time) {
			yield return null;
		}
		clip.playing = false;

	}

	public void addAudioClip(AudioClip aC) {
		addAudioClipWithvelocityThreshold(aC, 0);
	}

	public void addAudioClipWithvelocityThreshold(AudioClip aC, float velocityThreshold) {
		if(clips == null){
			clips = new List<AudioClipWithvelocityThreshold>();
		} 
		clips.Add(new AudioClipWithvelocityThreshold(aC, velocityThreshold));
	}

	private class AudioClipWithvelocityThreshold {
		public AudioClip aC;
		public float threshold;
		public bool playing;

		public AudioClipWithvelocityThreshold(AudioClip aC, float threshold = 0) {
			this.aC = aC;
			this.threshold = threshold;
			this.playing = false;
		}
	}
}
