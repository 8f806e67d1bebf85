/*
 * Drives the settings page: it copies stored sound and recording options into toggle buttons,
 * wires each button to its action while the page is enabled, and unwires them on disable. Which
 * buttons are visible depends on Game Center init, sync being enabled, device support for
 * recording, and the ad conditions in checkActiveADSButton. After any visibility change,
 * Positionin restacks each group so hidden buttons leave no gaps. The page's come-in hook, set in
 * Awake, hides the bar and shows the KTplay button. The stop-ads button is rechecked when the app
 * becomes active again, and the sync button is shown once Game Center connects.
 */
namespace TORDATOR
{
    using System;
    using RC;
    using RC.SDK;
    using RC.UI;
    using UnityEngine;

    public class Settings : MonoBehaviour
    {
        /// <summary>
        /// Button groups that Positionin restacks; each entry lays out its own transforms inside
        /// its own container.
        /// </summary>
        [SerializeField]
        private Positioning[] positionings;

        [SerializeField]
        private Page page;

        [SerializeField]
        private SimpleBtn languageButton;
        
        [SerializeField]
        private SimpleBtn stopAdsButton;
        
        [SerializeField]
        private SimpleBtn statsButton;

        [SerializeField]
        private SimpleBtn helpButton;

        [SerializeField]
        private SimpleBtn facebookButton;

        [SerializeField]
        private SimpleBtn synchronizeButton;

        [SerializeField]
        private SimpleBtn gameCenterButton;

        [SerializeField]
        private SimpleBtn achievementsButton;

        [SerializeField]
        private BtnOnOff everyplayRecordButton;

        [SerializeField]
        private BtnOnOff soundMusicButton;

        [SerializeField]
        private BtnOnOff soundEffectButton;

        private void Awake()
        {
            // The hook is assigned once here rather than in OnEnable, and the object then starts
            // inactive.
            this.page.OnComeInStart = this.comeInThisPageStart;
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            Debug.Log("(141f31) Settings.OnEnable");

            // Toggles are set from the stored options each time the page is shown, before their
            // change handlers are attached below.
            this.soundEffectButton.stateOn      = CoreDataOptions.soundEffectActive;
            this.soundMusicButton.stateOn       = CoreDataOptions.soundMusicActive;
            this.everyplayRecordButton.stateOn  = CoreDataOptions.EveryplayEnable;
            
            // Both static events are subscribed here and removed in OnDisable, so they only reach
            // a page that is enabled.
            GlobalTimeCounter.OnApplicationActive  += this.onApplicationActive;
            GameCenterSDK.ConnectWasSuccess        += this.btnSynchronizeCreate;

            // Sync needs both an initialized Game Center manager and sync enabled; if Game Center
            // connects later, btnSynchronizeCreate shows the button.
            this.synchronizeButton.gameObject.SetActive( GameCenterManager.WasInit && SyncManager.IsSyncEnabled );

            this.languageButton.OnButtonClick         += this.languageButtonClick;
            this.stopAdsButton.OnButtonClick          += this.stopAdsButtonClick;
            this.statsButton.OnButtonClick            += this.statsButtonClick;
            this.helpButton.OnButtonClick             += this.helpButtonClick;
            this.synchronizeButton.OnButtonClick      += this.btnSynchronizeClick;
            this.facebookButton.OnButtonClick         += this.facebookButtonClick;
            this.everyplayRecordButton.OnStateChanged += this.everyplayRecordButtonClick;
            this.soundMusicButton.OnStateChanged      += this.soundMusicButtonClick;
            this.soundEffectButton.OnStateChanged     += this.soundEffectButtonClick;
            this.gameCenterButton.OnButtonClick       += this.gameCenterButtonClick;
            this.achievementsButton.OnButtonClick     += this.achievementsButtonClick;
            
            this.gameCenterButton.btnTextMesh.text = TextPresets.Get(TextPresets.LEADERBOARD);
            this.achievementsButton.btnTextMesh.text = TextPresets.Get(TextPresets.ACHIEVEMENTS);
            
            // Visibility of the stop-ads and recording buttons is settled before Positionin,
            // because the layout skips inactive buttons.
            this.checkActiveADSButton();
            this.everyplayRecordButton.gameObject.SetActive(CoreDataOptions.EveryplayDeviceSupported);
            this.Positionin();
        }

        private void OnDisable()
        {
            Debug.Log("(141f31) Settings.OnDisable");

            this.languageButton.OnButtonClick          -= this.languageButtonClick;
            this.stopAdsButton.OnButtonClick           -= this.stopAdsButtonClick;
            this.statsButton.OnButtonClick             -= this.statsButtonClick;
            this.helpButton.OnButtonClick              -= this.helpButtonClick;
            this.synchronizeButton.OnButtonClick       -= this.btnSynchronizeClick;
            this.facebookButton.OnButtonClick          -= this.facebookButtonClick;
            this.gameCenterButton.OnButtonClick        -= this.gameCenterButtonClick;
            this.achievementsButton.OnButtonClick      -= this.achievementsButtonClick;
            this.everyplayRecordButton.OnStateChanged  -= this.everyplayRecordButtonClick;
            this.soundMusicButton.OnStateChanged       -= this.soundMusicButtonClick;
            this.soundEffectButton.OnStateChanged      -= this.soundEffectButtonClick;
            
            GlobalTimeCounter.OnApplicationActive      -= this.onApplicationActive;
            GameCenterSDK.ConnectWasSuccess            -= this.btnSynchronizeCreate;
        }

