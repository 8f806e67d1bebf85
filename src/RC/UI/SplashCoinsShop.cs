/*
 * Coin shop screen: each time it is enabled it asks the native SDK for store content, lays out one
 * PlaneGetCoins card per available purchase in a horizontal scroll area, and wires each card's
 * click to start its purchase. Store prices arrive through NativeSDK.ShopPriceWasLoaded; they are
 * written onto the coin cards and cached by purchase type, so a later rebuild shows them again. A
 * finished purchase that is no longer available triggers a full rebuild. The ad-free hint is
 * hidden once a saved receipt index or a main-data counter is positive. Every subscription made in
 * OnEnable or during a rebuild is removed in OnDisable or clearShopContent.
 */
namespace RC.UI
{
    using RC;
    using RC.DataItem.Purchase;
    using RC.SDK;
    using RC.UI;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class SplashCoinsShop : SplashBase
    {
        [SerializeField] private PlaneGetCoins planeGetCoinsPref;
        [SerializeField] private Transform trAnchorLoverLeft;
        [SerializeField] private Transform trAnchorMiddleLeft;
        [SerializeField] private Transform trAnchorUpperCenter;
        [SerializeField] private Transform trAnchorUpperRight;
        [SerializeField] private Transform trScrollingContent;
        [SerializeField] private Transform trScrollingContentOffset;
        [SerializeField] private tk2dUIScrollableArea scrollableAreaController;
        [SerializeField] private BoxCollider scrollAreaCollider;
        [SerializeField] private tk2dUIItem btnReturn;
        [SerializeField] private SimpleBtn btnRestorePurchase;
        [SerializeField] private ShadowTextMesh adFreeTextMesh;
        [SerializeField] private GameObject adFreeBlock;

        private GameObject objectForReturn;
        /// <summary>
        /// Purchase types that may appear; the list is sorted in place before each rebuild, so the
        /// on-screen order follows the enum order.
        /// </summary>
        private List<CoreDataShop.PurchaseType> purchasesType = new List<CoreDataShop.PurchaseType> { CoreDataShop.PurchaseType.TOKENS_10, CoreDataShop.PurchaseType.WATCH_VIDEO, CoreDataShop.PurchaseType.FACEBOOK_LIKE, CoreDataShop.PurchaseType.COINS_PACK_1, CoreDataShop.PurchaseType.COINS_PACK_2, CoreDataShop.PurchaseType.COINS_PACK_3, CoreDataShop.PurchaseType.COINS_PACK_4, CoreDataShop.PurchaseType.COINS_PACK_5 };
        private List<PlaneGetCoins> allPlane = new List<PlaneGetCoins>();
        /// <summary>
        /// Last known store price per purchase type, kept across rebuilds because SetContent resets
        /// each card's price text.
        /// </summary>
        private Dictionary<CoreDataShop.PurchaseType, string> savedPrices = new Dictionary<CoreDataShop.PurchaseType, string>();

        private float scrollingContentOffset = 2.1f;

        protected override void Awake()
        {
            base.Awake();
            // The screen starts hidden and is shown by enabling its GameObject.
            gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            NativeSDK.LoadStoreContent();
            btnReturn.OnRelease += returnBtnClick;
            btnRestorePurchase.OnButtonClick += btnRestorePurchaseClick;
            // Layout is measured from the prefab before any card is created, so it does not depend
            // on existing cards.
            configurateDefaultPositionOfElement();
            instantiateShopContent();
            NativeSDK.ShopPriceWasLoaded += shopPriceWasLoadedAction;

            if (NativeStore.Instance != null)
            {
                NativeStore.Instance.ContentWasProvided += contentWasProvidedAction;
            }

            // Prices are written from the SDK right away, and again whenever ShopPriceWasLoaded
            // fires.
            priceUpdate();
            updateAdFreeTextMeshLabel();
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void OnDisable()
        {
            btnReturn.OnRelease -= returnBtnClick;
            btnRestorePurchase.OnButtonClick -= btnRestorePurchaseClick;

            // Cards stay alive while the screen is disabled; only their handlers are removed here,
            // and the next OnEnable destroys and rebuilds them.
            foreach (var plane in allPlane)
            {
                plane.btnClick -= buyAction;
                plane.PurchaseInfo.onComplete -= completePurchase;
            }

            NativeSDK.ShopPriceWasLoaded -= shopPriceWasLoadedAction;

            if (NativeStore.Instance != null)
            {
                NativeStore.Instance.ContentWasProvided -= contentWasProvidedAction;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void configurateDefaultPositionOfElement()
        {
            // Shifts the content by half a card plus one border; with Width 4 and Border 0.2 this
            // is 2.2, which puts the first card's left edge one border in from the origin.
            scrollingContentOffset = planeGetCoinsPref.Width / 2 + planeGetCoinsPref.Border;
            trScrollingContentOffset.localPosition = Vector3.right * scrollingContentOffset;

            // The collider is one screen wide in world units (pixels divided by zoom times pixels
            // per meter), as tall as a card and 0.05 deep.
            scrollAreaCollider.size = new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), planeGetCoinsPref.Height, 0.05f);
            scrollAreaCollider.center = new Vector3(-trAnchorMiddleLeft.localPosition.x, scrollAreaCollider.center.y, scrollAreaCollider.center.z);
        }

        private void clearShopContent()
        {
            foreach (var plane in allPlane)
            {
                // Destroyed cards compare equal to null in Unity, so they are skipped; the list is
                // cleared anyway.
                if (plane != null)
                {
                    // The PurchaseInfo objects outlive the cards, so the handler must come off
                    // before the card is destroyed.
                    plane.PurchaseInfo.onComplete -= completePurchase;
                    plane.btnClick -= buyAction;
                    Destroy(plane.gameObject);
                }
            }

            allPlane.Clear();
        }

        private PlaneGetCoins instantiateNewCoinsPlane(int position)
        {
            var newPlane = Instantiate(planeGetCoinsPref);

            newPlane.transform.parent = trScrollingContent;
            // Cards sit side by side, one TotalWidth apart; with Width 4 and Border 0.2 the card
            // at position 2 is at x = 8.4.
            newPlane.transform.localPosition = new Vector3(position * (newPlane.Width + newPlane.Border), 0, 0);

            newPlane.btnClick += buyAction;

            this.allPlane.Add(newPlane);

            return newPlane;
        }

        private void ChangedLanguage(LanguageCode code)
        {
            instantiateShopContent();
        }

        /// <summary>
        /// Rebuilds every card. Only available purchases get a card, and the counter advances only
        /// for those, so a hidden purchase leaves no gap.
        /// </summary>
        private void instantiateShopContent()
        {
            clearShopContent();

            int counter = 0;
            purchasesType.Sort();
            foreach (var purchaseType in purchasesType)
            {
                var purchase = CoreDataShop.Purchases[purchaseType];
                if (purchase.Available())
                {
                    var plane = instantiateNewCoinsPlane(counter++);
                    plane.SetContent(purchase);

                    // A price cached from an earlier load replaces the preset text that SetContent
                    // just wrote.
                    if (savedPrices.ContainsKey(purchaseType))
                    {
                        plane.UpdateRealMoney(savedPrices[purchaseType]);
                    }

                    // Added once per build; clearShopContent and OnDisable remove it again, so it
                    // never stacks on the shared info.
                    purchase.onComplete += completePurchase;
                }
            }

            // Content length is the cards' total widths plus one leading border; 3 cards of Width
            // 4 give 3 × 4.2 + 0.2 = 12.8.
            var totalWidth = counter * planeGetCoinsPref.TotalWidth + planeGetCoinsPref.Border;
            scrollableAreaController.VisibleAreaLength = CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor);
            scrollableAreaController.ContentLength = totalWidth;
        }

        private void shopPriceWasLoadedAction()
        {
            priceUpdate();
        }

        private void contentWasProvidedAction(CoreDataShop.PurchaseType purchaseType)
        {
            updateAdFreeTextMeshLabel();
        }

        private void priceUpdate()
        {
            foreach (var plane in allPlane)
            {
                // Only coin purchases have a store product id, so other cards keep their preset
                // text.
                if (plane.PurchaseInfo is CoinsPurchaseInfo)
                {
                    var purchase = plane.PurchaseInfo as CoinsPurchaseInfo;
                    var price = NativeSDK.GetFormattedPriceByProductID(purchase.ProductID);
                    savedPrices[purchase.PurchaseType] = price;
                    plane.UpdateRealMoney(price);
                }
            }
        }

        public void ReturnedSplash(GameObject go)
        {
            objectForReturn = go;
        }

        private void buyAction(object sender, EventArgs e)
        {
            // Safe to cast because PlaneGetCoins raises btnClick with itself as sender.
            var plane = (PlaneGetCoins)sender;

            Debug.Log("button clicked " + plane.PurchaseInfo.PurchaseType);

            plane.PurchaseInfo.PurchaseAction();
        }

        private void completePurchase(object sender, EventArgs e)
        {
            var purchase = sender as PurchaseInfo;
            // Rebuilds only when the purchase has become unavailable, which removes its card and
            // closes up the row.
            if (purchase != null && !purchase.Available())
            {
                instantiateShopContent();
            }
        }

        private void btnRestorePurchaseClick(object sender)
        {
            Debug.Log("click on restore purchase button");

            NativeSDK.ResoreContent();
        }

        private void returnBtnClick()
        {
            // Calls the base version directly, so it does not loop back into the override below.
            base.menuUIItemClick();

            if (objectForReturn != null)
            {
                objectForReturn.SetActive(true);
                // The stored object is brought back only once and then cleared.
                objectForReturn = null;
            }
        }

        /// <summary>
        /// Any base menu action on this screen goes through the return path, so the stored object
        /// is restored as well.
        /// </summary>
        protected override void menuUIItemClick()
        {
            returnBtnClick();
        }

        private void updateAdFreeTextMeshLabel()
        {
            if (adFreeTextMesh == null)
            {
                return;
            }

            // The hint shows only while both the saved receipt index and the main-data counter are
            // zero.
            if (PlayerPrefs.GetInt("TransactionReceiptIndex", 0) > 0 || CoreData.MainData.SeqiAP > 0)
            {
                adFreeTextMesh.gameObject.SetActive(false);
            }
            else
            {
                adFreeTextMesh.setText(TextPresets.Get(TextPresets.Adfree_with_every_purchase));
                adFreeTextMesh.gameObject.SetActive(true);
            }

            if (adFreeBlock == null)
            {
                return;
            }

            if (PlayerPrefs.GetInt("TransactionReceiptIndex", 0) > 0 || CoreData.MainData.SeqiAP > 0)
            {
                adFreeBlock.SetActive(false);
            }
            else
            {
                adFreeBlock.SetActive(true);
            }
        }
    }
}
