/*
 * Shows one tier of challenge levels as a screen-sized page of up to ten level buttons in two
 * rows, with a tier caption, lock or unlock info text and a purchase button for locked tiers. Init
 * builds the button grid once, SetContent picks the slice of ChallengeData levels the plane
 * covers, and UpdateView pushes that slice to the buttons and texts. The unlock and lock calls
 * write through to ChallengeData before refreshing the view. The static Provide unlocks tiers
 * after a purchase, animating them when the tier generator is showing the same game mode. The
 * purchase-in-progress flag is static, so every tier plane shares it.
 */
using DG.Tweening;
using System.Collections;
using RC;
using RC.UI;
using RC.SDK;
using UnityEngine;
using UnityEngine.Events;
using RC.DataItem.Purchase;
using System;

namespace TORDATOR
{
    public class ChallengeTierPlane: BasePlane
    {
        [SerializeField]
        [Header("For buttons of level")]
        private ChallengeLevelButton buttonPref;
        [SerializeField]
        private Transform container;
        [SerializeField]
        [Header("Buy button")]
        private SimpleBtn buyButton;
        [SerializeField]
        private ShadowTextMesh textOfButton;
        [SerializeField]
        private tk2dBaseSprite holdOnObject;
        [SerializeField]
        [Header("For informations")]
        private ShadowTextMesh numberTierText;
        [SerializeField]
        private tk2dTextMesh lockTierInfoText;
        [SerializeField]
        private tk2dTextMesh unlockTierInfoText;
        [SerializeField]
        [Header("Animation controll")]
        private UnityEvent onReadyToBeUnlock;
        [SerializeField]
        private UnityEvent onReset;

        /// <summary>
        /// Filled by Init: index 0 is the prefab itself, indices 0-4 form the top row and 5-9 the
        /// bottom row.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private ChallengeLevelButton[] buttons;
        /// <summary>
        /// startLevelId is the zero-based index of the first level shown, countOfActiveButtons is
        /// how many of the ten buttons map to real levels, and indexOfTier is the zero-based tier.
        /// </summary>
        private ChallengeData challengeData;
        private int startLevelId;
        private int countOfActiveButtons;
        private int indexOfTier;


        /// <summary>
        /// Width and Height follow the camera's screen size in units, so each plane spans exactly
        /// one screen; UpdateSize refreshes them.
        /// </summary>
        private float width;
        private float height;
        override public float Width      { get { return width; }  }
        override public float Height     { get { return height; } }
        override public float Border     { get { return 0;      } }

        public ChallengeData.ChallengeStatus TierStatus { get { return challengeData.GetTierStatus(indexOfTier); } }

        /// <summary>
        /// Static, so a purchase started on one tier plane shows the hold-on indicator on whichever
        /// plane refreshes its buy button next.
        /// </summary>
        private static bool isPurchaseProcessedCache = false;
        /// <summary>
        /// Setting visibility re-evaluates the buy button at once.
        /// </summary>
        public bool IsBuyButtonVisible { set { isBuyButtonVisibleCache = value; updateBuyButton(); } }
        /// <summary>
        /// The setter refreshes only this plane's buy button, although the value behind it is
        /// shared by all planes.
        /// </summary>
        private bool isPurchaseProcessed { get { return isPurchaseProcessedCache; } set { isPurchaseProcessedCache = value; updateBuyButton(); } }

        private bool isBuyButtonVisibleCache;

        private Coroutine animationCoroutineCache;
        /// <summary>
        /// Assigning a new coroutine stops the one still running; assigning null only stops it, as
        /// OnDisable does.
        /// </summary>
        private Coroutine animationCoroutine { set {
                if (animationCoroutineCache != null)
                    StopCoroutine(animationCoroutineCache);
                animationCoroutineCache = value;
            } }
        


        private void Awake()
        {
            UpdateSize();
        }

        private void OnEnable()
        {
            buyButton.OnButtonClick += onBuyButtonClick;
            NativeSDK.StoreSendCallbackEvent += storeSendCallbackEvent;
        }

        private void OnDisable()
        {
            buyButton.OnButtonClick -= onBuyButtonClick;
            NativeSDK.StoreSendCallbackEvent -= storeSendCallbackEvent;
            // Stops a running unlock animation so it cannot carry on while the plane is disabled.
            animationCoroutine = null;
        }

