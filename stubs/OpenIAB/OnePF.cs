// Stand-in for OpenIAB's OnePF billing types (Options, store names, Purchase, SkuDetails,
// Inventory), a plain stand-in written for this project: plain data holders that the billing
// stand-in in OpenIAB.cs answers with; an inventory from here holds no purchase a test did not put in.
using System.Collections.Generic;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
		public string[] availableStoreNames;
		public Dictionary<string, string> storeKeys;
	}

	public static class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }
	public static class OpenIAB_iOS { public const string STORE = "com.apple.appstore"; }

	// Settable so that a test can describe the purchase it completes.
	public class Purchase
	{
		public string Sku { get; set; }
		public string ItemType { get; set; }
		public string OrderId { get; set; }
		public string PackageName { get; set; }
		public long PurchaseTime { get; set; }
		public string DeveloperPayload { get; set; }
		public string AppstoreName { get; set; }
	}

	public class SkuDetails
	{
		public string Sku { get; set; }
		public string Title { get; set; }
		public string Price { get; set; }
	}

	public class Inventory
	{
		internal readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
		internal readonly Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();

		// Both answer null for a sku the inventory does not hold.
		public Purchase GetPurchase(string sku) { Purchase p; return sku != null && purchases.TryGetValue(sku, out p) ? p : null; }
		public SkuDetails GetSkuDetails(string sku) { SkuDetails d; return sku != null && details.TryGetValue(sku, out d) ? d : null; }
	}
}
