using UnityEngine;
using System.Collections.Generic;


public class IABHandler : MonoBehaviour
{
    public const string purchase_string_01 = "purchase_coins_01";
    public const string purchase_string_02 = "purchase_coins_02";
    public const string purchase_string_03 = "purchase_everything";

    public static void debuglog(string inString)
    {
    }

    public static void testAdvance()
    {
        debuglog("testadvance");
        if (_pending_purchase_SKU != string.Empty)
        {
            _pending_purchase_SKU = string.Empty;
            _purchase_error = false;
            _purchase_succeed = true;
        }
        if (!_got_supported_callback)
        {
            _got_supported_callback = true;
            _billingSupported = true;
        }
        else
        {
            _query_in_progress = false;
            _last_query_succeeded = true;
        }
    }

    public static void testFail()
    {
        debuglog("testfail");
        if (_pending_purchase_SKU != string.Empty)
        {
            debuglog("A");
            _pending_purchase_SKU = string.Empty;
            _purchase_succeed = false;
            _purchase_error = true;
        }
        else if (!_got_supported_callback)
        {
            debuglog("B");
            _got_supported_callback = true;
            _billingSupported = false;
        }
        else
        {
            debuglog("C");
            _query_in_progress = false;
            _last_query_succeeded = false;
        }
    }

	// The SKUs for our products - either consumable or non-consumable
    private static string[] consumableSKUs
    {
        get
        {
            return new string[] { purchase_string_01, purchase_string_02 };
        }
    }

    private static string[] staticSKUs
    {
        get
        {
            return new string[] { purchase_string_03 };
        }

    }

    private static string[] allSKUs
    {
        get
        {
            var merged = new List<string>();
            merged.AddRange(consumableSKUs);
            merged.AddRange(staticSKUs);
            return merged.ToArray();
        }
    }

    private static bool  initialised = false;

    // Used to see if billing is supported   
    private static bool _billingSupported = false;
    private static bool _got_supported_callback = false;

    private static bool _query_in_progress = false;
    private static float last_query_start_time = 0;

    private static bool _last_query_succeeded = false;

    private static bool _purchase_succeed = false;
    private static bool _purchase_error = false;
    private static string _pending_purchase_SKU = string.Empty;


    public static void init()
	{
        if ( !initialised )
        {
            initialised = true;
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
            
#if UNITY_ANDROID
            GoogleIAB.init( StaticBits.IABKey );
#endif
            IABHandler.queryInventory(false);
        }
	}
    public static bool isSKUAvailable(string inString)
    {
        if (hasBoughtSKU(inString))
        {
            debuglog("isSKUAvailable? Nope, already own it " + inString);
            return false;
        }

        return true;
    }

    public static bool hasBoughtSKU(string inString)
    {
        if (isSKUConsumable(inString))
        {
#if UNITY_EDITOR
            Debug.LogWarning("checking has not bought consumable SKU");
#endif
            debuglog("has bought SKY " + inString + " nope, it's consumable");
            return false;
        }

        debuglog("checking if bought SKU " + inString + "  " + PlayerPrefs.GetInt(inString, 0));
        return PlayerPrefs.GetInt(inString, 0) > 0;
    }

    public static bool isSKUConsumable(string inString)
    {
        bool consumable = false;

        foreach (string s in consumableSKUs)
        {
            if (s == inString) consumable = true;
        }

        debuglog("SKU " + inString + " is consumable? " + consumable);
        return true;
    }

    public static void setConsumableAsBought(string inString)
    {
        if (isSKUConsumable(inString))
        {
            debuglog("can't set consumable sku as bought " + inString); // we shouldn't be getting this message
        }
        else
        {
            PlayerPrefs.SetInt(inString, 1);
        }
    }

    private static void handleBoughtSKU(string inString)
    {
        debuglog("handleBoughtSKU " + inString);
        if (!isSKUConsumable(inString))
        {
            debuglog("is static, saving ");
            setConsumableAsBought(inString);
        }
        switch (inString)
        {
            default:
                debuglog("Unknown SKU " + inString);
                break;
            case purchase_string_01:
                ScoreHandler.totalCash += 1000000;
                break;
            case purchase_string_02:
                ScoreHandler.totalCash += 10000000;
                break;
            case purchase_string_03:
                UpgradeManager.bought_everything = true;
                break;
        }
    }

    public static void clearBillingSupported()
    {
        _billingSupported = false;
        _got_supported_callback = false;
    }

    public static void checkBillingSupported()
    {
        clearBillingSupported();
        GoogleIAB.areSubscriptionsSupported();
    }

