using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

/// <summary>
/// A single persistent object that holds per-SKU prices and purchase flags in static dictionaries
/// and forwards store events to PurchaseController.
/// </summary>
public class StoreController : MonoBehaviour {
	public static Dictionary<string, string> skuToPrices = new Dictionary<string, string>();
	public static Dictionary<string, bool> skuToIsPurchased = new Dictionary<string, bool>();
	private static Dictionary<string, double> skuToPricesDouble = new Dictionary<string, double>();

	public static event Action onStoreReady = null;
	private static bool _instanceFound = false;

	protected void Start() {
		// The static flag is never cleared, so the first instance stays the only one for the whole
		// run, and any copy in a later scene removes itself.
		if (_instanceFound) {
			// Destroying the copy runs its OnDisable, which removes the handlers it added in
			// OnEnable, so each store event is handled once.
			Destroy(gameObject);
			return;
		} else {
			_instanceFound = true;
			// Passing the component keeps its whole GameObject alive across scene loads.
			DontDestroyOnLoad(this);
		}

		// Seeds every known SKU so later lookups by these keys find an entry. The price string
		// starts empty and the numeric price at 0 until the store answers.
		var potentialSKUs = new List<string> {
				Game.PREORDER_SKU,
				Game.episodes[Episode.EPISODE_TWO].originalSku,
				"tsa_e2_usd3",
				"tsa_e2_usd6",
				"tsa_e2_usd12",
				"tsa_e2_usd24",
		};

		// The indexer overwrites, so a SKU listed twice does not throw.
		foreach (string sku in potentialSKUs) {
			skuToIsPurchased[sku] = false;
			skuToPrices[sku] = string.Empty;
			skuToPricesDouble[sku] = 0;
		}
		
		// OnEnable runs before Start, so the handlers are already registered when the store starts
		// sending events.
		InitializeStore();
	}

	private void InitializeStore() {
		SmartIAP.Instance();
	}

