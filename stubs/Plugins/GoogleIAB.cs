// Stand-in for the Prime31 Google in-app billing plugin, which can't run here (no device, no Play
// store). Billing is supported, the inventory is empty, and a purchase fails as unpaid unless a
// test has called GoogleIAB.letNextPurchaseSucceed(). Events are raised straight away, inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB {
	static bool nextPurchaseSucceeds = false;
	static Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
	static int orderCount = 0;

	// For tests only: the next purchaseProduct succeeds.
	public static void letNextPurchaseSucceed() {
		nextPurchaseSucceeds = true;
	}

	public static void init(string publicKey) {
		Debug.Log("GoogleIAB: init");
		GoogleIABManager.raiseBillingSupported();
	}

	public static bool areSubscriptionsSupported() {
		// The game waits for the billing-supported event after this call, so it is raised here too.
		Debug.Log("GoogleIAB: areSubscriptionsSupported");
		GoogleIABManager.raiseBillingSupported();
		return true;
	}

	public static void queryInventory(string[] skus) {
		Debug.Log("GoogleIAB: queryInventory " + string.Join(", ", skus) + ": no purchases");
		GoogleIABManager.raiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku) {
		if (!nextPurchaseSucceeds) {
			Debug.Log("GoogleIAB: purchase of " + sku + " failed: unpaid");
			GoogleIABManager.raisePurchaseFailed("unpaid: " + sku + " was not paid for");
			return;
		}
		nextPurchaseSucceeds = false;
		orderCount++;
		GooglePurchase purchase = new GooglePurchase(sku, "order-" + orderCount);
		owned[sku] = purchase;
		Debug.Log("GoogleIAB: purchase succeeded " + purchase);
		GoogleIABManager.raisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku) {
		GooglePurchase purchase;
		if (!owned.TryGetValue(sku, out purchase)) {
			Debug.Log("GoogleIAB: consume of " + sku + " failed: not owned");
			GoogleIABManager.raiseConsumePurchaseFailed("not owned: " + sku);
			return;
		}
		owned.Remove(sku);
		Debug.Log("GoogleIAB: consumed " + purchase);
		GoogleIABManager.raiseConsumePurchaseSucceeded(purchase);
	}
}

public class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void raiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}
	internal static void raisePurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void raisePurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void raiseConsumePurchaseSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void raiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

public class GooglePurchase {
	public enum PurchaseState { Purchased }

	public string productId;
	public string orderId;
	public PurchaseState purchaseState = PurchaseState.Purchased;

	public GooglePurchase(string productId, string orderId) {
		this.productId = productId;
		this.orderId = orderId;
	}

	public override string ToString() {
		return "GooglePurchase " + productId + " order " + orderId + " " + purchaseState;
	}
}

// The game only counts and logs these, so there is nothing in it.
public class GoogleSkuInfo {
}
