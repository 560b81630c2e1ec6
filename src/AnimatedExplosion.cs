/*
 * Caches the transforms of this object and its children at start and hides the object;
 * playAnimation shows it and shrinks each cached transform to zero, and reset restores unit scale
 * and hides it again.
 */
using UnityEngine;

public class AnimatedExplosion : MonoBehaviour
{

	public float animationTime;
	
	private Transform[] transforms;

	// Use this for initialization
	void Start ()
	{
		transforms = gameObject.GetComponentsInChildren<Transform>();
		gameObject.SetActive(false);
	}
	
	public void playAnimation()
	{
		gameObject.SetActive(true);
		
		foreach(Transform tran in transforms)
		{
			// The "oncomplete" value names reset as a string, so renaming that method stops the
			// explosion from resetting when a shrink finishes.
			iTween.ScaleTo(tran.gameObject, iTween.Hash("scale", new Vector3(0.0f,0.0f,0.0f),  "time", animationTime, "easetype", "easeInCubic", "oncompletetarget", gameObject, "oncomplete", "reset" ));
		}
	}
	
	public void reset()
	{
		//Stop this instance's iTweens
		iTween.Stop(gameObject);
		
		foreach(Transform tran in transforms)
		{
			tran.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		gameObject.SetActive(false);
	}
	
	
}
