/*
 * Wraps UnityADSManager as an SDK component whose Init creates the manager from the serialized
 * prefab once.
 */
using UnityEngine;

namespace RC.SDK
{
    public class UnityADSSDK : BaseSDK
    {
        [SerializeField]
        UnityADSManager unityADSManager;

        public UnityADSSDK()
        {

        }

        public override void Init()
        {
            // Skipped when already initialised, when no prefab is assigned, or when the manager
            // has already been initialised.
            if (!WasInit && unityADSManager != null && !UnityADSManager.WasInit)
            {
                UnityADSManager.Init(unityADSManager);
                WasInit = true;
            }
        }
        

        public static void HasPreloadedInterstitial()
        {
            if(AppLovinManager.WasInit)
            {
            }
        }
    }
}
