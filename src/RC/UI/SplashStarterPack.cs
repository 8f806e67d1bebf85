/*
 * Starter pack offer splash driven by the remaining time of the "starterPackAlarm" timer. While
 * time remains, it shows the countdown and offers the STARTER_PACK and STARTER_PACK_UP purchases.
 * Once time runs out, it offers the STARTER_PACK_2 variants instead, and the timer and
 * fifty-percent labels are hidden when the splash is enabled. A buy click hides both buy buttons
 * until the store's callback event shows them again. Provided pack content closes the splash.
 * Every subscription made in OnEnable is removed in OnDisable.
 */
using UnityEngine;
using RC.DataItem.Purchase;
using RC.SDK;
using RC.RoverPart;

namespace RC.UI
{
    public class SplashStarterPack : SplashForPack
    {
        [SerializeField]
        private ShadowTextMesh timerTextMesh;
        [SerializeField]
        private ShadowTextMesh fiftyPercentFreeTextMesh;
        [SerializeField]
        private SimpleBtn buyButtonWithUpgrade;
        [SerializeField]
        private SimpleBtn buyButtonWithoutUpgrade;
        [SerializeField]
        private ShadowTextMesh priceWithUpgradeTextMesh;
        [SerializeField]
        private ShadowTextMesh priceWithoutUpgradeTextMesh;
        [SerializeField]
        private SimpleBtn closeBtn;
        private float secondsLeft;
        private string _newText = string.Empty;
        private string currentText = string.Empty;

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }

        #region Enable/Disable

        // Called when the object is activated
        protected override void OnEnable()
        {
            base.OnEnable();
            // Prices are first filled by priceUpdate below from whatever PackPurchaseInfo holds
            // now. shopPriceWasLoadedAction refreshes them when the store reports loaded prices.
            NativeSDK.StoreSendCallbackEvent += unlockButtons;
            NativeSDK.LoadStoreContent();
            NativeSDK.ShopPriceWasLoaded += shopPriceWasLoadedAction;
            GamePartData.StarterPackContentProvided += Provide;
            buyButtonWithUpgrade.OnButtonClick += buyStarterPackWithUpgrade;
            buyButtonWithoutUpgrade.OnButtonClick += buyStarterPackWithoutUpgrade;
            closeBtn.OnButtonClick += closeStarterPack;
            // secondsLeft must be read before priceUpdate, because priceUpdate picks the price
            // pair from it.
            secondsLeft = GlobalTimeCounter.GetLeftTime("starterPackAlarm");
            priceUpdate();
            if (secondsLeft <= 0)
            {
                timerTextMesh.gameObject.SetActive(false);
                fiftyPercentFreeTextMesh.gameObject.SetActive(false);
            }
        }

        #region Track Timer

        //Per frame update
        protected override void Update()
        {
            // The remaining time is read every frame, but the text mesh is updated only when the
            // formatted string changes and time is still left. After expiry, the text stays at its
            // last value.
            secondsLeft = GlobalTimeCounter.GetLeftTime("starterPackAlarm");
            _newText = TextFormatter.FormatTimeHhmmss(secondsLeft);
            if (_newText != currentText && secondsLeft > 0)
            {
                currentText = _newText;
                timerTextMesh.setText(_newText);
            }
        }

        #endregion

        // Called when the object is deactivated
        protected override void OnDisable()
        {
            NativeSDK.ShopPriceWasLoaded -= shopPriceWasLoadedAction;
            NativeSDK.StoreSendCallbackEvent -= unlockButtons;
            buyButtonWithUpgrade.OnButtonClick -= buyStarterPackWithUpgrade;
            buyButtonWithoutUpgrade.OnButtonClick -= buyStarterPackWithoutUpgrade;
            closeBtn.OnButtonClick -= closeStarterPack;
            GamePartData.StarterPackContentProvided -= Provide;
        }

        #endregion

        /// <summary>
        /// Closes through the splash system when a SplashController exists, otherwise it just
        /// deactivates this object.
        /// </summary>
        private void closeStarterPack(object sender)
        {
            if (SplashController.Instance != null)
            {
                CloseSplash();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void shopPriceWasLoadedAction()
        {
            priceUpdate();
        }

        /// <summary>
        /// The purchase type is chosen from secondsLeft as last refreshed by Update, so it matches
        /// the prices priceUpdate chose. The buttons are hidden before the purchase starts and
        /// return only on StoreSendCallbackEvent.
        /// </summary>
        private void buyStarterPackWithUpgrade(object sender)
        {
            lockButtons();
            if (secondsLeft > 0)
            {
                CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK_UP].PurchaseAction();
            }
            else {
                CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK_2_UP].PurchaseAction();
            }
        }

        private void buyStarterPackWithoutUpgrade(object sender)
        {
            lockButtons();
            if (secondsLeft > 0)
            {
                CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK].PurchaseAction();
            }
            else {
                CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK_2].PurchaseAction();
            }  
        }

        private void lockButtons()
        {
            buyButtonWithUpgrade.gameObject.SetActive(false);
            buyButtonWithoutUpgrade.gameObject.SetActive(false);
        }

        private void unlockButtons()
        {
            buyButtonWithUpgrade.gameObject.SetActive(true);
            buyButtonWithoutUpgrade.gameObject.SetActive(true);
        }

        private void priceUpdate()
        {
            if (secondsLeft > 0)
            {
                priceWithUpgradeTextMesh.setText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.STARTER_PACK_UP));
                priceWithoutUpgradeTextMesh.setText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.STARTER_PACK));
            }
            else {
                priceWithUpgradeTextMesh.setText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.STARTER_PACK_2_UP));
                priceWithoutUpgradeTextMesh.setText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.STARTER_PACK_2));
            }
        }

        /// <summary>
        /// Closes through SplashController only when one exists and its starter pack splash object
        /// is active. Otherwise the event is ignored.
        /// </summary>
        public void Provide()
        {
            if (SplashController.Instance != null && SplashController.Instance.splashStarterPack.gameObject.activeSelf)
            {
                SplashController.Instance.CloseSplash();
            }
        }
    }
}
