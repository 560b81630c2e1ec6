/*
 * Waits for the splash animation to finish. If the player is logged into Facebook, it then waits
 * through three stages in order: user initialized, save game fetched, save game synced. Meanwhile
 * it cycles the status text and fakes progress on a slider. Each stage polls every 0.1 s, and any
 * reported failure or more than ten seconds since Start ends the waiting. Every path ends in
 * loadNextSceneAfterAnimationsFinished, which asks SplashScreen to load the next scene.
 */
using System.Collections;
using UnityEngine;

public class SplashScreenController : MonoBehaviour
{
    public SplashScreen splashScreen;
    public UISlider progressSlider;
    public UILabelChange labelAnimation;

    private readonly string[] CONNECTINGTEXTS = new string[] { "Connecting.", "Connecting..", "Connecting..." };
    private readonly string[] LOGGINGINTEXTS = new string[] { "Logging in.", "Logging in..", "Logging in..." };
    private readonly string[] LOADINGTEXTS = new string[] { "Loading.", "Loading..", "Loading..." };

    private float timeOutCounter = 0.0f;
    /// <summary>
    /// The timeout is counted from Start, so the time spent on the splash animation also counts
    /// toward it.
    /// </summary>
    private float timeOutThreshold = 10.0f;

    private float startTime = 0.0f;

    void Start()
    {
        startTime = Time.realtimeSinceStartup;
        progressSlider.gameObject.SetActive(false);
        labelAnimation.texts = CONNECTINGTEXTS;
        StartCoroutine(splashControl());
    }

    void Update()
    {
        // Real time elapsed since Start, refreshed every frame for the timeout check.
        timeOutCounter = Time.realtimeSinceStartup - startTime;
    }

    IEnumerator splashControl()
    {
        if (splashScreen == null)
        {
            Debug.Log("SplashScreen null");
            yield break;
        }

        while (!splashScreen.isFinished)
        {
            yield return new WaitForSeconds(0.1f);
        }

        FacebookManager fb = FacebookManager.Instance;
        if (fb.isLoggedIntoFacebook)
        {

            progressSlider.gameObject.SetActive(true);
            labelAnimation.texts = LOGGINGINTEXTS;
            // Each 0.1 s tick adds between 0.007 and 0.015, so the bar creeps about 0.1 per second
            // while a stage waits.
            Vector2 progressBarIncreaseRange = new Vector2(0.007f, 0.015f);
            progressSlider.value = 0.0f;

            while (!fb.parseUserInitialized)
            {
                // The bar creeps to just past 0.2 in this stage. It then jumps to 0.2–0.5 and
                // creeps to 0.7, then jumps to 0.7–0.85 and creeps to about 0.985. It stays below
                // 1 until the scene changes.
                if (progressSlider.value < 0.2f)
                {
                    progressSlider.value += Random.Range(progressBarIncreaseRange.x, progressBarIncreaseRange.y);
                }

                // Checked on every tick, so a failure or timeout stops the waiting at once. The
                // next scene still loads.
                if (isLoginProcessFailed())
                {
                    StartCoroutine(loadNextSceneAfterAnimationsFinished());
                    yield break;
                }

                yield return new WaitForSeconds(0.1f);
            }

            labelAnimation.texts = LOADINGTEXTS;
            progressSlider.value = Random.Range(0.2f, 0.5f);

            while (!fb.saveGameFetched)
            {
                if (progressSlider.value < 0.7f)
                {
                    progressSlider.value += Random.Range(progressBarIncreaseRange.x, progressBarIncreaseRange.y);
                }

                if (isLoginProcessFailed())
                {
                    StartCoroutine(loadNextSceneAfterAnimationsFinished());
                    yield break;
                }

                yield return new WaitForSeconds(0.1f);
            }
            progressSlider.value = Random.Range(0.7f, 0.85f);

            while (!fb.saveGameSynced)
            {
                if (progressSlider.value < 1.0f - progressBarIncreaseRange.y)
                {
                    progressSlider.value += Random.Range(progressBarIncreaseRange.x, progressBarIncreaseRange.y);
                }

                if (isLoginProcessFailed())
                {

                    StartCoroutine(loadNextSceneAfterAnimationsFinished());
                    yield break;
                }

                yield return new WaitForSeconds(0.1f);
            }
            StartCoroutine(loadNextSceneAfterAnimationsFinished());
        }
        else
        {
            // When the player is not logged in, all login stages are skipped.
            StartCoroutine(loadNextSceneAfterAnimationsFinished());
            yield break;
        }
    }

    bool isLoginProcessFailed()
    {
        FacebookManager fb = FacebookManager.Instance;
        // The timeout term ends the sequence even if no FacebookManager flag ever changes.
        return fb.isLoginFailed || fb.isSaveGameFetchFailed || fb.isFriendDataFetchFailed || timeOutCounter > timeOutThreshold;
    }

    IEnumerator loadNextSceneAfterAnimationsFinished()
    {
        // This is already true on every call from splashControl, because splashControl waits for
        // it first.
        while (!splashScreen.isFinished)
        {
            yield return new WaitForSeconds(0.1f);
        }
        splashScreen.loadNextScene();
    }
}
