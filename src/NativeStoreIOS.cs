/*
 * Holds one persistent iOS store object. InitStore clones a prefab once, keeps the clone in a
 * static field and initialises it. After that, WasInit reports true and NativeStore is told that
 * restore is available. The price getters never look at product data: they return the localized
 * buy label, or zero for the float price.
 */
using UnityEngine;

public class NativeStoreIOS : BaseSDKManager
{
    static NativeStoreIOS instanceCache;

	private NativeStoreIOS()
	{
    }

    public static NativeStoreIOS Instance
    {
        get { return instanceCache; }
    }

    /// <summary>
    /// True only after InitStore has run and Init has set InitWasSuccess; false while Instance is
    /// still null.
    /// </summary>
    public static bool WasInit
    {
        get
        {
            if (Instance != null && Instance.InitWasSuccess)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Only the first call clones the prefab; later calls, even with another prefab, leave the
    /// existing instance untouched.
    /// </summary>
    public static void InitStore(NativeStoreIOS instancePref)
    {
        if (instanceCache == null)
        {
           NativeStoreIOS instance = Instantiate(instancePref);
            instanceCache = instance;
            Instance.Init();
        }

    }

    void onApplicationActive(int activeState)
    {
        Debug.Log("NativeStore onApplicationActive: " + activeState);
    }

    public void Init()
    {
        // Keeps the store object alive across scene loads, so the static reference does not end up
        // pointing at a destroyed object.
        DontDestroyOnLoad(this.gameObject);
        InitWasSuccess = true;

        NativeStore.RestoreContentAvalible = true;
    }

    public void LoadStoreContent()
    {
        if (NativeStore.ShopPriceIsLoaded)
        {
            return;
        }
    }
    
    public void ResoreContent()
    {
    }
    
    public void MakeTransaction(string productID)
    {
    }
    
    public void ProvideContent(string productIdentifier, string transactionId, NativeStore.RCTransactionState rcTransactionState)
    {
    }

    public string GetFormattedPriceByProductID(string productID)
    {
        return TextPresets.Get(TextPresets.BUY);
    }

    public float GetFloatPriceByProductID(string productID)
    {
        return 0f;
    }

    public string GetPriceByProductID(string productID)
    {
        return TextPresets.Get(TextPresets.BUY);
    }

    public string GetCurrencyCodeByProductID(string productID)
    {
        return TextPresets.Get(TextPresets.BUY);

    }
}
