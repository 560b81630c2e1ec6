using UnityEngine;

/// <summary>
/// The driver's head: a hit on it fails the run (LevelManager.HeadHit). BikeControl removes it
/// when the bike becomes a garage dummy.
/// </summary>
public class HeadScript : MonoBehaviour
{
	private LevelManager lvlMgr;

	void Start ()
	{
		lvlMgr = GameObject.FindWithTag("LevelManager").GetComponent<LevelManager>();
	}

	void OnCollisionEnter (Collision hit)
	{
		lvlMgr.HeadHit();
	}
}
