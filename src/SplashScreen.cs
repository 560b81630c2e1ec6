/*
 * Runs the splash sequence. Start plays the wind sound and a coroutine that fires the blink
 * animation and sound three times, at delays measured in real seconds. Tween callbacks then chain
 * the rest: OnKuuttiLogoTweenFinished starts the title animation, and OnGameTitleTweenFinished
 * sets isFinished. SplashScreenController waits on isFinished before calling loadNextScene.
 */
using System.Collections;
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    public UIPlayTween gameTitlePlayer;
    public float firstBlinkDelay = 0.0f;
    public float secondBlinkDelay = 0.0f;
    public float thirdBlinkDelay = 0.0f;
    public AudioClipPlayer blinkPlayer;
    public AudioClipPlayer frozenWindPlayer;
    public AudioClipPlayer titlePlayer;
    public AudioClip titleClip;
    public UISpriteAnimation blinkAnimation;
    public Camera cam;

    public bool isFinished = false;
    public bool isKuuttiAnimationFinished = false;

    public float camTweenTime = 0.5f;
    public string nextSceneName = string.Empty;

    // Use this for initialization
    void Start()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
        frozenWindPlayer.Play();
        StartCoroutine(KuuttiAnimationControl());
    }

    IEnumerator KuuttiAnimationControl()
    {
        // All three delays count from this one moment, not from the previous blink, so they must
        // increase. For example, delays of 1, 2.5 and 4 blink at 1 s, 2.5 s and 4 s. Real time
        // keeps counting when timeScale is 0.
        float startTime = Time.realtimeSinceStartup;

        while (startTime + firstBlinkDelay > Time.realtimeSinceStartup)
        {
            yield return null;
        }
        blinkAnimation.enabled = true;
        blinkPlayer.Play();

        while (startTime + secondBlinkDelay > Time.realtimeSinceStartup)
        {
            yield return null;
        }
        // Reset rewinds the sprite animation so the blink plays again from its first frame.
        blinkAnimation.Reset();
        blinkAnimation.enabled = true;
        blinkPlayer.Play();

        while (startTime + thirdBlinkDelay > Time.realtimeSinceStartup)
        {
            yield return null;
        }
        blinkAnimation.Reset();
        blinkAnimation.enabled = true;
        blinkPlayer.Play();
    }

    public void OnKuuttiLogoTweenFinished()
    {
        isKuuttiAnimationFinished = true;
        PlayTitleAnimation();
    }

    public void PlayTitleAnimation()
    {
        titlePlayer.Play();
        gameTitlePlayer.enabled = true;
        gameTitlePlayer.Play(true);
    }

    public void OnGameTitleTweenFinished()
    {
        // The controller polls this and loads the next scene once its login stages are done.
        isFinished = true;
    }

    public void loadNextScene()
    {
        // CanStreamedLevelBeLoaded is false for a scene that is not in the build, so a wrong name
        // is logged instead of being passed to LoadLevel.
        if (!string.IsNullOrEmpty(nextSceneName) && Application.CanStreamedLevelBeLoaded(nextSceneName))
        {
            Application.LoadLevel(nextSceneName);
        }
        else
        {
            Debug.Log("Next level not specified or it doesn't exist in build settings");
        }
    }

    void tweenCameraBackgroundToBlack()
    {
        // iTween interpolates from the current background color to black and calls
        // updateCameraColor on this object at each step.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", cam.backgroundColor, "to", Color.black, "time", camTweenTime,
                                                    "onupdatetarget", this.gameObject, "onupdate", "updateCameraColor"));
    }

    void updateCameraColor(Color c)
    {
        cam.backgroundColor = c;
    }
}
