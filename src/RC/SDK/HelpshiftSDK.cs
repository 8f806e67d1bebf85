using Helpshift;

namespace RC.SDK
{
    // Static entry point for the Helpshift support screens. Calls made before Init do nothing.
    public class HelpshiftSDK : BaseSDK
    {
        private const string ApiKey = "YOUR_HELPSHIFT_API_KEY";
        private const string DomainName = "YOUR_HELPSHIFT_DOMAIN";
        private const string AppID = "YOUR_HELPSHIFT_APP_ID";

        private static bool installed;

        public override void Init()
        {
            if (!WasInit && !installed)
            {
                HelpshiftSdk.getInstance().install(ApiKey, DomainName, AppID);
                installed = true;
                WasInit = true;
            }
        }

        public static void ShowFAQ()
        {
            if (installed)
                HelpshiftSdk.getInstance().showFAQs();
        }

        public static void ShowConversation()
        {
            if (installed)
                HelpshiftSdk.getInstance().showConversation();
        }

        // The push-notification token sent with the sync data; no push service runs here, so it is empty.
        public static string GetDeviceToken()
        {
            return string.Empty;
        }
    }
}
