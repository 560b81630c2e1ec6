/*
 * Lets the player buy apples through in-app purchases and shows the result. On enable it
 * subscribes to the OpenIAB purchase and inventory events, and on disable it unsubscribes, so the
 * handlers only run while the window is active. If MicroTransactionManager already holds the
 * inventory, the buttons are filled and shown at once. Otherwise the buttons are hidden, a waiting
 * object is shown and a fetch is requested, and a successful fetch later fills the buttons. Clicks
 * buy the clicked button's type and quantity, and the show overloads retarget every button to one
 * apple type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OnePF;

public class BuyApplesWindow : MonoBehaviour {
	public GameObject waitingForProductDataGo;
	public BuyIAPButton[] buyIAPButtons;
	public UISprite[] appleSprites;
	
	private ConsumableItemType mCurrentType;
	
	private readonly string BILLINGNOTSUPPORTEDTITLE = "Billing not supported!";
	private readonly string BILLINGNOTSUPPORTEDDESCRIPTION = "In-App purchases not available at the moment.\n\nTry again later.\n\n";
	private readonly string PURCHASESUCCEEDEDTITLE = "Purchase succeeded!";
	private readonly string PURCHASESUCCEEDDESCRIPTION = "You bought some apples! Way to go! \n\n No more ads for you!";
	private readonly string PURCHASEFAILEDTITLE = "Purchase failed!";
	private readonly string PURCHASEFAILEDDESCRIPTION = "Unable to buy the product.\n\nPlease try again!\n\n Error message: ";
	private readonly string GOLDENAPPLESPRITENAME = "_BuyGoldenApple";
	private readonly string NORMALAPPLESPRITENAME = "_BuyApple";

	#region properties
	public ConsumableItemType currentType {
		get { return mCurrentType; }
		set { mCurrentType = value; }
	}
	#endregion
	
	#region mono
	private void OnEnable() {
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceed;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFail;
		OpenIABEventManager.queryInventoryFailedEvent += OnInventoryFetchFailed;
		OpenIABEventManager.queryInventorySucceededEvent += OnInventoryFetchSucceeded;
		
		// Both branches leave the window in a consistent state: either filled, visible buttons
		// with no waiting object, or hidden buttons with the waiting object shown while the fetch
		// runs.
		MicroTransactionManager mtm = MicroTransactionManager.Instance;
		if(mtm.isInventoryFetched) {
			UpdateIAPButtonInfo();
			ShowIAPButtons(true);
			waitingForProductDataGo.SetActive(false);
		} else {
			ShowIAPButtons(false);
			waitingForProductDataGo.SetActive(true);
			mtm.FetchInventory();
		}
	}
	
	private void OnDisable() {
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceed;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFail;
		OpenIABEventManager.queryInventoryFailedEvent -= OnInventoryFetchFailed;
		OpenIABEventManager.queryInventorySucceededEvent -= OnInventoryFetchSucceeded;
	}
	#endregion
	
	private void OnInventoryFetchSucceeded(Inventory obj) {
		StartCoroutine(OnInventoryFetchedEnumerator());
	}
	
	/// <summary>
	/// Polls the manager every 0.1 seconds until its fetched flag reads true, so labels are only
	/// filled from a fetched inventory; as a Unity coroutine it stops if the window is deactivated
	/// first.
	/// </summary>
	private IEnumerator OnInventoryFetchedEnumerator() {
		MicroTransactionManager mtm = MicroTransactionManager.Instance;
		while(!mtm.isInventoryFetched) {
			yield return new WaitForSeconds(0.1f);
		}
		UpdateIAPButtonInfo();
		ShowIAPButtons(true);
		waitingForProductDataGo.SetActive(false);
	}
	
	/// <summary>
	/// Only hides the buttons; the waiting object stays as it was.
	/// </summary>
	private void OnInventoryFetchFailed(string obj) {
		ShowIAPButtons(false);
	}
	
	/// <summary>
	/// Each button's labels and sprites are filled from its own type and quantity. A null button
	/// array or an unfetched inventory only logs a message and changes nothing.
	/// </summary>
	private void UpdateIAPButtonInfo() {
		MicroTransactionManager m = MicroTransactionManager.Instance;
		if(buyIAPButtons != null) {
			if(m.isInventoryFetched) {
				foreach(BuyIAPButton b in buyIAPButtons) {
					b.quantityLabel.text = m.GetQuantity(b.type,b.quantity).ToString();
					b.productNameLabel.text = m.GetProductName(b.type,b.quantity);
					b.priceLabel.text = m.GetFormattedPriceString(b.type,b.quantity);
					b.SetSprites(GetSpriteName(b.type));
				}
				Debug.Log("IAPButton info successfully updated");
			} else {
				Debug.Log("Couldn't update IAPButton info. IAP inventory haven't been fetched");
			}
		} else {
			Debug.Log("Couldn't update IAPButton info. Button array is null");
		}
	}
	
	private string GetSpriteName(ConsumableItemType type) {
		switch(type) {
		case ConsumableItemType.Goldenapple:
			return GOLDENAPPLESPRITENAME;
		case ConsumableItemType.Normalapple:
			return NORMALAPPLESPRITENAME;
		// Any type other than golden or normal apple gives string.Empty as the sprite name.
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// One handler serves every buy button; it finds the clicked button through
	/// UICamera.selectedObject and reads its BuyIAPButton component. Without billing support it
	/// shows a notification instead of buying.
	/// </summary>
	public void OnBuyIAPButtonClicked() {
		MicroTransactionManager mtm = MicroTransactionManager.Instance;
		GameObject go = UICamera.selectedObject;
		if(go != null) {
			BuyIAPButton b = go.GetComponent<BuyIAPButton>();
			if(b != null) {
				if(mtm.isBillingSupported) {
					mtm.BuyConsumableItem(b.type, b.quantity);
				} else {
					UIWindowManager.Instance.ShowNotificationWindow(BILLINGNOTSUPPORTEDTITLE,BILLINGNOTSUPPORTEDDESCRIPTION);
				}
			} else {
				Debug.Log("IAPButton clicked but couldn't find BuyIAPButton component from clicked gameobject");
			}
		} else {
			Debug.Log("UICamera last clicked object null");
		}
	}
	
	public void OnPurchaseSucceed(Purchase obj) {
		UIWindowManager.Instance.ShowNotificationWindow(PURCHASESUCCEEDEDTITLE,PURCHASESUCCEEDDESCRIPTION);
	}
	
	public void OnPurchaseFail(int errorCode, string message) {
		// The error message from the store is appended to the fixed description text.
		UIWindowManager.Instance.ShowNotificationWindow(PURCHASEFAILEDTITLE,PURCHASEFAILEDDESCRIPTION+message);
	}
	
	private void ShowIAPButtons(bool show) {
		if(buyIAPButtons != null) {
			foreach(BuyIAPButton b in buyIAPButtons) {
				b.gameObject.SetActive(show);
			}
		}
	}
	
	#region animation functions
	/// <summary>
	/// Buttons get the new type before the refresh so the labels are read for it. The refresh runs
	/// only when t differs from the stored type; for example, showing the golden apple twice
	/// refreshes only on the first call.
	/// </summary>
	public void show(ConsumableItemType t) {
		foreach(BuyIAPButton b in buyIAPButtons) {
			b.type = t;
		}
		if(mCurrentType != t) {
			UpdateIAPButtonInfo();
		}
		mCurrentType = t;
		show (true);
	}
	
	public void show(bool b) {
		gameObject.SetActive (b);
	}
	
	/// <summary>
	/// Same retargeting as show(ConsumableItemType), but the active state is set from the flag
	/// instead of always true.
	/// </summary>
	public void show(bool show, ConsumableItemType t) {
		foreach(BuyIAPButton b in buyIAPButtons) {
			b.type = t;
		}
		if(mCurrentType != t) {
			UpdateIAPButtonInfo();
		}
		mCurrentType = t;
		gameObject.SetActive (show);
	}
	#endregion
}
