/*
 * Turns off Unity's built-in gravity on every rigidbody under this object. It then registers the
 * object with GravityManager at Start and unregisters it when destroyed. The gravity field holds
 * this object's direction.
 */
using UnityEngine;

public class SpecialGravityObject : MonoBehaviour
{
	
	[HideInInspector]
	public Rigidbody[] cachedRigidbodies;
    public GravityDirection gravity = GravityDirection.Down;

    /// <summary>
    /// Call this again after adding rigidbodies, so the new bodies also lose built-in gravity.
    /// </summary>
    public void updateRigidbodies()
    {
        cachedRigidbodies = gameObject.GetAllComponentsInChildren<Rigidbody>();
        if (cachedRigidbodies != null && cachedRigidbodies.Length > 0)
        {
            foreach (Rigidbody body in cachedRigidbodies)
            {
                body.useGravity = false;
            }
        }
    }
	
	void Start () 
	{
		updateRigidbodies();
		GravityManager.Instance.AddNewSpecialGravityObject(this);
	}
	
	void OnDestroy()
	{
		this.removeFromGravityManager();
	}

    void OnDisable()
    {
    }

    void removeFromGravityManager()
    {
		GravityManager manager = GravityManager.Instance;
		// Unity's bool conversion is false for a missing or destroyed manager, so unregistering is
		// skipped in that case.
		if(manager)
		{
        	GravityManager.Instance.RemoveSpecialGravityObject(this);
		}
    }

}