        /// <summary>
        /// Reuses the prefab as button 0 and clones nine more, then lays all ten out in a grid of
        /// two rows and five columns.
        /// </summary>
        public void Init()
        {
            buttonPref.transform.parent = container;
            buttons = new ChallengeLevelButton[10];
            buttons[0] = buttonPref;
            for(int i = 1; i < buttons.Length; i++)
            {
                buttons[i] = Instantiate(buttonPref);
            }
            for (int i = 0; i < buttons.Length; i++)
            {
                var item = buttons[i];
                item.transform.parent = container;
                int row = i / 5;
                int line = i % 5;
                item.name = "Level " + i;
                // x = (column - 2) * button width and y = (0.5 - row) * button height, so columns
                // 0-4 sit at -2W to +2W and rows 0 and 1 at +H/2 and -H/2, centred on the
                // container.
                item.transform.localPosition = new Vector3((line + 0.5f - 2.5f) * buttonPref.Width, (1 - row - 0.5f) * buttonPref.Height);
            }
        }
        #region unlocking/locking levels tools
        public void UnlockTier()
        {
            unlockLevels();
            updateLevelButtons();
        }

        /// <summary>
        /// Unlocks the data and refreshes texts and buy button but skips updateLevelButtons; the
        /// buttons are switched to UNLOCKING by animatedShowLevels instead.
        /// </summary>
        public void AnimatedUnlockTier()
        {
            unlockLevels();
            updateTextInfo();
            updateBuyButton();
            animationCoroutine = StartCoroutine(animatedShowLevels());
        }

        public void LockTier()
        {
            lockLevels();
            updateLevelButtons();
        }
        #endregion

        #region set/update view
        /// <summary>
        /// The tier index is start divided by ten. Example: with 25 levels and start 20, the tier
        /// is 2 and the active count is min(5, 10) = 5, so updateLevelButtons later hides buttons
        /// 5-9. A start at or beyond the level count zeroes all three fields, leaving no active
        /// buttons and tier 0.
        /// </summary>
        public void SetContent(int start)
        {
            // Reads the data of the tier generator's current game mode, so that mode has to be set
            // before this call.
            challengeData = ChallengeTierGenerator.Instance.GameMode.ChallengeData;
            int totalCount = challengeData.LevelsStatus.Length;
            if (start >= totalCount)
            {
                countOfActiveButtons = startLevelId = indexOfTier = 0;
                return;
            }
            startLevelId = start;
            indexOfTier = startLevelId / 10;
            countOfActiveButtons = Mathf.Min(totalCount - startLevelId, buttons.Length);
        }

        public void UpdateView()
        {
            updateLevelButtons();
            // The caption is one-based: indexOfTier 2 is shown as tier 3.
            numberTierText.setText(TextPresets.Get(TextPresets.Tier) + " " + (indexOfTier  + 1));
        }
        #endregion

        #region Parent class functions
        public void UpdateSize()
        {
            width = CameraConfig.ScreenWidthPerUnits;
            height = CameraConfig.ScreenHeightPerUnits;
        }
        #endregion
        /// <summary>
        /// If the generator is missing or shows another game mode, the first tierNumbere * 10
        /// levels are unlocked directly in that mode's data (tierNumbere 2 unlocks 20 levels).
        /// Otherwise planes 0 to tierNumbere - 1 are unlocked with animation, stopping early when
        /// GetPlane returns null, and the generator then looks for the first locked tier.
        /// </summary>
        public static void Provide(CoreData.GameModeId id, int tierNumbere)
        {
            Debug.Log($"Provide Tier GameModeId : {id.ToString()},  tierNumbere : {tierNumbere}");
            // Clears the shared purchase flag without refreshing any buy button; each plane picks
            // up the new value on its next update.
            isPurchaseProcessedCache = false;
            var generator = ChallengeTierGenerator.Instance;
            if(generator == null || generator.GameMode == null || generator.GameMode.Id != id)
            {
                var gameMode = CoreData.GameModes.Get(id) as GameModeChallenges;
                var data = gameMode.ChallengeData;
                data.UnlockLevels(0, tierNumbere * 10);
            }
            else
            {
                int i = 0;
                for (var plane = generator.GetPlane(i); plane != null && i < tierNumbere; plane = generator.GetPlane(++i))
                    plane.AnimatedUnlockTier();
                ChallengeTierGenerator.Instance.FindFirstLockedTier();
            }
        }
        #region private tools
        private void updateLevelButtons()
        {
            var statuses = challengeData.LevelsStatus;
            
            // Button labels are one-based level numbers: level index 20 appears as 21.
            for (int i = 0; i < countOfActiveButtons; i++)
            {
                int levelI = startLevelId + i;
                buttons[i].SetContent((levelI + 1), statuses[levelI]);
            }
            // Buttons past the tier's last level are hidden, for example indices 5-9 when only
            // five levels remain.
            for (int i = countOfActiveButtons; i < buttons.Length; i++)
            {
                buttons[i].gameObject.SetActive(false);
            }
            updateTextInfo();
            updateBuyButton();
        }

