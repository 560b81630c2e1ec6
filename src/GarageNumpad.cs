using UnityEngine;

public class GarageNumpad : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void OnMouseDown()
	{
		float posX = Input.mousePosition.x - gameObject.transform.position.x;
		float posY = (int)Input.mousePosition.y - gameObject.transform.position.y;

		// Cells are 300 pixels with a 50-pixel shift, so cellX + 3 * cellY gives 0 to 8 for a 3x3
		// grid.
		int cellX = (int)Mathf.Floor((posX + 50) / 300);
		int cellY = (int)Mathf.Floor((posY + 50) / 300);

		int digit = cellX + 3 * cellY;

		Debug.Log("NUMPAD NUM IS = " + digit);
	}
}
