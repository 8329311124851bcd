// Stand-in for the OUYA ODK Unity plugin (OuyaSDK, OuyaGameObject): the OUYA store, unpaid. Its
// IAP is ready, a product query succeeds and lists no products, a purchase fails as not paid; the
// answers reach the registered listeners on the next frame. Only a test may set PaidForTests.
using System.Collections.Generic;
using UnityEngine;

public static class OuyaSDK
{
	public interface IGetProductsListener
	{
		void OuyaGetProductsOnSuccess(List<Product> products);
		void OuyaGetProductsOnFailure(int errorCode, string errorMessage);
		void OuyaGetProductsOnCancel();
	}

	public interface IPurchaseListener
	{
		void OuyaPurchaseOnSuccess(Product product);
		void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
		void OuyaPurchaseOnCancel();
	}

	public class Purchasable
	{
		public string productId;

		public Purchasable(string productId)
		{
			this.productId = productId;
		}
	}

	public class Product
	{
		public string identifier, name;
		public int priceInCents;

		public int getPriceInCents()
		{
			return priceInCents;
		}
	}

	public class Receipt
	{
	}

	// Set by tests only: purchases then succeed.
	public static bool PaidForTests;
	static List<IGetProductsListener> productListeners = new List<IGetProductsListener>();
	static List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();

	static OuyaSDK()
	{
		Engine.ResetHooks += () =>
		{
			PaidForTests = false;
			productListeners.Clear();
			purchaseListeners.Clear();
		};
	}

	public static bool isIAPInitComplete()
	{
		return true;
	}

	public static void registerGetProductsListener(IGetProductsListener listener)
	{
		productListeners.Add(listener);
	}

	public static void unregisterGetProductsListener(IGetProductsListener listener)
	{
		productListeners.Remove(listener);
	}

	public static void registerPurchaseListener(IPurchaseListener listener)
	{
		purchaseListeners.Add(listener);
	}

	public static void unregisterPurchaseListener(IPurchaseListener listener)
	{
		purchaseListeners.Remove(listener);
	}

	public static void requestProductList(List<Purchasable> purchasables)
	{
		Debug.Log("OUYA: product list asked for " + purchasables.Count + " products");
		Later.Do(() =>
		{
			foreach (IGetProductsListener listener in productListeners.ToArray())
				listener.OuyaGetProductsOnSuccess(new List<Product>());
		});
	}

	public static void requestPurchase(Purchasable purchasable)
	{
		requestPurchase(purchasable.productId);
	}

	public static void requestPurchase(string productId)
	{
		Debug.Log("OUYA: purchase of " + productId);
		bool paid = PaidForTests;
		Later.Do(() =>
		{
			foreach (IPurchaseListener listener in purchaseListeners.ToArray())
				if (paid)
					listener.OuyaPurchaseOnSuccess(new Product { identifier = productId });
				else
					listener.OuyaPurchaseOnFailure(-1, "not paid");
		});
	}
}

// The plugin's scene object: the product ids that the game offers (a scene setting).
public class OuyaGameObject : MonoBehaviour
{
	public static OuyaGameObject Singleton;
	public List<string> Purchasables = new List<string>();

	static OuyaGameObject()
	{
		Engine.ResetHooks += () => Singleton = null;
	}

	void Awake()
	{
		Singleton = this;
	}
}
