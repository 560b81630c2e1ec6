/*
 * Steps the attached particle system by unscaled real time each frame, so it keeps moving when
 * Time.timeScale is slowed or zero; Start seeds the clock and Update advances it only while
 * playing.
 */
using UnityEngine;

public class ParticleSystemIgnoreTimescale : MonoBehaviour
{
    private double lastTime;
    private ParticleSystem particle;
    private bool wasPlayingLastFrame;



    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();

    }

    private void Start()
    {
     

        lastTime = Time.realtimeSinceStartup;
    }



    private void Update()
    {
        if (particle.isPlaying)
        {
            // Reset the clock when playback starts, so the first step doesn't include all the time
            // spent stopped.
            if (!wasPlayingLastFrame)
            {
                lastTime = Time.realtimeSinceStartup;
            }
  
            float dt = Time.realtimeSinceStartup - (float)lastTime;

            // Includes child systems and continues from the current state rather than restarting.
            particle.Simulate(dt, true, false);
            lastTime = Time.realtimeSinceStartup;

            wasPlayingLastFrame = true;
        
        }
        else
        {
            wasPlayingLastFrame = false;
        }
    }

}