        private void updateTextInfo() 
        {
            // At most one of the two texts is visible; for any status other than LOCKED or
            // UNLOCKED both are hidden.
            lockTierInfoText.gameObject.SetActive(TierStatus == ChallengeData.ChallengeStatus.LOCKED);
            unlockTierInfoText.gameObject.SetActive(TierStatus == ChallengeData.ChallengeStatus.UNLOCKED);
            // The price comes from the next tier (indexOfTier + 1) and replaces the "{1}"
            // placeholder.
            int price = challengeData.GetPriceOfTier(indexOfTier + 1);
            unlockTierInfoText.text = TextPresets.Get(TextPresets.Each_completed_level_gives).Replace("{1}", price.ToString());
        }

        /// <summary>
        /// The button shows only while the tier is LOCKED and IsBuyButtonVisible was set true;
        /// during a purchase the hold-on sprite takes its place. The price label is set only when a
        /// purchase type exists for this tier index, otherwise the previous label stays.
        /// </summary>
        private void updateBuyButton()
        {
            ChallengeData.ChallengeStatus tierStatus = TierStatus;
            if (tierStatus == ChallengeData.ChallengeStatus.LOCKED && isBuyButtonVisibleCache)
            {
                if (isPurchaseProcessed)
                {
                    holdOnObject.gameObject.SetActive(true);
                    buyButton.gameObject.SetActive(false);
                }
                else
                {
                    holdOnObject.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(true);
                    if (indexOfTier < CoreDataShop.TIERS_PURCHASE_TYPE.Length)
                        textOfButton.setText(PackPurchaseInfo.GetPrice(CoreDataShop.TIERS_PURCHASE_TYPE[indexOfTier]));

                }
            }
            else
            {
                holdOnObject.gameObject.SetActive(false);
                buyButton.gameObject.SetActive(false);
            }
        }

        private void unlockLevels()
        {
            challengeData.UnlockLevels(startLevelId, countOfActiveButtons);
        }

        private void lockLevels()
        {
            challengeData.LockLevels(startLevelId, countOfActiveButtons);
        }

        #endregion

        #region Buy button
        private void onBuyButtonClick(object obj)
        {
            // The flag is raised before the purchase starts so the button is swapped for the
            // hold-on sprite at once; the store callback lowers it again.
            isPurchaseProcessed = true;
            CoreDataShop.Purchases[CoreDataShop.TIERS_PURCHASE_TYPE[indexOfTier]].PurchaseAction();
        }
        private void storeSendCallbackEvent()
        {
            // Any store callback clears the flag, whatever its outcome.
            isPurchaseProcessed = false;
        }
        #endregion
        #region Animation controll
        /// <summary>
        /// Switches each column's top and bottom button together, left to right, one column every
        /// 0.05 s, so the five steps take about 0.25 s; it covers all ten buttons regardless of
        /// countOfActiveButtons.
        /// </summary>
        private IEnumerator animatedShowLevels()
        {
            for(int i = 0; i < 5; i++)
            {
                if (i < buttons.Length)
                {
                    var button = buttons[i];
                    button.StatusOfLevelButton = ChallengeLevelButton.LevelButtonStatus.UNLOCKING;
                }
                if (i + 5 < buttons.Length)
                {
                    var button = buttons[i + 5];
                    button.StatusOfLevelButton = ChallengeLevelButton.LevelButtonStatus.UNLOCKING;
                }
                yield return new WaitForSeconds(0.05f);
            }
            yield break;
        }
        #endregion
    }
}
