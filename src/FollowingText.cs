/*
 * Floating label that trails a target on the z = 0 plane, copies the camera's rotation, and pops
 * in and out with iTween. playPopUpAnimation grows the label and calls popDown when the grow ends;
 * popDown shrinks it and then calls disable, which deactivates it. wakeUp and sleep give the same
 * grow and shrink on demand, and being active means busy.
 */
using UnityEngine;

public class FollowingText : MonoBehaviour
{
    public Transform target;
    public float moveDamping = 0.2f;
    private Vector3 velocity = Vector3.zero;
    public Vector3 targetOffset = new Vector3(0, 5, 0);
    public iTween.EaseType easeType = iTween.EaseType.easeInOutExpo;
    public float popUpTime = 2.0f;
    public bool follow = true;
    private Transform cam;

    public float tweenTime;

    public DynamicText dynamicText;

    private Transform cachedTransform;

    private bool isDestroying = false;

    void Awake()
    {
        cachedTransform = transform;   
        // Requires a scene object named Camera; its rotation is copied so that the text faces the
        // view.
        cam = GameObject.Find("Camera").transform;

        if(target)
        {
            cachedTransform.position = new Vector3(target.position.x,target.position.y,0f);
        }
    }

    void Update()
    {
        if (target &&  follow && !isDestroying)
        {
            // The offset is applied along the target's own axes, so the default (0, 5, 0) sits
            // five units along target.up.
            Vector3 targetPosition = new Vector3(target.position.x,target.position.y, 0f) + (target.right * targetOffset.x + target.up * targetOffset.y + target.forward * targetOffset.z);
            cachedTransform.position = Vector3.SmoothDamp(cachedTransform.position, targetPosition, ref velocity, moveDamping);
            cachedTransform.rotation = cam.rotation;    
        }
    }

    public void sleep()
    {
        // Skips the shrink while any tween is running, such as a wake-up grow or a pop-up whose
        // shrink is already queued.
        if(gameObject.activeSelf && iTween.Count(gameObject) == 0)
        {
            popDown();    
        }
    }

    public void wakeUp()
    {
        if(!gameObject.activeSelf)
        {
            enable();

            if(target)
            {
                cachedTransform.position = new Vector3(target.position.x,target.position.y,0f);
            }
            cachedTransform.rotation = cam.rotation;   
            cachedTransform.localScale = Vector3.zero;
            
            iTween.ScaleTo ( gameObject, iTween.Hash ( "scale", Vector3.one, "time", tweenTime, "easetype", easeType, "ignoretimescale", false));
        }
    }

    public void playPopUpAnimation()
    {
        enable();

        if(target)
        {
            cachedTransform.position = new Vector3(target.position.x,target.position.y,0f);
        }

        cachedTransform.localScale = Vector3.zero;
        cachedTransform.rotation = cam.rotation;

        Vector3 towards = new Vector3();
        // The integer Range excludes its maximum, so the spin is between 25 and 49 degrees, in
        // either direction around z.
        if(UnityEngine.Random.Range(0f,1f) > 0.5f) 
        {
            towards = new Vector3(0,0,UnityEngine.Random.Range(-50,-25));
        } else 
        {
            towards = new Vector3(0,0,UnityEngine.Random.Range(25,50));
        }

        iTween.ScaleTo ( gameObject, iTween.Hash ( "scale", Vector3.one, "time", popUpTime, "easetype", easeType, "ignoretimescale", false, "oncompletetarget", gameObject, "oncomplete", "popDown"));
        // The spin lasts twice popUpTime, covering both the grow and the shrink.
        iTween.RotateAdd( gameObject, iTween.Hash ( "amount", towards, "time", popUpTime * 2.0f, "easetype", iTween.EaseType.linear, "ignoretimescale", false));
    }

    private void popDown()
    {
        iTween.ScaleTo ( gameObject, iTween.Hash ( "scale", Vector3.zero, "time", popUpTime, "easetype", easeType, "ignoretimescale", false, "oncompletetarget", gameObject, "oncomplete", "disable"));
    }   

    public void disable()
    {
        iTween.Stop(gameObject);
        gameObject.SetActive(false);
    }

    public void enable()
    {
        // Stopping any running tween first means a new show or hide starts fresh instead of
        // blending with an older tween.
        iTween.Stop(gameObject);
        gameObject.SetActive(true);
    }

    public void setTarget(Transform target)
    {
        this.target = target;
    }

    public bool isBusy()
    {
        return gameObject.activeSelf;
    }

    void OnDestroy()
    {
        // Stops Update from reading target once teardown has begun.
        isDestroying = true;
    }
}