    public static bool isBillingSupported
    {
        get
        {
            return _billingSupported;
        }
    }

      public static bool gotBillingSupportedCallback
    {
        get
        {
            return _got_supported_callback;
        }
    }

    private static void billingSupportedEvent()
    {
        _got_supported_callback = true;
        _billingSupported = true;
    }


    private static void billingNotSupportedEvent(string error)
    {
        _got_supported_callback = true;
        _billingSupported = false;
    }

    public static bool query_in_progress
    {
        get{
            return _query_in_progress;
        }
    }

    public static void queryInventory(bool force = false)
    {
        if (_query_in_progress)
        {
            float time_since_last_start = Time.fixedTime - last_query_start_time;

            if (time_since_last_start > 30)
            {
                _query_in_progress = false;
                debuglog("IABHanlder: Been waiting 30 seconds - attempting reconnection");
            }
        }

        if (force)
        {
            debuglog("IABHandler: Forcing a retry of queryInventory");
            _query_in_progress = false;
        }

        if (!query_in_progress)
        {
            last_query_start_time = Time.fixedTime;
            _query_in_progress = true;
            GoogleIAB.queryInventory( allSKUs );
        }
        else
        {
            debuglog("IABHandler: Attemptt to queryInventory while waiting for previous to complete " + (Time.fixedTime - last_query_start_time) + "s have passed");
        }
    }

    public static bool last_query_succeeded
    {
        get { return _last_query_succeeded; }
    }

    private static void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        debuglog(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Prime31.Utils.logObject(purchases);
        Prime31.Utils.logObject(skus);
        _last_query_succeeded = true;
        _query_in_progress = false;
    }

    private static void queryInventoryFailedEvent(string error)
    {
        debuglog("queryInventoryFailedEvent: " + error);
        _last_query_succeeded = false;
        _query_in_progress = false;
    }

    public static bool did_purchase_succeed{
        get{
            return _purchase_succeed;
        }
    }

    public static bool did_purchase_error{
        get {
            return _purchase_error;
        }
    }

    public static bool isPurchasePending{
        get {
            return _pending_purchase_SKU != string.Empty;
        }
    }

    public static void clearPendingPurchase()
    {
        _pending_purchase_SKU = string.Empty;
        _purchase_error = false;
        _purchase_succeed = false;
    }

    public static void purchaseSKU(string inString)
    {
        if (isPurchasePending)
        {
            debuglog("purchaseSKU - purchase already pending: " + _pending_purchase_SKU + " attempted: " + inString);
            return;
        }

        debuglog("Attempting SKU purchase " + inString);
        
        clearPendingPurchase();

        _pending_purchase_SKU = inString;
        GoogleIAB.purchaseProduct(inString );
    }


	#region Event Listeners
	
	private static void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		debuglog("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
	
	private static void purchaseSucceededEvent(GooglePurchase purchase)
	{
        UpgradeManager.bought_one_thing = true;

        if (isPurchasePending)
        {
            debuglog("(expected) purchaseSucceededEvent: " + purchase);
            if (isSKUConsumable( _pending_purchase_SKU))
            {
                debuglog(" consuming SKU " + _pending_purchase_SKU);
                handleBoughtSKU(_pending_purchase_SKU);
                GoogleIAB.consumeProduct(_pending_purchase_SKU);
            }
            else
            {
                debuglog(" NOT consuming SKU. Done. " + _pending_purchase_SKU);
                handleBoughtSKU(_pending_purchase_SKU);
                clearPendingPurchase();
            }
        }
        else
        {
            debuglog("(unexpected) purchaseSucceededEvent: " + purchase);
            if (isSKUConsumable(purchase.productId))
            {
                debuglog("Unexpected consumable " + purchase.orderId + " status is " + purchase.purchaseState);
                GoogleIAB.consumeProduct(purchase.productId);
            }
            else
            {
                debuglog("Not consumable, restoring/saving");
                handleBoughtSKU(purchase.orderId);
            }
        }
	}

	
	private static void purchaseFailedEvent(string error)
	{
		debuglog("purchaseFailedEvent: " + error);
        _purchase_error = true;

        GoogleAnalytics.LogError("Purchase Failed: " + error, false);
	}

    private static void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        debuglog("consumePurchaseSucceededEvent: " + purchase);
        _purchase_succeed = true;
    }

	private static void consumePurchaseFailedEvent(string error)
	{
		debuglog("consumePurchaseFailedEvent: " + error);
        _purchase_error = true;

        GoogleAnalytics.LogError("Purchase Consume Failed: " + error, false);
	}
	
	#endregion
}
