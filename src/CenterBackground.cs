/*
 * Once at start, places this object at the position of the scene object named "spawnpoint", pushed
 * back by zOffset on z.
 */
using UnityEngine;

public class CenterBackground : MonoBehaviour {
	
	Transform spawnpoint;
	public float zOffset = 100;
	
	// Use this for initialization
	void Start () 
	{
		spawnpoint = GameObject.Find("spawnpoint").transform;
		gameObject.transform.position = spawnpoint.position + new Vector3(0,0,zOffset);
	}
}
