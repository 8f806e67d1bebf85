using RC.SDK;
using UnityEngine;

namespace RC
{
    // Loader scene object that starts inactive; GameLoaderController activates it one frame
    // after start, when the services and the saved data are ready. On enable it starts each SDK
    // wrapper (each Init creates its manager once): the store first, then Game Center (sign-in
    // lets SyncManager check the profile), the ad networks before the mediation over them,
    // marketing and the rest.
    public class ExtentionsInitializer : MonoBehaviour
    {
        [SerializeField]
        private NativeSDK nativeSDK;
        [SerializeField]
        private GameCenterSDK gameCenterSDK;
        [SerializeField]
        private AppLovinSDK appLovinSDK;
        [SerializeField]
        private UnityADSSDK unityADSSDK;
        [SerializeField]
        private MobMediationSDK mobMediationSDK;
        [SerializeField]
        private KiipSDK kiipSDK;
        [SerializeField]
        private AppsFlyerSDK appsFlyerSDK;
        [SerializeField]
        private EveryplaySDK everyplaySDK;
        [SerializeField]
        private HelpshiftSDK helpshiftSDK;
        [SerializeField]
        private GumblerSDK gumblerSDK;
        [SerializeField]
        private KTPlaySDK ktPlaySDK;

        private void OnEnable()
        {
            BaseSDK[] sdks = { nativeSDK, gameCenterSDK, appLovinSDK, unityADSSDK, mobMediationSDK, kiipSDK,
                appsFlyerSDK, everyplaySDK, helpshiftSDK, gumblerSDK, ktPlaySDK };
            foreach (BaseSDK sdk in sdks)
            {
                sdk.Init();
            }
        }
    }
}
