/*
 * Holds one purchase button's apple type, quantity and labels, which BuyApplesWindow fills and
 * reads when buying. SetSprites gives every sprite the same name and does nothing if the array is
 * null.
 */
using UnityEngine;

public class BuyIAPButton : MonoBehaviour {
	private Transform m_cachedTransform;
	public ConsumableItemType type;
	public ConsumableItemQuantity quantity;
	public string sku;
	public UILabel quantityLabel;
	public UILabel productNameLabel;
	public UILabel priceLabel;
	public UISprite[] uiSprites;
	
	#region properties
	public Transform cachedTransform {
		get { return m_cachedTransform; }
		set { m_cachedTransform = value; }
	}
	#endregion
	
	#region mono
	private void Awake() {
		m_cachedTransform = transform;
	}
	#endregion
	
	public void SetSprites(string sprite) {
		if(uiSprites != null) {
			foreach(UISprite s in uiSprites) {
				s.spriteName = sprite;
			}
		}
	}
}
