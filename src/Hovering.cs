using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the object up and down between center ± amplitude, one iTween move per half period.
/// </summary>
public class Hovering : Resettable {
    /// <summary>
    /// Amplitude of the hovering.
    /// </summary>
    public float amplitude = 0.5f;
    /// <summary>
    /// Frequency of the hovering.
    /// </summary>
    public float frequencyHz = 0.1f;
    private Vector3 center;
    private bool directionUp; // Variable that indicates current direction
    public bool startingDirectionUp = true;
    private float halfTime = 1;
    private float time;
    private Vector3 difVector = Vector3.zero;
    Hashtable tweenSettings;
    public float delay = 0.1f;

    // Use this for initialization
    void Start () {
        center = gameObject.transform.position;
        frequencyHz = Mathf.Abs(frequencyHz);
        amplitude = Mathf.Abs(amplitude);
        // Each half period is 0.5 / frequency seconds and includes the tween delay, e.g. 0.1 Hz
        // with a 0.1 s delay gives a 4.9 s tween plus 0.1 s delay, 5 s in all. A frequency of zero
        // divides by zero.
        halfTime = 0.5f / frequencyHz - delay;
        difVector = new Vector3(0, amplitude, 0);
        tweenSettings = new Hashtable();
        tweenSettings.Add("position", center);
        tweenSettings.Add("time", halfTime);
        tweenSettings.Add("easetype", iTween.EaseType.easeInOutSine);
        tweenSettings.Add("delay", delay);
        // center is captured before reset so that reset places the object back at its starting
        // position.
        reset();

        move();
	}
	
	// Update is called once per frame
	void Update () {
        time -= Time.deltaTime;
        // The timer runs out every half period, and each move flips the direction.
        if (time < 0)
        {
            move();
        }
	}

    /// <summary>
    /// Resets object to original position and direction that it was in at the start of the game.
    /// </summary>
    public override void reset()
    {
        // The running move is stopped and the next one starts in the next frame.
        iTween.Stop(gameObject);
        time = 0;
        gameObject.transform.position = center;
        directionUp = startingDirectionUp;
    }

    private void move()
    {
        if (directionUp)
        {
            tweenSettings["position"] = center + difVector;
        }
        else
        {
            tweenSettings["position"] = center - difVector;
        }
        iTween.MoveTo(gameObject, tweenSettings);
        directionUp = !directionUp;
        time = halfTime;
    }
}
