// Stand-in for Prime31's plugins as the game uses them (global namespace): Google Play billing
// (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo), Amazon in-app purchasing
// (AmazonIAP, AmazonIAPManager, AmazonReceipt), StoreKit's product, Game Center's score, and iCade
// (no iCade attached). The stores are unpaid: billing is supported, an inventory holds nothing that
// wasn't bought, a purchase fails as not paid; answers come as the plugins' events on the next
// frame. Only a test may set PaidForTests, which makes purchases succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;

	public GooglePurchase(Dictionary<string, object> dict)
	{
		object id;
		if (dict.TryGetValue("productId", out id))
			productId = id as string;
	}

	internal static GooglePurchase Of(string sku)
	{
		return new GooglePurchase(new Dictionary<string, object> { { "productId", sku } });
	}
}

public class GoogleSkuInfo
{
}

public static class GoogleIAB
{
	// Set by tests only: purchases then succeed.
	public static bool PaidForTests;
	// What this device has bought and not consumed.
	static readonly List<string> owned = new List<string>();

	static GoogleIAB()
	{
		Engine.ResetHooks += () =>
		{
			PaidForTests = false;
			owned.Clear();
		};
	}

	public static void init(string publicKey)
	{
		Debug.Log("Google IAB: init");
		Later.Do(GoogleIABManager.BillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("Google IAB: inventory of " + string.Join(", ", skus));
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in owned)
			if (Array.IndexOf(skus, sku) >= 0)
				purchases.Add(GooglePurchase.Of(sku));
		Later.Do(() => GoogleIABManager.InventoryQueried(purchases));
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("Google IAB: purchase of " + sku);
		if (!PaidForTests)
		{
			Later.Do(() => GoogleIABManager.PurchaseFailed("purchase of " + sku + " not paid"));
			return;
		}
		owned.Add(sku);
		Later.Do(() => GoogleIABManager.PurchaseSucceeded(GooglePurchase.Of(sku)));
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("Google IAB: consume " + sku);
		if (owned.Remove(sku))
			Later.Do(() => GoogleIABManager.Consumed(GooglePurchase.Of(sku)));
	}
}

public class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

	static GoogleIABManager()
	{
		Engine.ResetHooks += () =>
		{
			billingSupportedEvent = null;
			queryInventorySucceededEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null;
		};
	}

	internal static void BillingSupported()
	{
		billingSupportedEvent?.Invoke();
	}

	internal static void InventoryQueried(List<GooglePurchase> purchases)
	{
		queryInventorySucceededEvent?.Invoke(purchases, new List<GoogleSkuInfo>());
	}

	internal static void PurchaseSucceeded(GooglePurchase purchase)
	{
		purchaseSucceededEvent?.Invoke(purchase);
	}

	internal static void PurchaseFailed(string error)
	{
		purchaseFailedEvent?.Invoke(error);
	}

	internal static void Consumed(GooglePurchase purchase)
	{
		consumePurchaseSucceededEvent?.Invoke(purchase);
	}
}

public class AmazonReceipt
{
	public string sku;
}

public static class AmazonIAP
{
	// Set by tests only: purchases then succeed.
	public static bool PaidForTests;

	static AmazonIAP()
	{
		Engine.ResetHooks += () => PaidForTests = false;
	}

	// The store answers that it is there: purchases may be asked for.
	public static void initiateItemDataRequest(string[] items)
	{
		Debug.Log("Amazon IAP: item data of " + string.Join(", ", items));
		Later.Do(() => AmazonIAPManager.IAPAvailable = true);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		Debug.Log("Amazon IAP: purchase of " + sku);
		bool paid = PaidForTests;
		Later.Do(() => AmazonIAPManager.Purchased(sku, paid));
	}
}

public class AmazonIAPManager
{
	public static bool IAPAvailable;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	static AmazonIAPManager()
	{
		Engine.ResetHooks += () =>
		{
			IAPAvailable = false;
			purchaseSuccessfulEvent = null;
			purchaseFailedEvent = null;
			purchaseUpdatesRequestFailedEvent = null;
			purchaseUpdatesRequestSuccessfulEvent = null;
		};
	}

	internal static void Purchased(string sku, bool paid)
	{
		if (paid)
			purchaseSuccessfulEvent?.Invoke(new AmazonReceipt { sku = sku });
		else
			purchaseFailedEvent?.Invoke("purchase of " + sku + " not paid");
	}
}

public class StoreKitProduct
{
	public string productIdentifier, title, price, currencyCode;
}

public class GameCenterScore
{
	public string category, alias;
	public long value;
}

public struct iCadeState
{
	public bool JoystickUp, JoystickLeft, JoystickRight, ButtonA, ButtonB, ButtonD, ButtonF, ButtonG, ButtonH;
}

public class iCadeBinding
{
	// No iCade is attached: every button stays up.
	public static iCadeState state;
}
