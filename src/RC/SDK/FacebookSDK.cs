using Facebook.Unity;

namespace RC.SDK
{
    // Static entry point for Facebook app events; the SDK is initialised on first use.
    public static class FacebookSDK
    {
        public static void SendPurchaseEvent(float price, string currencyCode)
        {
            if (FB.IsInitialized)
                FB.LogPurchase(price, currencyCode);
            else
                FB.Init(() => FB.LogPurchase(price, currencyCode));
        }
    }
}