	private void OnEnable() {
		// Optional: Register For Notification Events
		
		// -> GENERAL BILLING EVENTS

		/** 
		 * -> OPTIONAL EVENT
		 * Register For Event Notifications For Onstartup Support Check Responses Fired From SmartIAP. No Response Event Means
		 * billing is unsupported or unavailable on the running platform or device.
		 * Response Delegates: bool isBillingSupported -> returns true if billing support exists on the running device/platform, string response -> due to its generic nature, response may hold
		 * various things depending on the platform. On Windows Store & WP8 Stores, this string will hold XML containing information about supported store APIs.
		 * On the Pc Standalone Store, this string will hold an error message between "mock" errors or other exceptions.
		 * On all other stores, the default response if supported should be "OK", on fail it will hold the error message equivalent returned by the native API.
		 */
		SmartIAPAgent.OnBillingSupported += OnBillingSupported;

		/** 
		 * -> OPTIONAL EVENT
		 * Register For Event Notifications For Onstartup Subscription Check Responses Fired From SmartIAP. No Response Event Means
		 * billing & subscription are unsupported or unavailable on the running platform or device.
		 * Response Delegates: bool isSubscriptionSupported -> returns true if subscription support exists on the running device/platform, string response -> due to its generic nature, response may hold
		 * various things depending on the platform. On Windows Store & WP8 Stores, this string will hold XML containing information about supported store APIs.
		 * On the Pc Standalone Store, this string will hold a "mock" information or error message. On all other stores, the default response if supported should be "OK", 
		 * on fail it will hold the error message equivalent returned by the native API.
		 */
		SmartIAPAgent.OnSubscriptionSupported += OnSubscriptionSupported;
		
		/**
		 * -> OPTIONAL EVENT
		 * Register For "Item FetchData" Delegate to ensure that item queries have returned the requested item information. 
		 * Always useful to ensure that all the platform store data matches the ones used in SmartIAP Inspector
		 */
		SmartIAPAgent.OnItemDataReady += OnItemDataReady;
		
		/**
		 * -> OPTIONAL EVENT
		 * Register For "Item FetchData" Delegate to ensure that item queries have failed.
		 * In addition to the fail event this one returns the error that caused the fail, allowing you to better
		 * handle fail scenarios that might happen if a required itemtype is missing in Store or there is no network connection.
		*/
		SmartIAPAgent.OnItemDataFailed += OnItemDataFailed;
		
		/**
		 * -> OPTIONAL EVENT
		 * Register For "Item Restore Notification" Delegate to be invoked for every previously bought item reported. 
		 * Use this event for listing your previously bought items, associating orders or otherwise. 
		 */
		SmartIAPAgent.OnOwnedItemReported += OnOwnedItemReported;
		
		/**
		 * -> OPTIONAL EVENT
		 * This event is the one you will handle most of your IAP operations. This event will fire successfully as long as we can reach here without any problems
		 * including network erros, card problems etc. Alternatively OnPurchaseFailed Event is fired. You need to handle both of these conditions in your code.
		 * The purchase is considered to be completed once we reach here. 
		 */
		SmartIAPAgent.OnPurchaseCompleted += OnPurchaseCompleted;
		
		/**
		 * -> OPTIONAL EVENT
		 * Register For "Item Purchase Fail Notification" Delegate to be invoked for when a purchase has failed and the "reason" if it is provided
		 */
		SmartIAPAgent.OnPurchaseFailed += OnPurchaseFailed;
		
		/**
		 * -> OPTIONAL EVENT
		 * Register For "Item Purchase Cancel Notification" Delegate to be invoked for when a purchase has cancelled 
		 */
		SmartIAPAgent.OnPurchaseCancelled += OnPurchaseCancelled;

		/**
		 * -> OPTIONAL EVENT
		 * Register For "Item Already Owned" Delegate will be fired when user attempts to rebuy a product while still 
		 * owning it (i.e if the purchase is consumable, but still not consumed)
		 */
		SmartIAPAgent.OnItemAlreadyOwned += OnItemAlreadyOwned;

		/**
		 * -> OPTIONAL EVENT
		 * Register For "Purchase Cancelled By Store Event". This event is Only a virtual event, that is not directly related
		 * to store's native events. 
		 */
		SmartIAPAgent.OnPurchaseCancelledByStore += OnPurchaseCancelledByStore;

		/**
		 * -> OPTIONAL EVENT
		 * Register For "Receipt Post Delegate" Delegate to be invoked for when SmartIAP verifies your receipt
		 * preceding the purchase success event that indicates your in-app purchase is valid. This event is "OPTIONAL" and will not
		 * be invoked when verify method is set to none.
		 */
		SmartIAPAgent.OnReceiptPosted += OnReceiptPosted;

		/**
		 * -> OPTIONAL EVENT
		 * Register For If "Receipt Post Delegate" Fails To Be reached before the
		 * purchase event occuring on client side for some odd reason.
		 * Should be useful for testing when the method is set to local, and when
		 * the receipt is caught invalid in your backend verification.
		 */
		SmartIAPAgent.OnFailedToPostReceipt += OnFailedToPostReceipt;

		/**
		 * -> OPTIONAL EVENT
		 *
		 * THIS EVENT IS NOT RELEVANT FOR ANDROID BUILDS, USE ONLY IN IOS!!!!
		 * Called When SmartIAP’s IOS: Preparation Method (SetupForIOS()/SetupIOS() Apis)
		 * Succeed To Detect IOS StoreType. Mostly useful to determine whether if the running IOS Build is
		 * Test App Store, ApplicationStore, or Diagnostic store (which one is only returned through xcode
		 * builds but is compatible with both store types)
		 */
		
		SmartIAPAgent.OnStoreDetected += OnStoreDetected;

		/**
		 * -> OPTIONAL EVENT
		 * Register for Completed Transactions Restored Event. Useful if the platform is
		 * an app store (i.e Apple Appstore, Lion Amazon AppStore) which a refresh receipts request
		 * built-in, we can notify you when a refresh receipt completes. Useful for displaying a success message to the user
		 * or handle additional logics appropriately.
		 */
		SmartIAPAgent.OnCompletedTransactionsRestored += OnCompletedTransactionsRestored;

		/**
		 * -> OPTIONAL EVENT
		 * Register for Restore Completed Transaction Failed Event. From it, you can obtain the error that
		 * has died this operation. Useful for displaying a fail message to the user
		 * or attempt retrying performing the operation if the error is not vital for continuing the app.
		 */
		SmartIAPAgent.OnCompletedTransactionsFailedToRestore += OnCompletedTransactionsFailedToRestore;
	}
	
	/// <summary>
	/// Every handler added in OnEnable must be removed here. A leftover one would keep calling into
	/// a destroyed object.
	/// </summary>
	private void OnDisable() {
		// Deregister Our Events From SmartIAP Listeners
		SmartIAPAgent.OnBillingSupported -= OnBillingSupported;
		SmartIAPAgent.OnSubscriptionSupported -= OnSubscriptionSupported;
		SmartIAPAgent.OnItemDataReady -= OnItemDataReady;
		SmartIAPAgent.OnItemDataFailed -= OnItemDataFailed;
		SmartIAPAgent.OnOwnedItemReported -= OnOwnedItemReported;
		SmartIAPAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
		SmartIAPAgent.OnPurchaseFailed -= OnPurchaseFailed;
		SmartIAPAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
		SmartIAPAgent.OnItemAlreadyOwned -= OnItemAlreadyOwned;
		SmartIAPAgent.OnPurchaseCancelledByStore -= OnPurchaseCancelledByStore;
		SmartIAPAgent.OnReceiptPosted -= OnReceiptPosted;
		SmartIAPAgent.OnFailedToPostReceipt -= OnFailedToPostReceipt;
		SmartIAPAgent.OnStoreDetected -= OnStoreDetected;
		SmartIAPAgent.OnCompletedTransactionsRestored -= OnCompletedTransactionsRestored;
		SmartIAPAgent.OnCompletedTransactionsFailedToRestore -= OnCompletedTransactionsFailedToRestore;
	}

