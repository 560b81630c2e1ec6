/*
 * A spinning hazard that plays a hit sound and reports a left or right wheel hit to the
 * LevelManager. Collisions with any other tag are ignored.
 */
using UnityEngine;

public class SpikeBehaviour : MonoBehaviour
{
    public float rotationSpeed;
    private LevelManager lvlMgr;
    public bool chained;

    // Use this for initialization
    void Start()
    {
        // Make sure that spike is always on correct z-position
        transform.position = new Vector3(transform.position.x, transform.position.y, GameObject.Find("Bike root").transform.position.z);
        // Cached once at Start. OnCollisionEnter returns early while it is null.
        lvlMgr = GameObject.FindWithTag("LevelManager").GetComponent<LevelManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // The rotation is applied per frame and is not scaled by deltaTime, so the spin rate
        // depends on frame rate. For example, rotationSpeed 2 at 60 fps is 120 degrees per second.
        transform.Rotate(Vector3.up * rotationSpeed);
    }

    void OnCollisionEnter(Collision col)
    {
        if (lvlMgr == null) { return; }
        switch (col.gameObject.tag)
        {
            case "LeftWheel":
                Singleton<AudioManager>.Instance.playWheelHitSpike();
                lvlMgr.OnLeftWheelDamaged();
                break;
            case "RightWheel":
                Singleton<AudioManager>.Instance.playWheelHitSpike();
                lvlMgr.OnRightWheelDamaged();
                break;
        }
    }
}
