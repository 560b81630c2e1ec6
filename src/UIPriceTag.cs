/*
 * Shows a price tag in two currencies. The whole tag is hidden when both prices are zero or less,
 * and each currency's part is hidden when its own price is zero or less.
 */
using UnityEngine;

public class UIPriceTag : MonoBehaviour
{
	public GameObject priceTagRoot;
	
	public GameObject applePriceRoot;
	public GameObject goldenApplePriceRoot;
	
	public UILabel applePriceLabel;
	public UILabel goldenApplePriceLabel;
	
	private void Start()
	{
		if (priceTagRoot == null)
		{
			priceTagRoot = this.gameObject;
		}
	}
	
	public void SetPrice (int applePrice, int goldenApplePrice)
	{
		// Start may not have run yet (just instantiated, or inactive).
		if (priceTagRoot == null)
		{
			priceTagRoot = this.gameObject;
		}
		// Example: SetPrice(0, 5) shows the tag, hides the apple part and writes 5 on the golden
		// apple label.
		if (applePrice <= 0 && goldenApplePrice <= 0)
		{
			priceTagRoot.SetActive (false);
		}
		else
		{
            priceTagRoot.SetActive(true);

			// A currency whose root or label is unassigned is left as it is.
			if (applePriceRoot != null && applePriceLabel != null)
			{
				if (applePrice > 0)
				{
					applePriceRoot.SetActive (true);
					applePriceLabel.text = applePrice.ToString ();
				}
                else
                {
                    applePriceRoot.SetActive(false);
                }
			}
			
			if (goldenApplePriceRoot != null && goldenApplePriceLabel != null)
			{
				if (goldenApplePrice > 0)
				{
					goldenApplePriceRoot.SetActive (true);
					goldenApplePriceLabel.text = goldenApplePrice.ToString ();
				}
                else
                {
                    goldenApplePriceRoot.SetActive(false);
                }
			}
		}
	}
}
