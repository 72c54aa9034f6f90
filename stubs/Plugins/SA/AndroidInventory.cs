// Stand-in for the SA Android billing SDK: the store inventory (product details and the player's purchases).
using System.Collections.Generic;

public class AndroidInventory
{
	public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();

	public GoogleProductTemplate GetProductDetails(string SKU)
	{
		return Products.Find(p => p.SKU == SKU);
	}
}

public class GoogleProductTemplate
{
	public string SKU;
	public string Title;
	public string LocalizedPrice;
	public float Price;
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string PackageName;
	public GooglePurchaseState State;
}

public enum GooglePurchaseState
{
	Purchased,
	Canceled
}
