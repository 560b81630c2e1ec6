/*
 * Deactivates the GameObject that carries this component when disable is called.
 */
using UnityEngine;

public class DisableGameObject : MonoBehaviour {

	public void disable()
	{
		gameObject.SetActive(false);
	}

}
