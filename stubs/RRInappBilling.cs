// Stand-in for the in-app billing plugin (RRInappBillingPluginKit and its callback component
// RRInappBillingCallback): the device's store is not here. Each call is logged with Debug.Log as one
// line, "RRInappBillingPluginKit.Member(arg)". Billing is reported as supported, and a purchase answers
// unpaid: BuyProduct raises RRInappBillingCallback.purchaseFailed at once with the product id.
// Only a test's own call to SucceedNextPurchase() makes the next purchase raise purchaseSuccessful
// (with the product id) instead; it holds for one purchase, and Engine.Reset() clears it.
// purchaseCancelled is never raised. The callback component leaves its object's name alone.
using System;
using UnityEngine;

public static class RRInappBillingPluginKit
{
	internal static bool succeedNextPurchase;

	// Test hook, not in the plugin: the next BuyProduct succeeds.
	public static void SucceedNextPurchase()
	{
		succeedNextPurchase = true;
	}

	public static bool InitInAppBillingSupport()
	{
		Debug.Log("RRInappBillingPluginKit.InitInAppBillingSupport()");
		return true;
	}

	public static void BuyProduct(string productId)
	{
		Debug.Log("RRInappBillingPluginKit.BuyProduct(" + productId + ")");
		bool paid = succeedNextPurchase;
		succeedNextPurchase = false;
		RRInappBillingCallback.Answer(paid, productId);
	}
}

public class RRInappBillingCallback : MonoBehaviour
{
	public static event Action<string> purchaseSuccessful;
	public static event Action<string> purchaseFailed;
#pragma warning disable CS0067
	public static event Action<string> purchaseCancelled;
#pragma warning restore CS0067

	internal static void Answer(bool paid, string productId)
	{
		Action<string> handler = paid ? purchaseSuccessful : purchaseFailed;
		if (handler != null)
			handler(productId);
	}
}
