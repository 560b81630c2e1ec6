/*
 * Runs in-app purchases through OpenIAB for twelve consumable apple packs. Start maps each
 * internal SKU to its iOS and Google Play ids, builds the product table that every SKU, quantity
 * and price lookup reads, and then calls OpenIAB.init. The results come back as
 * OpenIABEventManager events, subscribed in OnEnable. When billing is supported, the inventory is
 * queried, with retries if that fails. A successful inventory consumes any leftover purchases. A
 * successful purchase adds apples to GameStateManager, saves, consumes the purchase and sends a
 * business event. Purchases and inventory queries are sent only after billingSupported_m has
 * become true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelledorUtilities;
using UnityEngine;
using OnePF;

[Prefab]
public class MicroTransactionManager : Singleton<MicroTransactionManager>
{
    /// <summary>
    /// QueryInventoryFailedEvent re-sends a failed query while queryInventoryRetryCounter_m is
    /// below this. The counter is only ever incremented, so at most two re-sends happen over the
    /// component's life.
    /// </summary>
    private const int queryInventoryRetries = 2;

    /// <summary>
    /// Set only by the two billing events and false until one fires. BuyConsumableItem, BuyProduct
    /// and FetchInventory do nothing but log while it is false.
    /// </summary>
    private bool billingSupported_m = false;
    /// <summary>
    /// Built in Start. It is searched by SKU in PurchaseSucceededEvent and GetQuantity, and by type
    /// plus quantity in GetSku, so these lookups need Start to have run first.
    /// </summary>
    private List<ConsumableProduct> consumableProducts_m;
    /// <summary>
    /// Null until the first successful inventory query, and replaced by each later one. The price
    /// and name getters read SKU details from it.
    /// </summary>
    private Inventory fetchedInventory_m;
    /// <summary>
    /// Its SKU list drives the OpenIAB.mapSku calls in Start, the SKUs that FetchInventory queries,
    /// and the leftover check in QueryInventorySucceededEvent.
    /// </summary>
    private MappedSkuContainer mappedConsumableSkuContainer_m;
    /// <summary>
    /// Number of re-sent inventory queries so far, compared against queryInventoryRetries.
    /// </summary>
    private int queryInventoryRetryCounter_m = 0;
    
    /// <summary>
    /// These two strings are passed with cryptKey1 and cryptKey2 to XORDecrypt, and the results are
    /// joined in iOsSharedSecret.
    /// </summary>
    private readonly string iosp1 = "ơǼǴǼǱǳƦǷǴǰǱǵǰơ";
    private readonly string iosp2 = "ĎČŞŝĈċĈČĈČčŚĎċĉĈŞČ";
    
    /// <summary>
    /// These two strings are passed with cryptKey1 and cryptKey2 to XORDecrypt, and the results are
    /// joined in googlePlayBase64RsaKey.
    /// </summary>
    private readonly string gP1 = "ƉƍƍƆƍƮƅƊƆƣƯƵƬƯƭƃǽƳǴƆƅƕƁƂƅƅƋƇƅƕǼƅƉƍƍƆƇƣƏƇƅƕƁƅƴƀƲƱƮƍƵƐǷƩƋƏƫƲƴƶƯƋǵƪƞƷƳǲǴƃƲƽƏƜƊǰƳƒƊǲơƗƖƥƑưƈƒǫƒƝǽƫƋƕƠƴƅƯƊǷƖƣƌơƩƕơǽƭƒƆƌƊƪƥƨƉƇƜƅƯƃƂǽƝƩƪƁƖƎƫƨƬơǵƔƨƽƳƱǰƷơƮƂǳƥǫƎƫƝǰǷƌƶƕƲƋƜƖǼƏǷƁƋƀǲƣƗƑơƮƑƯƫƖƷƓƞƧƗƌǽǯƥƶǱƈƮƁƩƈǯƯƮưƼƞƵƝƎƼƕƈƁƐƁǼƆƩǷƒƱƐǵƉǷƋǰǱǯƝƋƔƗƁƮƊƭƈƌƅƜƠƾƭƋǲƇƋƽƓǱƢƝƇƽƏƍƐǴƭǳƆƞƴƳǱǷƝƣ";
    private readonly string gP2 = "ŭŻŴŶŝŕŚŰŸŴŹŪŘŒŕŦœŉűĉĈœŮźūŒůŎŊŋśŧŪŉŷŭśŉŽŻňųņżśćŽĆŻųŸŌřŰŚŸŸŎũďċŪŞŅŴŝŭůŌďőŅŵœŅŉŎŞŞČŚśĊŏŒūŕňŊŚŷűŰņŘťĆűŻōŞĐōĆćųŔĎĐŽŜćűŴūŇĎŋŉĆŹŷďŮŶŻžŮžŽ";

    /// <summary>
    /// Internal SKUs for the golden apple packs. The same strings are the Google Play ids and the
    /// keys of the product table, while the iOS ids in Start add an "MM" prefix.
    /// </summary>
    private readonly string skuGoldenTiny = "goldentiny";
    private readonly string skuGoldenSmall = "goldensmall";
    private readonly string skuGoldenMedium = "goldenmedium";
    private readonly string skuGoldenBig = "goldenbig";
    private readonly string skuGoldenHuge = "goldenhuge";
    private readonly string skuGoldenGigantic = "goldengigantic";

    /// <summary>
    /// Internal SKUs for the normal apple packs, mapped the same way as the golden ones.
    /// </summary>
    private readonly string skuNormalTiny = "normaltiny";
    private readonly string skuNormalSmall = "normalsmall";
    private readonly string skuNormalMedium = "normalmedium";
    private readonly string skuNormalBig = "normalbig";
    private readonly string skuNormalHuge = "normalhuge";
    private readonly string skuNormalGigantic = "normalgigantic";

    /// <summary>
    /// Normal apples added per pack size. GetQuantity returns these, and PurchaseSucceededEvent
    /// adds them to gs.apples.
    /// </summary>
    private readonly int tinyNormalQuantity = 300;
    private readonly int smallNormalQuantity = 1000;
    private readonly int mediumNormalQuantity = 3000;
    private readonly int bigNormalQuantity = 8000;
    private readonly int hugeNormalQuantity = 20000;
    private readonly int giganticNormalQuantity = 60000;

    /// <summary>
    /// Golden apples added per pack size. For example, a "goldensmall" purchase adds 27 to
    /// gs.goldenApples.
    /// </summary>
    private readonly int tinyGoldenQuantity = 8;
    private readonly int smallGoldenQuantity = 27;
    private readonly int mediumyGoldenQuantity = 86;
    private readonly int bigGoldenQuantity = 210;
    private readonly int hugeGoldenQuantity = 450;
    private readonly int giganticGoldenQuantity = 1300;

    /// <summary>
    /// cryptKey1 goes with the first string of each pair (iosp1, gP1), and cryptKey2 goes with the
    /// second (iosp2, gP2).
    /// </summary>
    private readonly int cryptKey1 = 452;
    private readonly int cryptKey2 = 319;

    /// <summary>
    /// Text that GetFixedProductName strips out of store product titles.
    /// </summary>
    private readonly string appNamePostfix = "(Moped Mania)";

    /// <summary>
    /// Computed again on every read by joining the two XORDecrypt results in order, gP1 then gP2.
    /// Start passes it to OpenIAB as the Google Play entry of storeKeys.
    /// </summary>
    private string googlePlayBase64RsaKey
    {
        get
        {
            return MelledorOtherUtilities.XORDecrypt(gP1, cryptKey1) +
                   MelledorOtherUtilities.XORDecrypt(gP2, cryptKey2);
        }
    }

    /// <summary>
    /// Built the same way as googlePlayBase64RsaKey, from iosp1 then iosp2.
    /// </summary>
    private string iOsSharedSecret
    {
        get
        {
            return MelledorOtherUtilities.XORDecrypt(iosp1, cryptKey1) +
                   MelledorOtherUtilities.XORDecrypt(iosp2, cryptKey2);            
        }
    }

    public Inventory fetchedInventory
    {
        get { return fetchedInventory_m; }
    }
    
    /// <summary>
    /// fetchedInventory_m is assigned only on a successful query, so once this becomes true it
    /// stays true.
    /// </summary>
    public bool isInventoryFetched
    {
        get { return (fetchedInventory_m != null); }
    }
      
    public bool isBillingSupported
    {
        get { return billingSupported_m; }
    }
    
    private void Start()
    {
        // Each MappedSku ties one internal SKU to its "MM"-prefixed iOS id and its unchanged
        // Google Play id.
        mappedConsumableSkuContainer_m = new MappedSkuContainer(
            new List<MappedSku>
                {
                    new MappedSku(skuGoldenTiny, new Dictionary<string, string>
                                                     {
                                                         {OpenIAB_iOS.STORE, "MMgoldentiny"},
                                                         {OpenIAB_Android.STORE_GOOGLE, skuGoldenTiny}
                                                     }),
                    new MappedSku(skuGoldenSmall, new Dictionary<string, string>
                                                      {
                                                          {OpenIAB_iOS.STORE, "MMgoldensmall"},
                                                          {OpenIAB_Android.STORE_GOOGLE, skuGoldenSmall}
                                                      }),
                    new MappedSku(skuGoldenMedium, new Dictionary<string, string>
                                                       {
                                                           {OpenIAB_iOS.STORE, "MMgoldenmedium"},
                                                           {OpenIAB_Android.STORE_GOOGLE, skuGoldenMedium}
                                                       }),
                    new MappedSku(skuGoldenBig, new Dictionary<string, string>
                                                    {
                                                        {OpenIAB_iOS.STORE, "MMgoldenbig"},
                                                        {OpenIAB_Android.STORE_GOOGLE, skuGoldenBig},
                                                    }),
                    new MappedSku(skuGoldenHuge, new Dictionary<string, string>
                                                     {
                                                         {OpenIAB_iOS.STORE, "MMgoldenhuge"},
                                                         {OpenIAB_Android.STORE_GOOGLE, skuGoldenHuge}
                                                     }),
                    new MappedSku(skuGoldenGigantic, new Dictionary<string, string>
                                                         {
                                                             {OpenIAB_iOS.STORE, "MMgoldengigantic"},
                                                             {OpenIAB_Android.STORE_GOOGLE, skuGoldenGigantic}
                                                         }),
                    new MappedSku(skuNormalTiny, new Dictionary<string, string>
                                                     {
                                                         {OpenIAB_iOS.STORE, "MMnormaltiny"},
                                                         {OpenIAB_Android.STORE_GOOGLE, skuNormalTiny}
                                                     }),
                    new MappedSku(skuNormalSmall, new Dictionary<string, string>
                                                      {
                                                          {OpenIAB_iOS.STORE, "MMnormalsmall"},
                                                          {OpenIAB_Android.STORE_GOOGLE, skuNormalSmall}
                                                      }),
                    new MappedSku(skuNormalMedium, new Dictionary<string, string>
                                                       {
                                                           {OpenIAB_iOS.STORE, "MMnormalmedium"},
                                                           {OpenIAB_Android.STORE_GOOGLE, skuNormalMedium}
                                                       }),
                    new MappedSku(skuNormalBig, new Dictionary<string, string>
                                                    {
                                                        {OpenIAB_iOS.STORE, "MMnormalbig"},
                                                        {OpenIAB_Android.STORE_GOOGLE, skuNormalBig}
                                                    }),
                    new MappedSku(skuNormalHuge, new Dictionary<string, string>
                                                     {
                                                         {OpenIAB_iOS.STORE, "MMnormalhuge"},
                                                         {OpenIAB_Android.STORE_GOOGLE, skuNormalHuge}
                                                     }),
                    new MappedSku(skuNormalGigantic, new Dictionary<string, string>
                                                         {
                                                             {OpenIAB_iOS.STORE, "MMnormalgigantic"},
                                                             {OpenIAB_Android.STORE_GOOGLE, skuNormalGigantic}
                                                         })
                });
        // Registers every internal SKU, store and store SKU triple with OpenIAB: twelve products
        // times two stores gives 24 mapSku calls, all made before OpenIAB.init below.
        for (int x = 0; x < mappedConsumableSkuContainer_m.mappedSkus.Count; x++)
        {
            MappedSku sku = mappedConsumableSkuContainer_m.mappedSkus[x];
            Dictionary<string, string> dic = sku.storeSkus;
            foreach (KeyValuePair<string, string> pair in dic)
            {
                OpenIAB.mapSku(sku.sku, pair.Key, pair.Value);    
            }
        }
        // Gives each internal SKU its apple type and pack size. The SKUs here match the mapped
        // container, so every queried or purchased SKU can be resolved to a quantity.
        consumableProducts_m = new List<ConsumableProduct>(                                                                 
            new[]
                {   
                    new ConsumableProduct(skuGoldenTiny, ConsumableItemType.Goldenapple, ConsumableItemQuantity.Tiny),
                    new ConsumableProduct(skuGoldenSmall, ConsumableItemType.Goldenapple, ConsumableItemQuantity.Small),
                    new ConsumableProduct(skuGoldenMedium, ConsumableItemType.Goldenapple, ConsumableItemQuantity.Medium),
                    new ConsumableProduct(skuGoldenBig, ConsumableItemType.Goldenapple, ConsumableItemQuantity.Big),
                    new ConsumableProduct(skuGoldenHuge, ConsumableItemType.Goldenapple, ConsumableItemQuantity.Huge),
                    new ConsumableProduct(skuGoldenGigantic, ConsumableItemType.Goldenapple, ConsumableItemQuantity.Gigantic),
                    
                    new ConsumableProduct(skuNormalTiny, ConsumableItemType.Normalapple, ConsumableItemQuantity.Tiny),
                    new ConsumableProduct(skuNormalSmall, ConsumableItemType.Normalapple, ConsumableItemQuantity.Small),
                    new ConsumableProduct(skuNormalMedium, ConsumableItemType.Normalapple, ConsumableItemQuantity.Medium),
                    new ConsumableProduct(skuNormalBig, ConsumableItemType.Normalapple, ConsumableItemQuantity.Big),
                    new ConsumableProduct(skuNormalHuge, ConsumableItemType.Normalapple, ConsumableItemQuantity.Huge),
                    new ConsumableProduct(skuNormalGigantic, ConsumableItemType.Normalapple, ConsumableItemQuantity.Gigantic)
                });             
        
        // Only Google Play and the iOS store are listed as available, and only Google Play gets a
        // key in storeKeys, used together with VERIFY_ONLY_KNOWN.
        Options opt = new Options();
        opt.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
        opt.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        opt.availableStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE};
        opt.storeKeys = new Dictionary<string, string> {{OpenIAB_Android.STORE_GOOGLE, googlePlayBase64RsaKey }};
        // The billing outcome arrives later, through billingSupportedEvent or
        // billingNotSupportedEvent.
        OpenIAB.init(opt);            
    }
    
    /// <summary>
    /// Each += here is matched by a -= in OnDisable. Without that, disabling and re-enabling would
    /// add a second delegate, and every handler would run twice per event.
    /// </summary>
    private void OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent += BillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += BillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += PurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;    
    }
    
    private void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= BillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
    }
    
    /// <summary>
    /// Sent with every purchase request and compared against in VerifyDeveloperPayLoad, so the two
    /// always use the same value.
    /// </summary>
    private string GetDeveloperPayLoad()
    {
        return string.Empty;
    }

    /// <summary>
    /// A purchase passes only if its DeveloperPayload equals GetDeveloperPayLoad().
    /// PurchaseSucceededEvent and QueryInventorySucceededEvent rely on this check.
    /// </summary>
    private bool VerifyDeveloperPayLoad(Purchase p)
    {
        bool verified = p.DeveloperPayload == GetDeveloperPayLoad();
        Debug.Log("Developer payload verification complete for sku:" + p.Sku + " Verified:" + verified);
        return verified;
    }

    private bool VerifyDeveloperPayLoad(string payload)
    {
        bool verified = payload == GetDeveloperPayLoad();
        Debug.Log("Developer payload verification complete. Verified:" + verified);
        return verified;
    }

    /// <summary>
    /// Writes every purchase field to one log entry, separated by blank lines.
    /// </summary>
    private void DebugLogPurchase(Purchase p)
    {
        string nl = "\n\n";
        Debug.Log("***Purchase data***" +  nl +
                  "Sku: " + p.Sku + nl +
                  "OrderID: " + p.OrderId + nl +
                  "Purchase time: " + p.PurchaseTime + nl +
                  "Appstore: " + p.AppstoreName + nl +
                  "Package name: " + p.PackageName + nl +
                  "Developer payload: " + p.DeveloperPayload + nl +
                  "Item type: " + p.ItemType + nl +
                  "***End Purchase data***");
    }

    /// <summary>
    /// Unbinds the OpenIAB service first, then runs the Singleton base's quit handling.
    /// </summary>
    private void OnApplicationQuit()
    {
        OpenIAB.unbindService();
        base.OnApplicationQuit();
    }
    
    /// <summary>
    /// Returns the text from the first non-digit onward. "199 kr" gives " kr", "4,99 €" gives ",99
    /// €", and "$4.99" comes back whole. An all-digit or empty string is returned unchanged, and a
    /// null string throws on Length.
    /// </summary>
    private string TryParseCurrencyString(string formattedPrice)
    {
        for (int i = 0; i < formattedPrice.Length; i++)
        {
            if (!Char.IsDigit(formattedPrice, i))
            {
                return formattedPrice.Substring(i);
            }
        }
        return formattedPrice;
    }

    /// <summary>
    /// Parses the digits before a non-digit and returns that value times 100, truncated. "4.99 USD"
    /// stops at '.', parses "4" and returns 400, because the fraction is dropped. If a prefix fails
    /// to parse, the loop tries up to the next non-digit. An all-digit string such as "499", or an
    /// empty string, returns 0.
    /// </summary>
    private int TryParsePrice(string formattedPrice)
    {
        for (int i = 0; i < formattedPrice.Length; i++)
        {
            if (!Char.IsDigit(formattedPrice, i))
            {
                string toParse = formattedPrice.Substring(0, i);
                double result;
                if (Double.TryParse(toParse, out result))
                {
                    //Got to love floating point errors'
                    return (int)(result*100);
                }
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Only logged. A purchase left unconsumed shows up in a later inventory and is consumed there
    /// by QueryInventorySucceededEvent.
    /// </summary>
    private void ConsumePurchaseFailedEvent(string msg)
    {
        Debug.Log("Consume purhchase failed: " + msg);
    }

    private void ConsumePurchaseSucceededEvent(Purchase p)
    {
        Debug.Log("Consuming purchase succeeded!");
        DebugLogPurchase(p);
    }

    /// <summary>
    /// Only the message is logged. Nothing is added to GameStateManager.
    /// </summary>
    private void PurchaseFailedEvent(int errorCode, string msg)
    {
        Debug.Log("Purhcase item failed" + msg);        
    }

    /// <summary>
    /// Apples are added and the purchase consumed only when the payload verifies. The SKU is looked
    /// up in the product table, the matching apple count is raised by GetQuantity(sku), ads are
    /// switched off, and the state is saved. The analytics event and the log at the end run whether
    /// or not verification passed.
    /// </summary>
    private void PurchaseSucceededEvent(Purchase p)
    {
        if (VerifyDeveloperPayLoad(p))
        {
            Debug.Log("Purchase succeeded and verified successfully.");
            var sku = p.Sku;        
            var consumableProduct = consumableProducts_m.FirstOrDefault(item => item.sku == sku);
            if (consumableProduct != null)
            {
                var gs = Singleton<GameStateManager>.Instance;
                if (consumableProduct.type == ConsumableItemType.Goldenapple)
                {
                    gs.goldenApples += GetQuantity(p.Sku);
                    gs.showAds = false;
                }
                else if (consumableProduct.type == ConsumableItemType.Normalapple)
                {
                    gs.apples += GetQuantity(p.Sku);
                    gs.showAds = false;
                }
                else
                {
                    Debug.Log("***CUSTOMER LOSING MONEY FOR NOTHING, FIX IMMEDIATELY*** " +
                              "Consumable item not supported, no actions taken");    
                }
                gs.Save();
            }
            else
            {
                Debug.Log("***CUSTOMER LOSING MONEY FOR NOTHING, FIX IMMEDIATELY*** " +
                          "Invalid sku, no actions taken. ");     
            }
            // Called after gs.Save(), and also when the SKU is not in the table. So every verified
            // purchase is consumed once this handler reaches this line.
            OpenIAB.consumeProduct(p);
        }
        else
        {
            Debug.Log("Purhcase developer payload check failed.");
        }
        // Empty when no inventory has been fetched. In that case the event below gets an empty
        // currency and an amount of 0.
        string formattedPrice = GetFormattedPriceString(p.Sku);
				// Sends the event id "PurchaseSuccess:" plus the SKU, the currency text and the
				// price in hundredths. For "4,99 €", the currency is ",99 €" and the amount is
				// 400.
				GA.API.Business.NewEvent("PurchaseSuccess:" + p.Sku , TryParseCurrencyString(formattedPrice) , TryParsePrice(formattedPrice));
        DebugLogPurchase(p);
    }

    /// <summary>
    /// Each failure re-sends the query through FetchInventory until the counter reaches
    /// queryInventoryRetries. After that, failures are only logged.
    /// </summary>
    private void QueryInventoryFailedEvent(string msg)
    {
        Debug.Log("Inventory query failed! " + msg);
        if (queryInventoryRetryCounter_m < queryInventoryRetries)
        {
            Debug.Log("Trying to query inventory again. (retry " + (queryInventoryRetryCounter_m + 1) + ")");
            queryInventoryRetryCounter_m++;
            FetchInventory();
        }
    }

    /// <summary>
    /// Keeps the inventory for price and name lookups, then consumes every verified purchase found
    /// for a known SKU. No apples are added here, because that happens only in
    /// PurchaseSucceededEvent.
    /// </summary>
    private void QueryInventorySucceededEvent(Inventory inv)
    {
        Debug.Log("Inventory query succeeded");
        fetchedInventory_m = inv;
        foreach (var sku in mappedConsumableSkuContainer_m.GetSkus())
        {
            var purchase = inv.GetPurchase(sku);
            if (purchase != null && VerifyDeveloperPayLoad(purchase))
            {
                Debug.Log("Unconsumed consumable product from last session found. Will consume now.");
                DebugLogPurchase(purchase);
                OpenIAB.consumeProduct(purchase);
            }
        }
    }

    /// <summary>
    /// Leaves purchases and inventory queries blocked, since they check this flag.
    /// </summary>
    private void BillingNotSupportedEvent(string msg)
    {
        billingSupported_m = false;
        Debug.Log("Billing is not supported:" + msg);
    }

    /// <summary>
    /// The flag is set before FetchInventory because FetchInventory checks it. In the reverse
    /// order, the first query would be refused.
    /// </summary>
    private void BillingSupportedEvent()
    {
        billingSupported_m = true;
        FetchInventory(); //We don't care when we'll succeed, so no callback needed
        Debug.Log("Billing is supported!");
    }

    /// <summary>
    /// GetSku throws for a type and quantity pair that is not in the product table, before any
    /// purchase is sent.
    /// </summary>
    public void BuyConsumableItem(ConsumableItemType type, ConsumableItemQuantity quantity)
    {
        if (billingSupported_m)
        {
            OpenIAB.purchaseProduct(GetSku(type, quantity), GetDeveloperPayLoad());
        }
        else
        {
            Debug.Log("Can't make IAPs. Billing is not supported.");
        }
    }

    /// <summary>
    /// Passes the SKU to OpenIAB as given. It is not checked against the product table here.
    /// </summary>
    public void BuyProduct(string sku)
    {
        if (billingSupported_m)
        {
            OpenIAB.purchaseProduct(sku, GetDeveloperPayLoad());
            Debug.Log("OpenIAB purhcase product called for sku: " + sku);
        }
        else
        {
            Debug.Log("Can't make IAPs. Billing is not supported.");
        }
    }

    /// <summary>
    /// Queries all twelve internal SKUs at once. The result arrives through
    /// QueryInventorySucceededEvent or QueryInventoryFailedEvent.
    /// </summary>
    public void FetchInventory()
    {
        if (billingSupported_m)
        {
            OpenIAB.queryInventory(mappedConsumableSkuContainer_m.GetSkus());
        }
        else
        {
            Debug.Log("Can't make IAPs. Billing is not supported.");
        }
    }
    
    /// <summary>
    /// Takes the first product matching both type and quantity, and throws if none matches.
    /// </summary>
    public string GetSku(ConsumableItemType type, ConsumableItemQuantity quantity)
    {
        var consumableProduct = consumableProducts_m.FirstOrDefault(item => item.type == type && item.quantity == quantity);
        if (consumableProduct != null)
        {
            return consumableProduct.sku;
        }
        throw new Exception("CONSUMABLE ITEM NOT SUPPORTED!");
    }
    /// <summary>
    /// Resolves the SKU to its table entry, then to the amount. For example, "normalbig" becomes
    /// Normalapple/Big, which gives 8000. An unknown SKU throws.
    /// </summary>
    public int GetQuantity(string sku)
    {
        var consumableProduct = consumableProducts_m.FirstOrDefault(item => item.sku == sku);
        if (consumableProduct == null)
        {
            throw new Exception("SKU (" + sku + ") NOT SUPPORTED!");
        }
        return GetQuantity(consumableProduct.type, consumableProduct.quantity);
    }

    /// <summary>
    /// Two-level switch over type, then pack size. Any enum value outside the six sizes or two
    /// types throws.
    /// </summary>
    public int GetQuantity(ConsumableItemType type, ConsumableItemQuantity quantity)
    {
        switch (type)
        {
            case ConsumableItemType.Goldenapple:
                switch (quantity)
                {
                    case ConsumableItemQuantity.Tiny:     
                        return tinyGoldenQuantity;
                    case ConsumableItemQuantity.Small:    
                        return smallGoldenQuantity;
                    case ConsumableItemQuantity.Medium:   
                        return mediumyGoldenQuantity;
                    case ConsumableItemQuantity.Big:      
                        return bigGoldenQuantity;
                    case ConsumableItemQuantity.Huge:     
                        return hugeGoldenQuantity;
                    case ConsumableItemQuantity.Gigantic: 
                        return giganticGoldenQuantity;
                    default:
                        throw new Exception("PURCHASEABLEITEMQUANTITY NOT SUPPORTED!");
                }
            case ConsumableItemType.Normalapple:
                switch (quantity)
                {
                    case ConsumableItemQuantity.Tiny:     
                        return tinyNormalQuantity;
                    case ConsumableItemQuantity.Small:    
                        return smallNormalQuantity;
                    case ConsumableItemQuantity.Medium:   
                        return mediumNormalQuantity;
                    case ConsumableItemQuantity.Big:      
                        return bigNormalQuantity;
                    case ConsumableItemQuantity.Huge:     
                        return hugeNormalQuantity;
                    case ConsumableItemQuantity.Gigantic: 
                        return giganticNormalQuantity;
                    default:
                        throw new Exception("PURCHASEABLEITEMQUANTITY NOT SUPPORTED!");
                }
            default:
                throw new Exception("PURCHASEABLEITEMTYPE NOT SUPPORTED! (add support?)");  
        }                
    }

    /// <summary>
    /// Returns the store's formatted price for the SKU, or an empty string before any inventory is
    /// fetched.
    /// </summary>
    public string GetFormattedPriceString(string sku)
    {       
        if (isInventoryFetched)
        {
            SkuDetails skuDetails = fetchedInventory_m.GetSkuDetails(sku);            
            return skuDetails.Price;
        }
        Debug.Log("Inventory not fetched. Price information not available");
        return string.Empty;
                
    }

    /// <summary>
    /// Same as the SKU overload, after resolving the SKU with GetSku, which can throw.
    /// </summary>
    public string GetFormattedPriceString(ConsumableItemType type, ConsumableItemQuantity quantity)
    {
        if (isInventoryFetched)
        {
            SkuDetails skuDetails = fetchedInventory_m.GetSkuDetails(GetSku(type, quantity));
            return skuDetails.Price;
        }
        Debug.Log("Inventory not fetched. Price information not available");
        return string.Empty;
    }

    /// <summary>
    /// Removes the first occurrence of appNamePostfix and keeps the rest as it is. "500 Apples
    /// (Moped Mania)" becomes "500 Apples ", with the trailing space kept. Null or empty input
    /// returns an empty string.
    /// </summary>
    private string GetFixedProductName(string productName)
    {
        if (string.IsNullOrEmpty(productName))
        {
            return string.Empty;    
        }
        int index = productName.IndexOf(appNamePostfix);
        return index < 0 ? productName : productName.Remove(index, appNamePostfix.Length);
    }
    
    /// <summary>
    /// Returns an empty string when no inventory has been fetched or the SKU has no details in it,
    /// logging which case happened.
    /// </summary>
    public string GetProductName(string sku)
    {
        if (isInventoryFetched)
        {
            SkuDetails skuDetails = fetchedInventory_m.GetSkuDetails(sku);
            if (skuDetails != null)
            {
                return GetFixedProductName(skuDetails.Title);
            }
            Debug.Log("SkuDetails not found for sku: " + sku);
        }
        else
        {
            Debug.Log("Inventory not fetched. Price information not available");
        }
        return string.Empty;
    }

    /// <summary>
    /// Same as the SKU overload, after resolving the SKU with GetSku, which throws for unsupported
    /// pairs.
    /// </summary>
    public string GetProductName(ConsumableItemType type, ConsumableItemQuantity quantity)
    {
        if (isInventoryFetched)
        {
            string sku = GetSku(type, quantity);
            SkuDetails skuDetails = fetchedInventory_m.GetSkuDetails(sku);
            if (skuDetails != null)
            {
                return GetFixedProductName(skuDetails.Title);
            }
            Debug.Log("SkuDetails not found for sku: " + sku);
        }
        else
        {
            Debug.Log("Inventory not fetched. Price information not available");
        }
        return string.Empty;
    }

    /// <summary>
    /// Fixed row of the product table, linking one SKU to an apple type and pack size.
    /// </summary>
    public class ConsumableProduct
    {
        private readonly ConsumableItemQuantity m_quantity;
        private readonly string m_sku;
        private readonly ConsumableItemType m_type;

        public ConsumableProduct(string sku, ConsumableItemType type, ConsumableItemQuantity quantity)
        {
            m_sku = sku;
            m_type = type;
            m_quantity = quantity;
        }

        public ConsumableItemType type
        {
            get { return m_type; }
        }

        public ConsumableItemQuantity quantity
        {
            get { return m_quantity; }
        }

        public string sku
        {
            get { return m_sku; }
        }   
    }

    /// <summary>
    /// Holds the mapped SKUs. GetSkus returns a new array of their internal SKUs in list order, or
    /// null if the list is null.
    /// </summary>
    public class MappedSkuContainer
    {
        private readonly List<MappedSku> m_mappedSkus;

        public MappedSkuContainer(List<MappedSku> mappedSkus)
        {
            m_mappedSkus = mappedSkus;
        }

        public List<MappedSku> mappedSkus
        {
            get { return m_mappedSkus; }
        }

        public string[] GetSkus()
        {
            string[] skus = null;
            if (m_mappedSkus != null)
            {
                skus = new string[m_mappedSkus.Count];
                for (int i = 0; i < m_mappedSkus.Count; i++)
                {
                    skus[i] = m_mappedSkus[i].sku;                           
                }
            }
            return skus;
        }
    }

    /// <summary>
    /// One internal SKU with its store-name-to-store-SKU dictionary. The dictionary is kept by
    /// reference, not copied.
    /// </summary>
    public class MappedSku
    {
        private readonly string m_sku;
        private readonly Dictionary<string, string> m_storeSkus;  
    
        public MappedSku(string sku, Dictionary<string, string> storeSkus)
        {
            m_sku = sku;
            m_storeSkus = storeSkus;
        }

        public string sku
        {
            get { return m_sku; }
        }

        public Dictionary<string, string> storeSkus
        {
            get { return m_storeSkus; }
        }
    }
}
