/*
 * Wraps Unity Ads as one persistent instance. Init clones a prefab once, keeps the clone across
 * scene loads and sets InitWasSuccess, which WasInit reads. Callers check readiness before showing
 * the default placement or the "Rewarded" placement. Show results are only logged.
 */
using UnityEngine;

using UnityEngine.Advertisements;

namespace RC.SDK
{  
    public class UnityADSManager : BaseSDKManager
    {        
        private UnityADSManager() { }

        private static UnityADSManager instanceCache;
        
        public static UnityADSManager Instance
        {
            get { return instanceCache; }
        }    
        
        public static bool WasInit
        {
            get
            {
                return (Instance != null && Instance.InitWasSuccess) ? true : false;
            }
        }
        
        /// <summary>
        /// Only the first call instantiates; later calls, even with a different prefab, keep the
        /// existing instance.
        /// </summary>
        public static void Init(UnityADSManager adsManager)
        {
            if (instanceCache == null)
            {
                var _instance = Instantiate(adsManager) as UnityADSManager;
                instanceCache = _instance;
                
                Instance.InitUnityADS();
            }
        }

        public void InitUnityADS()
        {
            Debug.Log("RC UnityADSManager: Ads init");
            DontDestroyOnLoad(gameObject);
            InitWasSuccess = true;
        }

        public bool IsReadyInterstitial()
        {
            return Advertisement.IsReady();
        }

        public void ShowADInterstitial()
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show();
        }

        public bool IsReadyRewarded()
        {
            // The placement ID here must match the one passed to Show in ShowADRewarded.
            return Advertisement.IsReady("Rewarded");
        }

        public void ShowADRewarded()
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("Rewarded", options);
        }
        

        /// <summary>
        /// Only writes the outcome to the log; no reward or other game state is changed here.
        /// </summary>
        void HandleShowResult (ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log ("Video completed. Offer a reward to the player.");
                    break;
                
                case ShowResult.Skipped:
                    Debug.Log ("Video was skipped.");
                    break;
                
                case ShowResult.Failed:
                    Debug.LogError ("Video failed to show.");
                    break;
            }
        }
    }
}
