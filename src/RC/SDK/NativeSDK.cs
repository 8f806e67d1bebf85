/*
 * Initializes the native store once and offers static wrappers over NativeStore that do nothing
 * until that store reports it is initialized. Init starts the Google Play store component first
 * when it is assigned and has no instance, then starts the general NativeStore.
 * GetFormattedPriceByProductID returns the BUY text when the store is not initialized.
 */
using System;
using RC.Currency;
using UnityEngine;

namespace RC.SDK
{
    public class NativeSDK : BaseSDK
    {
        [SerializeField]
        private NativeStore nativeStore;

        [SerializeField]
        private NativeStoreIOS nativeStoreIOS;

        [SerializeField]
        private NativeStoreAndroidGPlay nativeStoreAndroidGPlay;

		public override void Init()
		{
			if (!WasInit)
			{
				// If nativeStore is unassigned or an instance already exists, WasInit stays false
				// and a later Init call tries again.
				if (nativeStore != null && NativeStore.Instance == null)
				{
		            if (nativeStoreAndroidGPlay != null && NativeStoreAndroidGPlay.Instance == null)
		            {
		                NativeStoreAndroidGPlay.InitStore(nativeStoreAndroidGPlay);
		            }

                    Debug.Log("NativeSDK: initStore init complete. start");
                    NativeStore.InitStore(nativeStore);
                    Debug.Log("NativeSDK: initStore init complete. end");
		            WasInit = true;
				}
			}
		}

		/// <summary>
		/// Both start as empty delegates so they can be invoked without subscribers.
		/// </summary>
		public static Action ShopPriceWasLoaded = delegate { };
		public static Action StoreSendCallbackEvent = delegate { };

        public static void LoadStoreContent()
	    {
	        if (NativeStore.WasInit)
	            NativeStore.Instance.LoadStoreContent();
        }

		public static void ResoreContent()
		{
			if (NativeStore.WasInit)
				NativeStore.Instance.ResoreContent();
		}

		public static void MakeTransaction(string productID)
        {
            if (NativeStore.WasInit)
                NativeStore.Instance.MakeTransaction(productID);
        }

	    /// <summary>
	    /// Unlike PackPurchaseInfo.GetPrice, this passes through whatever the store returns,
	    /// including null, once the store is initialized.
	    /// </summary>
	    public static string GetFormattedPriceByProductID(string productID)
	    {
            if (NativeStore.WasInit)
                return NativeStore.Instance.GetFormattedPriceByProductID(productID);
            else
                return TextPresets.Get(TextPresets.BUY);
        }

	}
}
