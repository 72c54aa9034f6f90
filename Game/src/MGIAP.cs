/*
 * Wraps in-app purchases behind static calls: the public members route to the Android billing
 * manager, while separate iOS StoreKit helpers map their results onto the same generic states and
 * events. Initialize registers the two product ids, hooks the purchase and setup callbacks, and
 * loads the store. A successful setup fetches product details, and that fetch's success sets
 * isStoreReadyAndroid and reports each purchase in the Purchased state through PurchasesRestored.
 * A purchase request returns at once, and its outcome arrives later through TransactionComplete
 * with the product's SKU.
 */
using UnityEngine;
using System;
using SA.Common.Models;
using SA.IOSNative.StoreKit;

public class MGIAP
{
    /// <summary>
    /// Lowercase product ids registered at initialization; purchaseItem lowercases its argument, so
    /// "GoPremium" still resolves to GO_PREMIUM.
    /// </summary>
    public const string GO_PREMIUM = "gopremium";
    public const string PIGGY_BANK = "piggybank";

    // ANDROID LICENCE KEY
    // IMPORTANT: It is recommended not to compile or store key inside the game code, but rather retrieve it from your server via API.
    static string base64EncodedPublicKeyAndroid = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

    /// <summary>
    /// Set true only after product details load successfully in OnRetriveProductsFinised, and back
    /// to false if that retrieval fails; billing setup alone leaves it unchanged.
    /// </summary>
    public static bool isStoreReadyAndroid = false;
    static bool isStoreLoadingAndroid = false;

    /// <summary>
    /// Both events start with an empty delegate so they can be invoked without a null check when
    /// nobody has subscribed. TransactionComplete reports a purchase outcome with its SKU;
    /// PurchasesRestored reports owned items found at load, or a restore result.
    /// </summary>
    public static event Action<IAP_GENERIC_STATE, string> TransactionComplete = delegate { };
    public static event Action<IAP_GENERIC_STATE, string> PurchasesRestored = delegate { };


    /// <summary>
    /// Must run before the other calls, because they rely on the store it loads and the callbacks
    /// it registers.
    /// </summary>
    public static void Initialize()
    {
        InitializeAndroid();
    }

    /// <summary>
    /// Reflects only the Android flag, so it stays false until product retrieval has succeeded.
    /// </summary>
    public static bool isStoreReady
    {
        get
        {
            return isStoreReadyAndroid;
        }
    }

    public static bool isIAPLoading
    {
       
            get
            {
                return MGIAP.isStoreLoadingAndroid;
            }
      
    }


    public static string getLocalPrice(string id)
    {
        return MGIAP.getLocalPriceAndroid(id);

    }

    public static string getDisplayName(string id)
    {
        return MGIAP.getDisplayNameAndroid(id);

    }

    public static float getUnformattedPrice(string id)
    {
        return MGIAP.getUnformattedPriceAndroid(id);
    }

    /// <summary>
    /// The result is not returned here; it arrives later through OnProductPurchased and
    /// TransactionComplete.
    /// </summary>
    public static void purchaseItem(string id)
    {
        MGIAP.purchaseItemAndroid(id.ToLower());

    }

    public static void RestorePurchases()
    {

        RestorePurchasesAndroid();
    }

    //--------------------------------------
    // iOS
    //--------------------------------------

    static void InitializeIOS()
    {
        PaymentManager.Instance.AddProductId(GO_PREMIUM);
        PaymentManager.Instance.AddProductId(PIGGY_BANK);

        PaymentManager.OnStoreKitInitComplete += OnStoreKitInitCompleteIOS;
        PaymentManager.OnTransactionComplete += OnTransactionCompleteIOS;

        PaymentManager.Instance.LoadStore();
    }


    //--------------------------------------
    // Android
    //--------------------------------------
    static void InitializeAndroid()
    {
        AndroidInAppPurchaseManager.Instance.AddProduct(GO_PREMIUM);
        AndroidInAppPurchaseManager.Instance.AddProduct(PIGGY_BANK);

        // Handlers are attached before LoadStore is called, so the setup callback is already in
        // place when loading finishes.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;


        AndroidInAppPurchaseManager.Instance.LoadStore(base64EncodedPublicKeyAndroid);



    }

   

