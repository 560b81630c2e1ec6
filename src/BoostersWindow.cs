/*
 * Shows or hides the whole boosters window by toggling its GameObject.
 */
using UnityEngine;

public class BoostersWindow : MonoBehaviour
{
	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}
}
