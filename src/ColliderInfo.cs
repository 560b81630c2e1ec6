using UnityEngine;

/// <summary>
/// Caches the colliders of its object and children; isInitialized tells BikeControl they are ready.
/// </summary>
public class ColliderInfo : MonoBehaviour
{
	public Collider[] cachedColliders = new Collider[0];
	
	private bool isInitialized_m = false;
	public bool isInitialized
	{
		get { return isInitialized_m; }
	}
	
	void Awake ()
	{
		cachedColliders = GetComponentsInChildren<Collider>(true);
		isInitialized_m = true;
	}
}