        /// <summary>
        /// Restacks every group; call it after any button's active state changes.
        /// </summary>
        public void Positionin()
        {
            foreach (var positioning in this.positionings)
                positioning.Positionin();
        }

        private void onApplicationActive(int flag)
        {
            // Only flag 1 triggers a recheck, so a video watched while the app was away can hide
            // the button, or a video loaded meanwhile show it; the buttons are laid out again.
            if (flag == 1)
            {
                this.checkActiveADSButton();
                this.Positionin();
            }
        }

        private void btnSynchronizeCreate()
        {
            // This handler only ever shows the button, never hides it, and does nothing while sync
            // is disabled.
            if (!SyncManager.IsSyncEnabled)
                return;

            this.synchronizeButton.gameObject.SetActive(true);
            this.Positionin();
        }

        /// <summary>
        /// The click handlers below hand off straight to splashes, sync, URLs or Game Center views.
        /// </summary>
        private void languageButtonClick(object sender)
        {
            SplashController.Instance.splashSwitchLanguage.OpenSplash();
        }
        private void stopAdsButtonClick(object sender)
        {
            SplashController.Instance.splashADSMessage.OpenSplash();
        }
        private void statsButtonClick(object sender)
        {
            SplashController.Instance.splashStatistics.OpenAndSetContent();
        }
        private void helpButtonClick(object sender)
        {
            SplashController.Instance.splashHelp.OpenSplash();
        }
        private void btnSynchronizeClick(object sender)
        {
            SyncManager.StartForceSync();
        }
        private void forumButtonClick(object sender)
        {
            Application.OpenURL(URLPresets.Forums_Page_RoverCraft);
        }
        private void facebookButtonClick(object sender)
        {
            Application.OpenURL(URLPresets.Facebook_Page_RoverCraft);
        }
        private void gameCenterButtonClick(object sender)
        {
            GameCenterSDK.OpenDefBoard();
        }
        private void achievementsButtonClick(object sender)
        {
            GameCenterSDK.OpenAchievements();
        }

        /// <summary>
        /// Toggle handlers write the new state straight into CoreDataOptions and do nothing else.
        /// </summary>
        private void soundEffectButtonClick (bool state)
        {
            CoreDataOptions.soundEffectActive = state;
        }
        private void soundMusicButtonClick (bool state)
        {
            CoreDataOptions.soundMusicActive = state;
        }
        private void everyplayRecordButtonClick (bool state)
        {
            CoreDataOptions.EveryplayEnable = state;
        }

        private void comeInThisPageStart()
        {
            BarController.Instance.gameObject.SetActive(false);
            KTplayButtonController.Show(this);
        }

        private void checkActiveADSButton()
        {
            // The button is hidden for early installs, for paying players, while the BlockAd timer
            // runs, or when no rewarded video is ready; otherwise it is shown again.
            if
            (
                (CoreData.MainData.CountOfStartingGame <= CoreDataSocial.AdBeforeStartsIteration &&
                CoreData.TimeAfterInstall.TotalHours < CoreDataSocial.AdBeforeHours) ||

                PlayerPrefs.GetInt("TransactionReceiptIndex", 0) > 0 ||
                CoreData.MainData.SeqiAP > 0 ||
                    
                GlobalTimeCounter.AlarmIsActive("BlockAd") ||
                !MobMediationSDK.IsRewardedVideoAvalible()
            )
            {
                Debug.Log( "RC TurnOFF ADS button: " );
                this.stopAdsButton.gameObject.SetActive(false);
            }
            else
            {
                this.stopAdsButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Stacks the active transforms of one group inside a container, starting at the container's
    /// local origin and stepping by vectorDisplacement. With the default step and transforms A, B,
    /// C where B is inactive, A goes to (0,0,0) and C to (0,-1,0), while B keeps its parent and
    /// position.
    /// </summary>
    [Serializable]
    class Positioning
    {
        [SerializeField]
        private Transform  containers;

        [SerializeField]
        private Transform[] transforms;

        [SerializeField]
        private Vector3 vectorDisplacement = Vector3.down;

        public void Positionin()
        {
            var localPosition = Vector3.zero;

            foreach (var transform in this.transforms)
            {
                // Inactive items are skipped without advancing the offset, so no gap is left.
                if (!transform.gameObject.activeSelf)
                    continue;

                // Reparenting first makes the local position below relative to the container.
                transform.parent = this.containers;
                transform.localPosition = localPosition;

                localPosition += this.vectorDisplacement;
            }
        }
    }
}
