// Plain stand-in for the billing plug-ins the game's payment code names: the Android in-app billing client
// (AndroidInAppPurchaseManager, BillingResult, GooglePurchaseTemplate) and the iOS one (IAPiOS, only held).
// No store is reachable here, so it answers as Google Play billing that is unavailable: Connect reports a failed
// setup (response 3), the client never connects, the inventory stays empty and unloaded, product retrieval and
// every purchase report that failure, Consume gets no answer. It records calls and nothing in it can make a
// purchase succeed. The listeners the game registers are public static delegate fields, so a test can call them.
using System;
using System.Collections.Generic;

public class GooglePurchaseTemplate
{
	public string OrderId = string.Empty, SKU = string.Empty, DeveloperPayload = string.Empty;
	public string OriginalJson = string.Empty, Token = string.Empty, Signature = string.Empty;
	public int State;
}

public class BillingResult
{
	public const int BillingUnavailable = 3;
	public int Response { get; }
	public string Message { get; }
	public GooglePurchaseTemplate Purchase { get; }
	public bool IsSuccess => Response == 0;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		Response = response; Message = message; Purchase = purchase;
	}
}

public class GoogleInventory
{
	public IReadOnlyList<GooglePurchaseTemplate> Purchases { get; } = Array.Empty<GooglePurchaseTemplate>();
}

public class AndroidInAppPurchaseManager
{
	public static Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	public bool IsConnected => false;
	public bool IsInventoryLoaded => false;
	public bool IsProductRetrievingInProcess => false;
	public GoogleInventory Inventory { get; } = new GoogleInventory();

	static BillingResult Unavailable() => new BillingResult(BillingResult.BillingUnavailable, "Billing service unavailable on device");

	public void Connect() { SdkCalls.Record("AndroidInAppPurchaseManager.Connect"); ActionBillingSetupFinished?.Invoke(Unavailable()); }
	public void RetrieveProducDetails() { SdkCalls.Record("AndroidInAppPurchaseManager.RetrieveProducDetails"); ActionRetrieveProducsFinished?.Invoke(Unavailable()); }
	public void Purchase(string sku, string developerPayload) { SdkCalls.Record("AndroidInAppPurchaseManager.Purchase", sku, developerPayload); ActionProductPurchased?.Invoke(Unavailable()); }
	public void Consume(string sku) { SdkCalls.Record("AndroidInAppPurchaseManager.Consume", sku); }
}

public class IAPiOS
{
}
