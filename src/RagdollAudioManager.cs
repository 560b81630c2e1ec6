/*
 * Plays ragdoll impact sounds on OnChildCollisionEnter messages: a wheel-hit sound on every
 * contact, a grunt above relative speed 5 unless a pain clip is playing, and a bone crack above
 * 15, so hard hits can trigger both.
 */
using UnityEngine;

public class RagdollAudioManager : MonoBehaviour {

	private float playBoneBreakAudioVelocityThreshold = 15f;
	private float playPainAudioVelocityThreshold = 5f;
	
	void OnChildCollisionEnter(Collision hit) {
		AudioManager am = Singleton<AudioManager>.Instance;
		if(am != null) {
			float velocity = hit.relativeVelocity.magnitude;


			am.playWheelHit();

			if(velocity > playPainAudioVelocityThreshold && !am.isPainClipPlaying()) {
				am.playGrunt();
			}
			if(velocity > playBoneBreakAudioVelocityThreshold) {
				am.playBoneCrack();
			}

		}
	}
}
