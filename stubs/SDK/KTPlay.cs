// Stand-in for the KTPlay community SDK (namespace KT.Unity): available, and each call is logged.
using UnityEngine;

namespace KT.Unity
{
    public static class KTPlay
    {
        public static void StartWithAppKey(string appKey, string appSecret)
        {
            Debug.Log("KTPlay.StartWithAppKey");
        }

        public static bool IsEnabled()
        {
            return true;
        }

        public static void Show()
        {
            Debug.Log("KTPlay.Show");
        }
    }
}
