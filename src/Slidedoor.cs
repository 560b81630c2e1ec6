/*
 * Moves a door with iTween between its starting pose and a destination transform, switching
 * direction each time slide runs. slide runs at Start if moveAtStart is set, when an Activate
 * message arrives, and after Reset. Travel time is distance divided by movingSpeed, so a 6-unit
 * path at speed 3 takes 2 seconds either way. Awake disables the destination's collider.
 */
using UnityEngine;

public class Slidedoor : MonoBehaviour, IResettable
{
	
	private Vector3 initialPosition;
	private Vector3 initialRotation;
	public Transform destination;
	public Transform door;
	public float movingSpeed;
	public bool moveAtStart;
	public string easetype;
	bool open;
	
	void Awake () 
	{
		destination.collider.enabled = false;
		initialPosition = door.position;
		initialRotation = door.rotation.eulerAngles;
	}
	
	void Start () 
	{
		if (moveAtStart){
			slide();
		}
		
	}
	
	void Activate()
	{
		slide();
	}
	
	void slide(){
		float distance = Vector3.Distance(initialPosition,destination.position);
		float time = distance/movingSpeed;
		
		// If any iTween is still on the door, the call is ignored, so a toggle never interrupts a
		// motion in progress.
		if (!open && door.GetComponent<iTween>()==null){
			iTween.MoveTo(door.gameObject, iTween.Hash("position",destination.position,"time",time, 
				"easetype",easetype));
			
			iTween.RotateTo(door.gameObject,iTween.Hash("rotation",destination.rotation.eulerAngles,"time",time,
				"easetype",easetype));
			
			open = true;
		}else if(open && door.GetComponent<iTween>()==null){
			iTween.MoveTo(door.gameObject, iTween.Hash("position",initialPosition,"time",time,
				"easetype",easetype));
			
			iTween.RotateTo(door.gameObject,iTween.Hash("rotation",initialRotation,"time",time,"easetype",easetype));
			
			open = false;
			
		}
	}

    /// <summary>
    /// Removes any running tweens, restores the pose saved in Awake, marks the door closed, and
    /// starts it opening again if it moves at start.
    /// </summary>
    public void Reset()
    {
        if (door.gameObject.GetComponent<iTween>() != null)
        {
            iTween[] its = door.gameObject.GetComponents<iTween>();
            // Removed at once, so the slide below does not see them and skip.
            foreach (iTween it in its) { Object.DestroyImmediate(it); }
        }
        door.position = initialPosition;
        door.rotation = Quaternion.Euler(initialRotation);
        open = false;
        if (moveAtStart) { slide(); }
    }
}
