using RC.DataItem.Purchase;
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Store offer for the carbon pack (carbon parts and outfit). The remote config option
    /// IapCarbonpackOptions (1 to 4) picks which of the four carbon products is sold. A tap hides the
    /// buy button until the store answers, so one purchase runs at a time.
    /// </summary>
    public class SplashCarbonPack : SplashForPack
    {
        [SerializeField]
        private SimpleBtn buyButton;
        [SerializeField]
        private ShadowTextMesh priceTextMesh;
        [SerializeField]
        private SimpleBtn closeBtn;

        /// <summary>
        /// Option 1 is CARBONPACK1 and so on; the four products follow each other in the enum.
        /// </summary>
        public static CoreDataShop.PurchaseType PackPurchaseType
        {
            get
            {
                int option = Mathf.Clamp(CoreDataShop.IapCarbonpackOptions, 1, 4);
                return (CoreDataShop.PurchaseType)((int)CoreDataShop.PurchaseType.CARBONPACK1 + option - 1);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            NativeSDK.StoreSendCallbackEvent += unlockButtons;
            NativeSDK.LoadStoreContent();
            NativeSDK.ShopPriceWasLoaded += priceUpdate;
            buyButton.OnButtonClick += buyPack;
            closeBtn.OnButtonClick += closePack;
            priceUpdate();
        }

        protected override void OnDisable()
        {
            NativeSDK.StoreSendCallbackEvent -= unlockButtons;
            NativeSDK.ShopPriceWasLoaded -= priceUpdate;
            buyButton.OnButtonClick -= buyPack;
            closeBtn.OnButtonClick -= closePack;
        }

        private void buyPack(object sender)
        {
            buyButton.gameObject.SetActive(false);
            CoreDataShop.Purchases[PackPurchaseType].PurchaseAction();
        }

        private void closePack(object sender)
        {
            CloseSplash();
        }

        private void unlockButtons()
        {
            buyButton.gameObject.SetActive(true);
        }

        private void priceUpdate()
        {
            priceTextMesh.setText(PackPurchaseInfo.GetPrice(PackPurchaseType));
        }
    }
}
