// Stand-in for the outside in-app billing plug-in (not the real thing), written from its caller
// (StoreController): billing that answers unpaid. The host gives it a catalogue; it owns nothing
// and reports a purchase, an owned item, a failure or a cancel only when a test raises one.
using System;
using System.Collections.Generic;

/// <summary>The store: its catalogue of items.</summary>
public class SmartIAP
{
	private static SmartIAP instance;
	private static readonly Dictionary<string, SmartIAPItem> catalogue = new Dictionary<string, SmartIAPItem>();

	/// <summary>The store; the first call starts it and reports billing supported and item data ready.</summary>
	public static SmartIAP Instance()
	{
		if (instance == null)
		{
			instance = new SmartIAP();
			SmartIAPAgent.RaiseStarted();
		}
		return instance;
	}

	/// <summary>For a host: puts an item in the catalogue.</summary>
	public static void AddItem(string sku, float price, string currency)
	{
		catalogue[sku] = new SmartIAPItem { sku = sku, price = price, currency = currency };
	}

	/// <summary>For a host or test: catalogue cleared, not started.</summary>
	public static void Reset()
	{
		instance = null;
		catalogue.Clear();
	}

	/// <summary>The catalogue's item, or null for an unknown sku.</summary>
	public SmartIAPItem GetItemInfo(string sku)
	{
		catalogue.TryGetValue(sku, out SmartIAPItem item);
		return item;
	}

	/// <summary>The catalogue's price (0 for an unknown sku).</summary>
	public float GetItemPrice(string sku)
	{
		return GetItemInfo(sku)?.price ?? 0f;
	}
}

/// <summary>An item of the catalogue.</summary>
public class SmartIAPItem
{
	/// <summary>The item's sku and its price's currency code.</summary>
	public string sku, currency;
	/// <summary>The item's price.</summary>
	public float price;
}

/// <summary>A completed purchase, as a test hands it over.</summary>
public class SmartIAPReceipt
{
	/// <summary>Receipt fields; a test sets those it needs.</summary>
	public string sku, purchaseTime, orderId, purchaseToken, purchaseState, packageName, originalJson, developerPayload, data;
}

/// <summary>The kind of store detected.</summary>
public enum SmartIAPStoreType
{
	/// <summary>No store detected.</summary>
	Unknown
}

/// <summary>The store's events, and the calls a test raises them with.</summary>
public static class SmartIAPAgent
{
#pragma warning disable CS0067 // Events this store never raises: StoreController only subscribes to them.
	/// <summary>Billing support (supported, response).</summary>
	public static event Action<bool, string> OnBillingSupported;
	/// <summary>Subscription support (supported, response).</summary>
	public static event Action<bool, string> OnSubscriptionSupported;
	/// <summary>The catalogue can be read.</summary>
	public static event Action OnItemDataReady;
	/// <summary>The catalogue could not be read (error).</summary>
	public static event Action<string> OnItemDataFailed;
	/// <summary>An item bought before (sku).</summary>
	public static event Action<string> OnOwnedItemReported;
	/// <summary>A purchase completed.</summary>
	public static event Action<SmartIAPReceipt> OnPurchaseCompleted;
	/// <summary>A purchase failed (sku, error).</summary>
	public static event Action<string, string> OnPurchaseFailed;
	/// <summary>A purchase was cancelled (sku).</summary>
	public static event Action<string> OnPurchaseCancelled;
	/// <summary>The item is already owned (sku).</summary>
	public static event Action<string> OnItemAlreadyOwned;
	/// <summary>The store cancelled a purchase (sku).</summary>
	public static event Action<string> OnPurchaseCancelledByStore;
	/// <summary>A receipt was verified (response).</summary>
	public static event Action<string> OnReceiptPosted;
	/// <summary>A receipt could not be verified (error).</summary>
	public static event Action<string> OnFailedToPostReceipt;
	/// <summary>The store type was detected.</summary>
	public static event Action<SmartIAPStoreType> OnStoreDetected;
	/// <summary>Purchases were restored.</summary>
	public static event Action OnCompletedTransactionsRestored;
	/// <summary>Purchases could not be restored (error).</summary>
	public static event Action<string> OnCompletedTransactionsFailedToRestore;
#pragma warning restore CS0067

	internal static void RaiseStarted()
	{
		OnBillingSupported?.Invoke(true, "OK");
		OnItemDataReady?.Invoke();
	}

	/// <summary>For a test: raises OnPurchaseCompleted.</summary>
	public static void RaisePurchaseCompleted(SmartIAPReceipt receipt) => OnPurchaseCompleted?.Invoke(receipt);

	/// <summary>For a test: raises OnOwnedItemReported.</summary>
	public static void RaiseOwnedItemReported(string sku) => OnOwnedItemReported?.Invoke(sku);

	/// <summary>For a test: raises OnItemAlreadyOwned.</summary>
	public static void RaiseItemAlreadyOwned(string sku) => OnItemAlreadyOwned?.Invoke(sku);

	/// <summary>For a test: raises OnPurchaseFailed.</summary>
	public static void RaisePurchaseFailed(string sku, string error) => OnPurchaseFailed?.Invoke(sku, error);

	/// <summary>For a test: raises OnPurchaseCancelled.</summary>
	public static void RaisePurchaseCancelled(string sku) => OnPurchaseCancelled?.Invoke(sku);
}
