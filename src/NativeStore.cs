/*
 * Forwards store operations through a single shared instance to NativeStoreAndroidGPlay. InitStore
 * creates that instance from a prefab on the first call only and then loads store content through
 * it. Loading also keeps the object alive across scene loads and sets InitWasSuccess, which
 * WasInit reads. Purchases, content delivery and price lookups pass straight through without extra
 * checks.
 */
using System;
using static RC.CoreDataShop;
using UnityEngine;

public class NativeStore : BaseSDKManager {

   
    public Action<PurchaseType> ContentWasProvided = delegate(PurchaseType purchaseType) {};// This event will be thrown when provide content to the user. For instance, user just bought coins package.
    [NonSerialized] public static bool RestoreContentAvalible;
	[NonSerialized] public static bool ShopPriceIsLoaded = false;

    private NativeStore() { }

    public enum RCTransactionState
    {
        Purchased,
        Restored
    }
    
    /// <summary>
    /// Set only by InitStore, so Instance stays null and WasInit stays false until InitStore has
    /// run.
    /// </summary>
    private static NativeStore instanceCache;
    private static Action<PurchaseType> aff;





    public static NativeStore Instance
    {
        get { return instanceCache; }
    }

    public static bool WasInit
    {
        get
        {
            if (Instance != null && Instance.InitWasSuccess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Later calls are ignored, even with a different prefab.
    /// </summary>
    public static void InitStore(NativeStore instancePref)
    {
        if (null == instanceCache)
        {
            var instanceNew = Instantiate(instancePref);
            instanceCache = instanceNew;
			// Cleared here so that the LoadStoreContent call below cannot return early on first
			// setup.
			ShopPriceIsLoaded = false;
            Instance.LoadStoreContent();
        }
    }

    public void LoadStoreContent()
    {
		// When prices are already loaded, this return also skips DontDestroyOnLoad and setting
		// InitWasSuccess.
		if (ShopPriceIsLoaded) return;
		
		NativeStoreAndroidGPlay.Instance.LoadStoreContent();	

        DontDestroyOnLoad(gameObject);

        InitWasSuccess = true;
    }

    public void ResoreContent()
    {
        if (RestoreContentAvalible)
        {}
    }

    public void MakeTransaction(string productID)
    {
        NativeStoreAndroidGPlay.Instance.MakeTransaction(productID);
    }

    public void ProvideContent(string productIdentifier, string transactionId, RCTransactionState rcTransactionState)
    {
        NativeStoreAndroidGPlay.Instance.ProvideContent(productIdentifier, transactionId, rcTransactionState);
    }

    public string GetFormattedPriceByProductID(string productID)
    {
        return NativeStoreAndroidGPlay.Instance.GetFormattedPriceByProductID(productID);
    }
}
