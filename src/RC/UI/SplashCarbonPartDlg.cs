using RC.DataItem.Purchase;
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Opened instead of buying from a shop card whose item comes only with the carbon pack (the
    /// card's SubWin): says so and sells the pack, the same product as SplashCarbonPack. When the
    /// pack is granted, the cards linked here become plain purchased cards and the dialog closes.
    /// </summary>
    public class SplashCarbonPartDlg : SplashForPack
    {
        [SerializeField]
        private ShadowTextMesh headerTextMesh;
        [SerializeField]
        private SimpleBtn buyButton;
        [SerializeField]
        private ShadowTextMesh priceTextMesh;
        [SerializeField]
        private SimpleBtn closeBtn;

        protected override void OnEnable()
        {
            base.OnEnable();
            headerTextMesh.setText(TextPresets.Get(TextPresets.Carbon_pack));
            NativeSDK.StoreSendCallbackEvent += unlockButtons;
            NativeSDK.LoadStoreContent();
            NativeSDK.ShopPriceWasLoaded += priceUpdate;
            buyButton.OnButtonClick += buyPack;
            closeBtn.OnButtonClick += closeDialog;
            priceUpdate();
        }

        protected override void OnDisable()
        {
            NativeSDK.StoreSendCallbackEvent -= unlockButtons;
            NativeSDK.ShopPriceWasLoaded -= priceUpdate;
            buyButton.OnButtonClick -= buyPack;
            closeBtn.OnButtonClick -= closeDialog;
        }

        public override void ResetSubWinOfPlanes()
        {
            base.ResetSubWinOfPlanes();
            if (gameObject.activeSelf)
                CloseSplash();
        }

        /// <summary>
        /// The buy button is hidden until the store answers, so one purchase runs at a time.
        /// </summary>
        private void buyPack(object sender)
        {
            buyButton.gameObject.SetActive(false);
            CoreDataShop.Purchases[SplashCarbonPack.PackPurchaseType].PurchaseAction();
        }

        private void unlockButtons()
        {
            buyButton.gameObject.SetActive(true);
        }

        private void priceUpdate()
        {
            priceTextMesh.setText(PackPurchaseInfo.GetPrice(SplashCarbonPack.PackPurchaseType));
        }

        private void closeDialog(object sender)
        {
            CloseSplash();
        }
    }
}
