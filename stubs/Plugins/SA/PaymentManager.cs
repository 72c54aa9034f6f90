// Stand-in for the SA iOS StoreKit SDK: names only (the game's iOS store path is never called); the store never loads and nothing is sold.
using System;
using System.Collections.Generic;
using SA.Common.Models;

namespace SA.IOSNative.StoreKit
{
	public class PaymentManager
	{
		public static readonly PaymentManager Instance = new PaymentManager();
		public readonly List<Product> Products = new List<Product>();

		public static event Action<Result> OnStoreKitInitComplete = delegate { };
		public static event Action<PurchaseResult> OnTransactionComplete = delegate { };
		public static event Action<RestoreResult> OnRestoreComplete = delegate { };

		public bool IsStoreLoaded
		{
			get { return false; }
		}

		public bool IsWaitingLoadResult
		{
			get { return false; }
		}

		public void AddProductId(string productId)
		{
			// Fixed 1.99 price at once; the plugin gets title and price from the App Store.
			Products.Add(new Product { Id = productId, DisplayName = productId, LocalizedPrice = "$1.99", Price = 1.99f });
		}

		public Product GetProductById(string productId)
		{
			return Products.Find(p => p.Id == productId);
		}

		public void LoadStore()
		{
			// Raises the failed result inside the call; the plugin raises it later, once the App
			// Store answers.
			OnStoreKitInitComplete(new Result(Unavailable()));
		}

		public void BuyProduct(string productId)
		{
			OnTransactionComplete(new PurchaseResult(productId, PurchaseState.Failed, Unavailable()));
		}

		public void RestorePurchases()
		{
			OnRestoreComplete(new RestoreResult(Unavailable()));
		}

		static Error Unavailable()
		{
			return new Error(0, "The App Store is not available here");
		}
	}

	public class Product
	{
		public string Id;
		public string DisplayName;
		public string LocalizedPrice;
		public float Price;
	}

	public class PurchaseResult : Result
	{
		public readonly string ProductIdentifier;
		public readonly PurchaseState State;

		public PurchaseResult(string productIdentifier, PurchaseState state, Error error) : base(error)
		{
			ProductIdentifier = productIdentifier;
			State = state;
		}
	}

	public class RestoreResult : Result
	{
		public RestoreResult(Error error) : base(error)
		{
		}
	}

	public enum PurchaseState
	{
		Purchased,
		Restored,
		Deferred,
		Failed
	}
}
