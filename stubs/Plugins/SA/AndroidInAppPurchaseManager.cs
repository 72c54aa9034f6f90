// Stand-in for the SA Android billing SDK (Google Play billing): the store connects and lists the products, every purchase answers unpaid.
using System;
using UnityEngine;

public class AndroidInAppPurchaseManager
{
	const string PackageName = "com.example.game";
	const int BILLING_UNAVAILABLE = 3;

	static AndroidInAppPurchaseManager _instance;
	public readonly AndroidInventory Inventory = new AndroidInventory();

	public static event Action<BillingResult> ActionProductPurchased = delegate { };
	public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };

	public static AndroidInAppPurchaseManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AndroidInAppPurchaseManager();
			}
			return _instance;
		}
	}

	public void AddProduct(string SKU)
	{
		if (Inventory.GetProductDetails(SKU) == null)
		{
			Inventory.Products.Add(new GoogleProductTemplate { SKU = SKU, Title = SKU, LocalizedPrice = "$1.99", Price = 1.99f });
		}
	}

	public void LoadStore(string base64EncodedPublicKey)
	{
		Debug.Log("Billing: connecting to the store");
		PluginRunner.Later(1, () => ActionBillingSetupFinished(new BillingResult(0, "Setup successful.")));
	}

	public void RetrieveProducDetails()
	{
		PluginRunner.Later(1, () => ActionRetrieveProducsFinished(new BillingResult(0, "Inventory refresh done.")));
	}

	public void Purchase(string SKU)
	{
		Debug.Log("Billing: purchase of " + SKU + " asked; billing is not available here");
		GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = SKU, PackageName = PackageName, State = GooglePurchaseState.Canceled };
		PluginRunner.Later(1, () => ActionProductPurchased(new BillingResult(BILLING_UNAVAILABLE, "Billing is not available here", purchase)));
	}

	// For tests only (nothing in the game or the player calls it): the inventory reports this product as purchased.
	public void testMarkPurchased(string SKU)
	{
		Inventory.Purchases.Add(new GooglePurchaseTemplate { SKU = SKU, PackageName = PackageName, State = GooglePurchaseState.Purchased });
	}
}
