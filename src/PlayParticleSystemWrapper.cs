using UnityEngine;

/// <summary>
/// Used to start particle system from animation event
/// </summary>
public class PlayParticleSystemWrapper : MonoBehaviour {

    public bool play;
    private ParticleSystem m_cachedParticleSystem;

    void Awake()
    {
        m_cachedParticleSystem = gameObject.GetComponent<ParticleSystem>();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // The flag lets an animation set a bool to start the system; it is cleared so it plays
	    // only once per set.
	    if (play && m_cachedParticleSystem != null)
        {
            play = false;
            m_cachedParticleSystem.Play();
        }
	}
}
