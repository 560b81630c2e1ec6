using UnityEngine;

/// <summary>
/// One collectable of the level, under the Collectables object; its trigger collider reports the
/// bike to Collectables.
/// </summary>
public class CollectableApple : MonoBehaviour
{
	public enum Kind { Apple, GravityApple, GoldenApple, ExitPoint }
	
	public Kind kind = Kind.Apple;
	
	/// <summary>
	/// The gravity a gravity apple switches to.
	/// </summary>
	public GravityDirection gravityDirection = GravityDirection.Down;
	
	private Collectables collectables_m;
	private bool isEnabled_m = true;
	
	/// <summary>
	/// The Collectables above this object.
	/// </summary>
	private Collectables collectables
	{
		get
		{
			for (Transform t = transform; t != null && collectables_m == null; t = t.parent)
			{
				collectables_m = t.GetComponent<Collectables>();
			}
			return collectables_m;
		}
	}
	
	/// <summary>
	/// Shows the collectable and makes it collectable, or hides it.
	/// </summary>
	public void SetEnabled (bool enable)
	{
		isEnabled_m = enable;
		gameObject.SetActive(enable);
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (!isEnabled_m || !Collectables.IsBike(other))
		{
			return;
		}
		
		Collectables c = collectables;
		if (c != null)
		{
			c.OnCollectableHit(this);
		}
	}
}
