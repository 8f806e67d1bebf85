/*
 * Drives one card of the coin shop: SetContent copies a PurchaseInfo's amount, button text,
 * annotation, icon, most-popular flag and currency background onto the card's meshes and sprites.
 * It then subscribes to that info's onUpdate, so any later change to the info redraws the card
 * through SetContent again. A press on the card's button is re-raised through btnClick with the
 * card itself as sender, which lets a listener read the card's PurchaseInfo. The card keeps at
 * most one info subscription at a time and drops it when it is destroyed.
 */
namespace RC
{
    using RC.Currency;
    using RC.DataItem.Purchase;
    using RC.UI;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class PlaneGetCoins : BasePlane
    {
        [SerializeField] private ShadowTextMesh gameCoinsMesh;
        [SerializeField] private tk2dSprite iconSprite;
        [SerializeField] private tk2dSprite mostPopularLabelSprite;
        [SerializeField] private tk2dSprite newItemSprite;
        [SerializeField] private tk2dTextMesh annotationMesh;
        [SerializeField] private tk2dTextMesh underbuttonText;
        [SerializeField] private SimpleBtn button;
        [SerializeField] private VisibleAlerter visibleAlerter;
        [SerializeField] private ShadowTextMesh realMoneyMesh;

        /// <summary>
        /// The info currently shown; the onUpdate subscription is tied to this exact object, so it
        /// is swapped only inside SetContent.
        /// </summary>
        private PurchaseInfo purchaseInfoCache = null;

        private bool btnIsActive = true;

        /// <summary>
        /// Maps a currency to a background sprite id; for example a COINS pack gets sprite 104, and
        /// a currency missing from this table keeps whatever background the card already has.
        /// </summary>
        private Dictionary<CurrencyType, int> currencyBackgroundSprites = new Dictionary<CurrencyType, int> { { CurrencyType.TOKENS, 540 }, { CurrencyType.COINS, 104 } };
        
        /// <summary>
        /// Starts as an empty lambda so the button can raise it without a null check when nobody
        /// listens.
        /// </summary>
        public EventHandler btnClick = (sender, e) => { };

        public PurchaseInfo PurchaseInfo
        {
            get
            {
                return this.purchaseInfoCache;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Both handlers are removed here so a destroyed card is no longer reachable from the
            // button or from a shared PurchaseInfo.
            button.OnButtonClick -= buttonClick;

            if (purchaseInfoCache != null)
            {
                purchaseInfoCache.onUpdate -= onPurchaseInfoUpdated;
            }
        }

        protected override void Start()
        {
            base.Start();
            button.OnButtonClick += buttonClick;
        }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Also called by the shop with a store price once one is known, replacing the preset
        /// button text that SetContent writes.
        /// </summary>
        public void UpdateRealMoney(string realMoney)
        {
            realMoneyMesh.setText(realMoney);
        }

        /// <summary>
        /// The argument must not be null, because its fields are read straight after caching.
        /// Calling this again for the same info is harmless: the old handler is removed before the
        /// new one is added, so onUpdate never holds two copies.
        /// </summary>
        public void SetContent(PurchaseInfo purchaseInfo)
        {
            if (purchaseInfoCache != null)
            {
                purchaseInfoCache.onUpdate -= onPurchaseInfoUpdated;
            }

            this.purchaseInfoCache = purchaseInfo;

            var gameCoinsValue = PurchaseInfo.GameCoins.FormattedValue;
            gameCoinsMesh.setText(gameCoinsValue);

            // Resets the price line to the preset button text, so a price set earlier through
            // UpdateRealMoney is lost on every refresh until someone sets it again.
            UpdateRealMoney(TextPresets.Get(PurchaseInfo.ButtonTextCode));
            mostPopularLabelSprite.gameObject.SetActive(PurchaseInfo.PurchaseType == CoreDataShop.MostPopularCointPack);
            annotationMesh.text = TextPresets.Get(PurchaseInfo.AnnotationCode);

            iconSprite.SetSprite(PurchaseInfo.SpriteName);

            // Only coin-type purchases carry a currency, so other purchase kinds skip the
            // background change.
            if (purchaseInfo is CoinsPurchaseInfo)
            {
                var coinsPurchase = purchaseInfo as CoinsPurchaseInfo;
                var currencyType = coinsPurchase.GameCoins.CurrencyType;

                if (currencyBackgroundSprites.ContainsKey(currencyType))
                {
                    SetBackground(currencyBackgroundSprites[currencyType]);
                }
            }

            // Subscribed last, after all fields are filled, so a redraw can only start from a
            // fully set card.
            purchaseInfoCache.onUpdate += onPurchaseInfoUpdated;
        }

        private void buttonClick(object sender)
        {
            if (btnIsActive)
            {
                // The card passes itself as sender, and listeners cast the sender back to this
                // class.
                btnClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Redraws when the shared info reports a change; a sender of another type is ignored.
        /// </summary>
        private void onPurchaseInfoUpdated(object sender, EventArgs e)
        {
            var purchase = sender as PurchaseInfo;

            if (purchase != null)
            {
                SetContent(purchase);
            }
        }
    }
}
