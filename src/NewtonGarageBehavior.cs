/*
 * Drives an Animator through four bool parameters (NewtonClicked, Happy, Sad, Intro) from the
 * garage's game state and from player clicks. Start plays a happy or sad reaction to the last
 * recorded completion result, then resets that result to Neutral so the same outcome isn't shown
 * again. Clicks, child collisions and makeWave raise NewtonClicked, and animation events clear
 * each flag when their clip reports "animation ended".
 */
using UnityEngine;

public class NewtonGarageBehavior : MonoBehaviour {
    
    Animator newton;

	// Use this for initialization
	void Start () {
        newton = GetComponent<Animator>();
        newton.SetBool("NewtonClicked", false);

        // Only Won and Lost set a flag; any other value sets neither Happy nor Sad.
        switch (GameStateManager.Instance.completedType)
        {
            case Completedtype.Won:
                newton.SetBool("Happy", true);
                break;
            case Completedtype.Lost:
                newton.SetBool("Sad", true);
                break;
        }
        GameStateManager.Instance.completedType = Completedtype.Neutral;
        // Evaluates the animator with zero elapsed time so the bools just set are applied at once
        // rather than on the next frame's update.
        newton.Update(0);
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void makeHappy()
    {
        newton.SetBool("Happy", true);
        newton.SetBool("Sad", false);
    }

    public void makeSad()
    {
        newton.SetBool("Happy", false);
        newton.SetBool("Sad", true);
    }

    public void makeIntro()
    {
        newton.SetBool("Intro", true);
    }

    public void makeWave()
    {
        newtonClicked();
    }

    /// <summary>
    /// Each end handler ignores events with any other string parameter, so other events sent to the
    /// same method leave the flag alone.
    /// </summary>
    public void onWaveEnd(AnimationEvent ae)
    {
        if(ae.stringParameter == "animation ended")
        {
            newton.SetBool("NewtonClicked", false);
        }
        
    }
    public void onHappyEnd(AnimationEvent ae)
    {
        if (ae.stringParameter == "animation ended")
        {
           newton.SetBool("Happy", false);
        }
    }
    public void onSadEnd(AnimationEvent ae)
    {
        if (ae.stringParameter == "animation ended")
        {
            newton.SetBool("Sad", false);
        }
        
    }

    public void onIntroEnd(AnimationEvent ae)
    {
        if (ae.stringParameter == "animation ended")
        {
            newton.SetBool("Intro", false);
        }

    }

    void OnMouseDown()
    {
        newtonClicked();
    }
    /// <summary>
    /// Called by the child in NewtonArmature's JawBone. Functions the same as mouse down.
    /// </summary>
    void OnChildCollisionEnter()
    {
        newtonClicked();
    }

    void newtonClicked()
    {
        newton.SetBool("NewtonClicked", true);
    }
}
