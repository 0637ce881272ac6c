// Stand-in for the outside pricing-service plug-in (not the real thing), written from its caller
// (StoreController on Android): it suggests the sku to sell for each default sku, as the host
// set, and records the purchases logged.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

/// <summary>Suggested skus and purchase logging.</summary>
public static class Ixty
{
	private static readonly Dictionary<string, string> suggestions = new Dictionary<string, string>();
	private static readonly List<(string sku, string orderId, long timeMillis)> purchases = new List<(string, string, long)>();

	/// <summary>The purchases logged so far, in order (for a test to read).</summary>
	public static IReadOnlyList<(string sku, string orderId, long timeMillis)> Purchases => purchases;

	/// <summary>For a host or test: the sku to suggest for <paramref name="defaultSku"/>.</summary>
	public static void SetSuggestion(string defaultSku, string suggestedSku)
	{
		suggestions[defaultSku] = suggestedSku;
	}

	/// <summary>For a host or test: no suggestions, no purchases.</summary>
	public static void Reset()
	{
		suggestions.Clear();
		purchases.Clear();
	}

	/// <summary>Calls back with each default sku mapped to its suggestion, else to itself. The third list is not used here.</summary>
	public static void GetSuggestedSKUs(Action<OrderedDictionary> callback, string[] defaultSKUs, string[] otherSKUs)
	{
		OrderedDictionary suggested = new OrderedDictionary();
		foreach (string sku in defaultSKUs)
		{
			suggested[sku] = suggestions.TryGetValue(sku, out string suggestion) ? suggestion : sku;
		}
		callback(suggested);
	}

	/// <summary>Records a purchase.</summary>
	public static void LogPurchase(string sku, string orderId, long timeMillis)
	{
		purchases.Add((sku, orderId, timeMillis));
	}
}
