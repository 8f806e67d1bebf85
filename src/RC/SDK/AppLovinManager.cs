/*
 * Wraps the AppLovin plugin as a single scene-persistent component. Init clones a supplied prefab
 * once, starts the SDK, registers the clone's name as the ad listener and preloads an interstitial
 * and a rewarded ad. Ads are preloaded again when the app becomes active and after an ad closes.
 * onAppLovinEventReceived turns event strings into game effects: video start pauses audio and
 * freezes game time, closing an ad restores time, and reward results are forwarded through the
 * static delegates on AppLovinSDK.
 */
namespace RC.SDK
{
    using System;
    using UnityEngine;

    public class AppLovinManager : BaseSDKManager
    {
        /// <summary>
        /// Set when an interstitial loads and cleared after one closes without a replacement ready.
        /// </summary>
        private bool adWasLoad;
        private DateTime startAdTime;

        private static AppLovinManager instanceCache;

        private AppLovinManager() { }

        public static AppLovinManager Instance
        {
            get
            {
                return instanceCache;
            }
        }

        /// <summary>
        /// True only after InitAppLovin has completed on the instance.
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
        /// Only the first call has an effect; the instantiated clone, not the passed prefab,
        /// becomes the instance.
        /// </summary>
        public static void Init(AppLovinManager appLovinManager)
        {
            if (instanceCache == null)
            {
                AppLovinManager appLovinManagerObj = GameObject.Instantiate(appLovinManager);
                instanceCache = appLovinManagerObj;
                Instance.InitAppLovin();
            }
        }

        public void InitAppLovin()
        {
            Debug.Log("AppLovinManager.InitAppLovin");
            AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
            AppLovin.InitializeSdk();
            // Passes the clone's own object name, which Instantiate gives a "(Clone)" suffix, so
            // events reach this object.
            AppLovin.SetUnityAdListener(gameObject.name);
            AppLovin.PreloadInterstitial();
            AppLovin.LoadRewardedInterstitial();

            DontDestroyOnLoad(this.gameObject);

            InitWasSuccess = true;
        }

        public bool HasPreloadedInterstitial()
        {
            return this.hasPreloadedInterstitial();
        }

        public void ShowInterstitial()
        {
            Debug.Log("AppLovinManager.ShowInterstitial");
            this.showInterstitial();
        }

        public bool HasPreloadedRewardedAd()
        {
            return this.hasPreloadedRewardedAd();
        }

        public void ShowRewardedAd()
        {
            Debug.Log("AppLovinManager.ShowRewardedAd ");
            this.showRewardedAd();
        }

        private void OnEnable()
        {
            GlobalTimeCounter.OnApplicationActive += this.onApplicationActive;
        }

        private void OnDisable()
        {
            GlobalTimeCounter.OnApplicationActive -= this.onApplicationActive;
        }

        /// <summary>
        /// Only the value 1 triggers loading, and only ad types without a preloaded ad are
        /// requested.
        /// </summary>
        private void onApplicationActive(int isActive)
        {
            if (isActive == 1)
            {
                if (!hasPreloadedInterstitial())
                {
                    AppLovin.PreloadInterstitial();
                }

                if (!hasPreloadedRewardedAd())
                {
                    AppLovin.LoadRewardedInterstitial();
                }
            }
        }

        private bool hasPreloadedInterstitial()
        {
            bool result = AppLovin.HasPreloadedInterstitial();
            Debug.Log("RC AppLovinManager: hasPreloaded " + result);
            return result;
        }

        private bool hasPreloadedRewardedAd()
        {
            bool result = AppLovin.IsIncentInterstitialReady();
            Debug.Log("RC AppLovinManager: hasPreloadedIncent " + result);
            return result;
        }

        private void showInterstitial()
        {
            if (this.hasPreloadedInterstitial())
            {
                AppLovin.ShowInterstitial();
            }
            else
            {
                Debug.LogWarning("AppLovinManager.showInterstitial: Interstitial not available.");
            }
        }

        private void showRewardedAd()
        {
            if (hasPreloadedRewardedAd())
            {
                AppLovin.ShowRewardedInterstitial();
            }
            else
            {
                Debug.LogWarning("AppLovinManager.showRewardedAd: Incent not available.");
            }
        }