    static void OnBillingConnected(BillingResult result )
    {
        // Unsubscribes first so this handler runs once per subscription; calling Initialize again
        // would subscribe it again.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        // On success it asks for product details and hooks OnRetriveProductsFinised; on failure
        // only the log runs, so the store stays not ready.
        if (result.isSuccess)
        {

            //Store connection is Successful. Next we loading product and customer purchasing details
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
          

        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnRetriveProductsFinised(BillingResult result) {

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;

        

        if (result.isSuccess)
        {
            //we can check if user own the product


            isStoreReadyAndroid = true;

            Debug.Log("SuccessBilling init complete inventory contains: "+ AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count + " products");

            // Each inventory purchase in the Purchased state raises PurchasesRestored with
            // succeeded and its SKU, so owned items are reported again on every successful load;
            // purchases in other states are only logged.
            foreach (GooglePurchaseTemplate prod in AndroidInAppPurchaseManager.Instance.Inventory.Purchases){

                Debug.Log("PURCHASE ITEM: " + prod.SKU + " : " + prod.PackageName);
                if(prod.State ==GooglePurchaseState.Purchased){
                    PurchasesRestored(IAP_GENERIC_STATE.succeeded, (prod.SKU));
                }

            }
        }
        else
        {
            Debug.Log("Failure OnRetriveProductsFinised");
            isStoreReadyAndroid = false;
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    static void OnProductPurchased(BillingResult result)
    {

        // Both branches take the SKU from result.purchase, so a failed purchase still reports
        // which product it concerned.
        if (result.isSuccess)
        {

            TransactionComplete(IAP_GENERIC_STATE.succeeded, result.purchase.SKU);
        }
        else
        {
            TransactionComplete(IAP_GENERIC_STATE.failed, result.purchase.SKU);
        }

        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }


    //--------------------------------------
    // IOS Listeners
    //--------------------------------------

    static void OnStoreKitInitCompleteIOS(SA.Common.Models.Result result) {
        PaymentManager.OnStoreKitInitComplete -= OnStoreKitInitCompleteIOS;

        if (result.IsSucceeded)
        {
            Debug.Log("Inited successfully, Available products count: " + PaymentManager.Instance.Products.Count);
        }
        else
        {
            Debug.Log("StoreKit Init Failed.  Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Message);
        }
    }




    //--------------------------------------
    //  Actions
    //--------------------------------------

	static void purchaseItemIOS(string productID)
	{
        PaymentManager.Instance.BuyProduct(productID);
	}


    private static void purchaseItemAndroid(string id)
    {
        Debug.Log("Try purchase " + id);
        AndroidInAppPurchaseManager.Instance.Purchase(id);
    }

    private static void RestorePurchasesIOS()
    {
        PaymentManager.Instance.RestorePurchases();
		PaymentManager.OnRestoreComplete += OnPurchasesRestoredIOS;	
    }

    private static void RestorePurchasesAndroid()
    {

    }

    private static void OnPurchasesRestoredIOS(RestoreResult response)
    {
        // Failure and success are checked separately; a failure passes "code: message" as the
        // string, while a success passes response.ToString() rather than a SKU.
        if(response.IsFailed)
        {
            Debug.Log("Restore failed with error, code: " + response.Error.Code);
            Debug.Log("Restore failed with error, description: " + response.Error.Message);
            PurchasesRestored(IAP_GENERIC_STATE.failed, response.Error.Code.ToString() + ": " + response.Error.Message.ToString());
        }
        if(response.IsSucceeded)
        {
            //show ui or do whatever you need since user paid for the feature
            PurchasesRestored(IAP_GENERIC_STATE.restored, response.ToString());
        }	

		// Detaches after handling so the handler runs once per restore request.
		PaymentManager.OnRestoreComplete -= OnPurchasesRestoredIOS;	
    }



    private static void OnTransactionCompleteIOS(PurchaseResult response)
    {
        Debug.Log("OnTransactionComplete: " + response.ProductIdentifier);

        Debug.Log("OnTransactionComplete: state: " + response.State);

        // Maps each StoreKit state onto the generic state of the same meaning and passes the
        // product id; a state outside these four raises no event.
        switch (response.State)
        {
            case PurchaseState.Purchased:
                TransactionComplete(IAP_GENERIC_STATE.succeeded, response.ProductIdentifier.ToString());
                break;
            case PurchaseState.Restored:
                TransactionComplete(IAP_GENERIC_STATE.restored, response.ProductIdentifier.ToString());
                break;
            case PurchaseState.Deferred:
                TransactionComplete(IAP_GENERIC_STATE.deferred, response.ProductIdentifier.ToString());
                break;
            case PurchaseState.Failed:
                Debug.Log("Transaction failed with error, code: " + response.Error.Code);
                Debug.Log("Transaction failed with error, description: " + response.Error.Message);
                TransactionComplete(IAP_GENERIC_STATE.failed, response.ProductIdentifier.ToString());
                break;
        }

    }

    //--------------------------------------
    // IOS Get / Set
    //--------------------------------------

    static bool isStoreReadyIOS
    {
        get
        {
            return PaymentManager.Instance.IsStoreLoaded;
        }
    }

    static bool isStoreLoadingIOS
    {
        get
        {
            return PaymentManager.Instance.IsWaitingLoadResult;
        }
    }


    static float getUnformattedPriceIOS(string id)
    {
        return PaymentManager.Instance.GetProductById(id).Price;


    }

    static float getUnformattedPriceAndroid(string id)
    {
        // Looks the id up in the inventory's product details; Price is the numeric value, unlike
        // LocalizedPrice below.
        GoogleProductTemplate product = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(id);
        return product.Price;

    }


    static string getLocalPriceIOS(string id)
    {
        return PaymentManager.Instance.GetProductById(id).LocalizedPrice;

    }


    static string getLocalPriceAndroid(string id)
    {
        GoogleProductTemplate product = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(id);
        return product.LocalizedPrice;

    }



    static string getDisplayNameIOS(string id)
    {

        return PaymentManager.Instance.GetProductById(id).DisplayName;

    }


    static string getDisplayNameAndroid(string id) {

        GoogleProductTemplate product = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(id);
        return product.Title;

    }
}
