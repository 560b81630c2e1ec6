using UnityEngine;

public class BikeAudioManager : MonoBehaviour
{
	
	public AudioClip idle;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{	
	    if(Input.GetKeyUp(KeyCode.W))
		{
			// PlayOneShot layers each release's clip over any still playing.
			audio.PlayOneShot(idle);
		}
	}
}
