// Stand-in for OpenIAB's OpenIAB calls and OpenIABEventManager events, a plain stand-in written for
// this project: billing is supported, the inventory query succeeds with nothing bought and the
// details of the products asked about (their SKUs only), and every purchase fails unpaid; only a
// test's own TestCompletePurchase call succeeds.
using System;
using UnityEngine;
using OnePF;

public static class OpenIAB
{
	const int BillingUnavailable = 3;
	static Inventory s_store = new Inventory();

	public static void mapSku(string sku, string storeName, string storeSku) { }

	// Starts with an empty store each time the game initializes billing.
	public static void init(Options options)
	{
		s_store = new Inventory();
		Debug.Log("OpenIAB: billing stand-in ready, no store is reachable and nothing can be paid");
		OpenIABEventManager.RaiseBillingSupported();
	}

	public static void unbindService() { }

	// Each product asked about is known by its SKU; no price or title is known here.
	public static void queryInventory(string[] skus)
	{
		foreach (string sku in skus)
			if (s_store.GetSkuDetails(sku) == null) s_store.details[sku] = new SkuDetails { Sku = sku };
		OpenIABEventManager.RaiseQueryInventorySucceeded(s_store);
	}

	public static void purchaseProduct(string sku, string developerPayload = "")
	{
		OpenIABEventManager.RaisePurchaseFailed(BillingUnavailable, "No store is reachable from here; nothing was bought (" + sku + ").");
	}

	public static void consumeProduct(Purchase purchase)
	{
		if (purchase != null && purchase.Sku != null && s_store.GetPurchase(purchase.Sku) == purchase)
		{
			s_store.purchases.Remove(purchase.Sku);
			OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
		}
		else OpenIABEventManager.RaiseConsumePurchaseFailed("No such purchase to consume.");
	}

	// For tests only; the game never calls it. The purchase (and the product's details, if given)
	// go into the store's inventory, as an unconsumed purchase would, then purchaseSucceededEvent fires.
	public static void TestCompletePurchase(Purchase purchase, SkuDetails details = null)
	{
		s_store.purchases[purchase.Sku] = purchase;
		if (details != null) s_store.details[details.Sku ?? purchase.Sku] = details;
		OpenIABEventManager.RaisePurchaseSucceeded(purchase);
	}
}

public class OpenIABEventManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
#pragma warning disable CS0067 // never raised here: billing is always supported and the query always succeeds
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore CS0067
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<Purchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
	internal static void RaisePurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void RaisePurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
	internal static void RaiseConsumePurchaseSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void RaiseConsumePurchaseFailed(string message) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(message); }
}
