/*
 * Every frame pins the object's world or local z to zPosition while keeping x and y, overriding
 * anything else that moves it in depth.
 */
using UnityEngine;

public class ForceZPos : MonoBehaviour {
    public float zPosition;
    public bool localPosition;

    void Start()
    {
    }

	// Update is called once per frame
	void Update () {
        if(localPosition)
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, zPosition);
        else
	        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, zPosition);
	}
}