	/// <summary>
	/// Returns 0 for an unknown SKU or for a price that failed to convert.
	/// </summary>
	private double GetPrice(string sku) {
		double price = 0;
		skuToPricesDouble.TryGetValue(sku, out price);
		return price;
	}

	private void OnBillingSupported(bool supported, string response) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnBillingSupported: supported -> " + supported + ", response -> " + response);
	}

	private void OnSubscriptionSupported(bool supported, string response) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnSubscriptionSupported: supported -> " + supported + ", response -> " + response);
	}
	
	private void OnStoreDetected(SmartIAPStoreType store) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnStoreDetected Fired. Detected Store -> " + store);
	}

	/// <summary>
	/// Milliseconds since the Unix epoch, measured from UTC now.
	/// </summary>
	private long UnixTimeInMillisNow {
		get {
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
		}
	}
	
	private void OnItemDataReady() {
		if(Game.DEBUG_BUILD) Debug.Log(GetType().ToString() + " - OnItemDataReady() Fired.");

		// On Android, SKUs go through Ixty, which can swap them for suggested ones. Other
		// platforms price the seeded SKUs directly.
		if (Game.VERSION == VersionType.ANDROID) {
			HandleIxtySkuUpdate();
		} else {
			// Writes go to the other two dictionaries, so enumerating skuToIsPurchased here is not
			// disturbed.
			foreach (var i in skuToIsPurchased) {
				var sku = i.Key;
				var item = SmartIAP.Instance().GetItemInfo(sku);
				// Items the store does not report keep their seeded empty price string and 0.
				if (item == null) { continue; }
				var itemPrice = SmartIAP.Instance().GetItemPrice(sku);

				// If conversion fails, the numeric price keeps its previous value, but the display
				// string below is still written.
				try {
					skuToPricesDouble[sku] = Convert.ToDouble(itemPrice);
				} catch (System.FormatException) {
					Debug.Log(GetType() + " - Unable to convert \"" + itemPrice + "\" to a Double.");
				} catch (System.OverflowException) {
					Debug.Log(GetType() + " - \"" + itemPrice + "\"  is outside the range of a Double.");
				}
				// For example, a price of 2.99 with currency "usd" displays as "2.99 USD".
				skuToPrices[sku] = itemPrice.ToString("f2") + " " + item.currency.ToUpper();
			}

			// Listeners are notified only after every known SKU has been processed, and again on
			// each later item data response.
			if(onStoreReady != null) {
				onStoreReady();
			}
		}
	}

	/// <summary>
	/// Filled before the Ixty request and read by its callback, so it must not change while the
	/// request is pending.
	/// </summary>
	private string[] defaultSKUs;
	private void HandleIxtySkuUpdate() {
		Action<OrderedDictionary> action = (OrderedDictionary skuDictionary) => {
			// Episode two's active SKU becomes the replacement mapped from its original SKU.
			Game.episodes[Episode.EPISODE_TWO].sku = (string) skuDictionary[Game.episodes[Episode.EPISODE_TWO].originalSku];
			foreach (var sku in defaultSKUs) {
				var ixtySku = (string) skuDictionary[sku];
				// Replacement SKUs are added as unpurchased and the originals stay, so later
				// updates also send the replacements as defaults.
				if (!skuToIsPurchased.ContainsKey(ixtySku)) {
					skuToIsPurchased.Add(ixtySku, false);
				}
				var item = SmartIAP.Instance().GetItemInfo(ixtySku);
				if (item == null) {
					continue;
				}
				var itemPrice = SmartIAP.Instance().GetItemPrice(ixtySku);

				try {
					skuToPricesDouble[ixtySku] = Convert.ToDouble(itemPrice);
				} catch (System.FormatException) {
					Debug.Log(GetType() + " - Unable to convert \"" + itemPrice + "\" to a Double.");
				} catch (System.OverflowException) {
					Debug.Log(GetType() + " - \"" + itemPrice + "\"  is outside the range of a Double.");
				}
				skuToPrices[ixtySku] = itemPrice.ToString("f2") + " " + item.currency.ToUpper();
			}

			if(onStoreReady != null) {
				onStoreReady();
			}
		};

		// The keys are copied into an array because the callback adds to skuToIsPurchased, and
		// enumerating it while adding would throw.
		var i = 0;
		defaultSKUs = new string[skuToIsPurchased.Count];
		foreach (var sku in skuToIsPurchased) {
			defaultSKUs[i] = sku.Key;
			i++;
		}

		Ixty.GetSuggestedSKUs (action, defaultSKUs, new string[]{});
	}
	
	private void OnItemDataFailed(string err) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnItemDataFailed Fired. Err -> " + err);
	}
	
	private void OnOwnedItemReported(string sku) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType().ToString() + " - OnOwnedItemReported(" + sku + ") Fired.");
		
		// Any owned SKU unlocks episode two. The indexer also adds SKUs that were not seeded.
		skuToIsPurchased[sku] = true;
		Game.UnlockEpisode(Episode.EPISODE_TWO);
		
		// The purchase state is recorded even when no PurchaseController exists in the current
		// scene.
		if (PurchaseController.Instance() != null) {
			PurchaseController.Instance().OnPurchaseSuccess();
		}
	}
	
	private void OnPurchaseCompleted(SmartIAPReceipt receipt) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnPurchaseCompleted Fired." + 
		                               "\n{" + 
		                               "\n  sku -> " 				+ receipt.sku + 
		                               ", \n"   + 
		                               "  purchaseTime -> " 		+ receipt.purchaseTime + 
		                               ", \n"   + 
		                               "  orderId -> " 			+ receipt.orderId + 
		                               ", \n"   + 
		                               "  purchaseToken -> " 		+ receipt.purchaseToken + 
		                               ", \n"   + 
		                               "  purchaseState -> "		+ receipt.purchaseState + 
		                               ", \n"   + 
		                               "  packageName -> " 		+ receipt.packageName + 
		                               ", \n"   + 
		                               "  originalJson -> " 		+ receipt.originalJson + 
		                               ", \n"   + 
		                               "  developerPayload -> "	+ receipt.developerPayload + 
		                               ", \n"   + 
		                               "  data -> " 				+ receipt.data + 
		                               "\n"   + 
		                               "}" + 
		                               "\n");

		if (Game.VERSION == VersionType.ANDROID) {
			// Android purchases are also reported to Ixty with the current time in milliseconds.
			Ixty.LogPurchase (receipt.sku, receipt.orderId, UnixTimeInMillisNow);
		}
		
		// Marked purchased only after the Ixty log, using the receipt's SKU, which may be a
		// replacement.
		skuToIsPurchased[receipt.sku] = true;
		Game.UnlockEpisode(Episode.EPISODE_TWO);
		
		if(PurchaseController.Instance() != null) {
			PurchaseController.Instance().OnPurchaseSuccess();
		}
	}
	
	private void OnPurchaseFailed(string sku, string err) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnPurchaseFailed Fired. sku -> " + sku + ", err -> " + err);
		
		if(PurchaseController.Instance() != null) {
			PurchaseController.Instance().OnPurchaseFailed();
		}
	}
	
	private void OnPurchaseCancelled(string sku) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnPurchaseCancelled Fired. sku -> " + sku);
		
		if(PurchaseController.Instance() != null) {
			PurchaseController.Instance().OnPurchaseCancelled();
		}
	}
	
	/// <summary>
	/// An already-owned item is treated as a successful purchase, so trying to buy it again
	/// restores access.
	/// </summary>
	private void OnItemAlreadyOwned(string sku) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnItemAlreadyOwned(" + sku + ") Fired.");
		
		skuToIsPurchased[sku] = true;
		Game.UnlockEpisode(Episode.EPISODE_TWO);
		
		if(PurchaseController.Instance() != null) {
			PurchaseController.Instance().OnPurchaseSuccess();
		}
	}
	
	/// <summary>
	/// A store-side cancellation is handled the same way as a user cancellation.
	/// </summary>
	private void OnPurchaseCancelledByStore(string sku) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnPurchaseCancelledByStore: sku -> " + sku);
		
		if(PurchaseController.Instance() != null) {
			PurchaseController.Instance().OnPurchaseCancelled();
		}
	}
	
	private void OnReceiptPosted(string response) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnReceiptPosted Fired. Server Response: " + response);
	}
	
	private void OnFailedToPostReceipt(string err) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnFailedToPostReceipt Fired. Err: " + err);
	}
	
	private void OnCompletedTransactionsRestored() {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnCompletedTransactionsRestored() Fired.");
	}
	
	private void OnCompletedTransactionsFailedToRestore(string err) {
		if(Game.DEBUG_BUILD) Debug.Log(GetType() + " - OnCompletedTransactionsFailedToRestore Fired. err -> " + err);
	}
}
