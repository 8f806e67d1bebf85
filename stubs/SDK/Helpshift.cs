// Stand-in for the Helpshift support SDK (Helpshift.HelpshiftSdk): FAQ and conversation screens are logged.
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static readonly HelpshiftSdk instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance()
        {
            return instance;
        }

        public void install(string apiKey, string domainName, string appId)
        {
            Debug.Log("Helpshift.install");
        }

        public void showFAQs()
        {
            Debug.Log("Helpshift.showFAQs");
        }

        public void showConversation()
        {
            Debug.Log("Helpshift.showConversation");
        }
    }
}
