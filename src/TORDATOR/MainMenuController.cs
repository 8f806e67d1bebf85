/*
 * Sets up the main menu scene and handles its input. Awake resets input and game state, then
 * queues two steps with SequenceInitializer: a special-event lookup at first priority and this
 * menu's initialization at last priority, so initialization runs after the lookup. Initialization
 * fades the scene in, syncs data, checks achievements and restores the saved page through
 * PageController, then may open one offer splash. The coin button and the Escape key route into
 * SplashController and PageController.
 */
namespace TORDATOR
{
    using DG.Tweening;
    using RC;
    using RC.SDK;
    using RC.UI;
    using System;
    using UnityEngine;

    [AddComponentMenu("TORDATOR/MainMenuController")]
    public class MainMenuController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; Instance looks it up in the scene while it is still null.
        /// </summary>
        private static MainMenuController _instance;
        [SerializeField]
        private SimpleBtn btnGetCoins;
        [SerializeField]
        private SimpleBtn devButton;
        [SerializeField]
        private tk2dTextMesh versionText;

        private void Awake()
        {
            _instance = this;
            DOTween.Init(null, null, null);
            CoreData.gameState = CoreData.GameState.mainMenu;
            Input.multiTouchEnabled = false;
            NotificationManager.ClearApplicationBage();
            // Nothing runs here: both actions wait until SequenceInitializer.Start sorts and
            // invokes them.
            SequenceInitializer.AddInitialization(SequenceInitializer.Priority.first, "MainMenuController.findSpecialEvent", new Action(CoreData.FindSpecialEvent));
            SequenceInitializer.AddInitialization(SequenceInitializer.Priority.last, "MainMenuController.Awake() initialization", new Action(this.initialization));
        }

        private static void findAchievements()
        {
            GameModeNormal.CheckLevelsForAchievements();
            // While the trophy at that index is still EMPTY, the achievement is reported at 100
            // percent.
            if (CoreDataShop.AllTrophies[0x231].State == RC.DataItem.TrophyData.TrophyState.EMPTY)
            {
                GameCenterSDK.SetAchievements(100f, CoreDataSocial.Achievements.ViewFromAbove);
            }
        }

        private void initialization()
        {
            // Arriving from the loading screen skips the fade and only hides the cross-fade
            // element.
            if (CoreData.lastGameState != CoreData.GameState.startLoadingMenu)
            {
                SceneSwitcher.StartFadeInAnimation();
            }
            else
            {
                SceneSwitcher.TurnOffCrossFadeElement();
            }
            SyncManager.SendDataToSrv();
            findAchievements();
            if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
            {
                RC.GumblerGame.GumblerGameController.StartGumblerGame();
            }
            // With no current page yet, the main menu becomes current without a camera move;
            // ReopenPage then snaps the camera to whichever page is current.
            if (PageController.CurrentPage == Pages.Id.None)
            {
                PageController.SetFisrtPage(Pages.Instance.MainMenu);
            }
            PageController.ReopenPage();
            // CanShowOffers mirrors the current page's flag, which PageController copies whenever
            // a page becomes current.
            if (PageController.CanShowOffers)
            {
                this.ShowOffers();
            }
        }

        private void OnDisable()
        {
            // Paired with the subscription in OnEnable, so the handler is attached once per enable
            // cycle.
            btnGetCoins.OnButtonClick -= new Action<object>(this.shopCoinsBtnClick);
        }

        private void OnEnable()
        {
            devButton.gameObject.SetActive(false);
            versionText.gameObject.SetActive(false);
            btnGetCoins.OnButtonClick += new Action<object>(this.shopCoinsBtnClick);
        }

        private void shopCoinsBtnClick(object sender)
        {
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashCoinShop);
        }

        public void ShowOffers()
        {
            // Offers appear only over a bare screen. Each attempt returns true when it shows a
            // splash, and the chain stops at the first one that does.
            if (SplashController.Instance.GetTopSplash() == null)
            {
                if (!HalloweenIsOverOffer.ShowHalloweenIsOverOffer())
                {
                    if (!HalloweenEventOffer.ShowHalloweenEventOffer())
                    {
                        if (!this.showBigfootOffer() && !this.showDailyChallengeOffer())
                        {
                        }
                    }
                }
            }
        }

        private bool showBigfootOffer()
        {
            // Owning at least one front bigfoot wheel suppresses the offer.
            if (RC.RoverPart.GamePartData.UserParts.ContainsKey(CoreDataShop.PartType.wheel_bigfoot_front) &&
                (RC.RoverPart.GamePartData.UserParts[CoreDataShop.PartType.wheel_bigfoot_front] > 0))
            {
                return false;
            }
            // Shown only when the iterator is 2 or 12 and the PlayerPrefs flag is absent; once
            // set, the flag blocks this offer for as long as it stays stored.
            if (PlayerPrefs.HasKey("BigfootOfferInCurrentSession") ||
                ((CoreDataSocial.BigFootOfferIterator != 2) &&
                (CoreDataSocial.BigFootOfferIterator != 12)) ||
                (SplashController.Instance == null))
            {
                return false;
            }
            PlayerPrefs.SetInt("BigfootOfferInCurrentSession", 1);
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.BigfootOffer);
            return true;
        }

        private bool showDailyChallengeOffer()
        {
            // An active DailyChallengeTimer alarm or a stored flag suppresses this offer.
            if (GlobalTimeCounter.AlarmIsActive("DailyChallengeTimer") ||
                PlayerPrefs.HasKey("DailyChallengeOfferInCurrentSession") ||
                (SplashController.Instance == null))
            {
                return false;
            }
            PlayerPrefs.SetInt("DailyChallengeOfferInCurrentSession", 1);
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.DailyChallengeOffer);
            return true;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.LogError("MainMenuController.Update");
                // Escape first closes the top splash; navigation goes back a page only when
                // HideTopSplash reports nothing closed.
                if (!SplashController.Instance.HideTopSplash())
                {
                    PageController.GoBackFunc();
                }
            }
        }

        public static MainMenuController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MainMenuController>();
                }
                return _instance;
            }
        }
    }
}