        /// <summary>
        /// Most branches match the whole event with Equals, but displayed interstitials and reward
        /// info match by substring. Time frozen at video start is restored only on the HIDDENINTER
        /// and HIDDENREWARDED events; VIDEOSTOPPED resumes audio only.
        /// </summary>
        private void onAppLovinEventReceived(string ev)
        {
            Debug.Log("AppLovinManager.onAppLovinEventReceived: " + ev);

            if (ev.Equals("LOADEDINTER"))
            {
                Debug.Log("AppLovinManager.AppLovin: The SDK successfully loaded an interstitial in the background.");
                adWasLoad = true;
            }
            else if (ev.Equals("LOADEDREWARDED"))
            {
                Debug.Log("AppLovinManager.AppLovin: The SDK successfully loaded a rewarded video in the background.");
            }
            else if (ev.Equals("LOADINTERFAILED"))
            {
                Debug.Log("AppLovinManager.AppLovin: The SDK failed to load an interstitial.");
            }
            else if (ev.Equals("LOADREWARDEDFAILED"))
            {
                Debug.Log("AppLovinManager.AppLovin: The SDK failed to load a rewarded video.");
            }
            else if (ev.Contains("DISPLAYEDINTER"))
            {
                Debug.Log("AppLovinManager.AppLovin: An interstitial was displayed to the user.");
            }
            else if (ev.Equals("DISPLAYEDREWARDED"))
            {
                Debug.Log("AppLovinManager.AppLovin: A rewarded video was displayed to the user.");
            }
            else if (ev.Equals("CLICKED"))
            {
                Debug.Log("AppLovinManager.AppLovin: An ad was clicked by the user. This means the user will be leaving your application soon.");
            }
            else if (ev.Equals("HIDDENINTER"))
            {
                Debug.Log("AppLovinManager.AppLovin: An interstitial was closed or hidden from view. If you are preloading interstitials, this is a good place to put a call to PreloadInterstitial");

                this.reFreezeGame();
                if (!hasPreloadedInterstitial())
                {
                    adWasLoad = false;
                    AppLovin.PreloadInterstitial();
                }
            }
            else if (ev.Equals("HIDDENREWARDED"))
            {
                Debug.Log("AppLovinManager.AppLovin: A rewarded video was closed or hidden from view. This would be triggered after the landing screen is closed.");

                this.reFreezeGame();
                if (!hasPreloadedRewardedAd())
                {
                    AppLovin.LoadRewardedInterstitial();
                }
            }
            else if (ev.Equals("VIDEOBEGAN"))
            {
                Debug.Log("AppLovinManager.AppLovin: A video ad has begun to play. This is a good opportunity to pause your game and any media assets that are currently playing.");
                this.OnVideoStarted();
            }
            else if (ev.Equals("VIDEOSTOPPED"))
            {
                Debug.Log("AppLovinManager.AppLovin: A video ad has stopped playing. This is a good opportunity to resume your game and any media assets.");
                OnVideoFinished();
            }
            else if (ev.Equals("REWARDAPPROVED"))
            {
                Debug.Log("AppLovinManager.AppLovin: The AppLovin servers have validated the user's reward.");
                OnRewardVideoResult(true);
            }
            else if (ev.Equals("REWARDREJECTED"))
            {
                Debug.Log("AppLovinManager.AppLovin: The AppLovin servers have rejected the user's reward. This user is most likely fraudulent.");
                OnRewardVideoResult(false);
            }
            else if (ev.Equals("REWARDTIMEOUT"))
            {
                Debug.Log("AppLovinManager.AppLovin: The AppLovin servers could not be reached.");
                OnRewardVideoResult(false);
            }
            else if (ev.Equals("USERCLOSEDEARLY"))
            {
                Debug.Log("AppLovinManager.AppLovin: The user has closed the ad before reaching the end of playback. You may wish to cancel a previously granted reward since REWARDAPPROVED might be received before USERCLOSEDEARLY.");
                // Subscribers may receive true and then false for the same ad when an approval
                // precedes an early close.
                OnRewardVideoResult(false);
            }
            else if (ev.Contains("REWARDAPPROVEDINFO"))
            {
                Debug.Log("AppLovinManager.AppLovin: The format is REWARDAPPROVEDINFO|AMOUNT|CURRENCY.");
                // Takes the amount and currency from the pipe-separated fields at indexes 1 and 2.
                var splitedData = ev.Split('|');
                var amount      = double.Parse(splitedData[1]);
                var currency    = splitedData[2];
            }
        }

        private void OnVideoStarted()
        {
            Debug.Log("AppLovinManager.OnVideoStarted");
            this.turnOffAudio();
            // A time scale of 0 with the lock flag set keeps the game paused until reFreezeGame
            // clears both.
            CoreDataOptions.GameTimeScale   = 0f;
            CoreDataOptions.LockTimeScaleByAD  = true;
            if (AppLovinSDK.OnAdStarted != null)
            {
                AppLovinSDK.OnAdStarted();
            }
        }

        private void OnVideoFinished()
        {
            Debug.Log("AppLovinManager.OnVideoFinished");
            this.turnOnAudio();
            if (AppLovinSDK.OnAdFinished != null)
            {
                AppLovinSDK.OnAdFinished();
            }
        }

        private void reFreezeGame()
        {
            Debug.Log("AppLovinManager.reFreezeGame ");

            CoreDataOptions.LockTimeScaleByAD = false;
            CoreDataOptions.GameTimeScale = 1f;
        }

        private void OnRewardVideoResult(bool success)
        {
            Debug.Log("AppLovinManager.OnRewardVideoResult success: " + success);

            if (AppLovinSDK.OnRewardVideoResult != null)
            {
                AppLovinSDK.OnRewardVideoResult(success);
            }
        }

        private void turnOnAudio()
        {
            AudioManager.PlayAudio();
        }

        private void turnOffAudio()
        {
            AudioManager.PauseAudio();
        }
    }
}
