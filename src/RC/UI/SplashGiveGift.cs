/*
 * Shows the reward popup for a special event. On enable it fills the title, message, gift icon and
 * money text from the current level's special event. On close it hands out the gift and settles
 * the token balance. The content is filled only while the game mode is SpecialEvent and a level
 * and event are present; otherwise the fields keep whatever was set before.
 */
using UnityEngine;
using RC.DataItem;
using RC.Currency;

namespace RC.UI
{
    public class SplashGiveGift : SplashBase
    {
        [SerializeField]
        private ShadowTextMesh headLabelMesh;
        [SerializeField]
        private tk2dTextMesh messageText;
        [SerializeField]
        private tk2dTextMesh moneyText;
        [SerializeField]
        private tk2dSprite giftIcon;
        [SerializeField]
        private SimpleBtn btnTakeIt;
        /// <summary>
        /// Last event passed to configurateSplashContent. CloseSplash gives this event's gift, and
        /// the value stays set across openings.
        /// </summary>
        private SpecialEventItem eventItemCached;

        public SplashGiveGift() { }
        protected override void Awake()
        {
            base.Awake();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Empty overrides: the base OnDestroy and Start are not called for this splash.
        /// </summary>
        protected override void OnDestroy()
        {
        }

        protected override void Start()
        {
        }

        protected override void OnEnable()
        {
            // Content is refreshed on each opening, before the take button is wired.
            configurateSplashContent();
            this.btnTakeIt.OnButtonClick += btnTakeItClick;
        }
        protected override void OnDisable()
        {
            this.btnTakeIt.OnButtonClick -= btnTakeItClick;
        }
        public override void CloseSplash()
        {
            if (eventItemCached != null)
            {
                // Order on close: the gift is given first. Then the whole token balance is passed
                // to BuyItem with reason buy_gift and token currency is disabled. Only after that
                // does the base close run.
                eventItemCached.EventGift.GiveGift();
            }
            CurrencyManager.BuyItem(CurrencyManager.GetCurrency(CurrencyType.TOKENS).BalanceItem, CurrencyManager.REASON_OF_CHANGE.buy_gift);
            CurrencyManager.GetCurrency(CurrencyType.TOKENS).DisableCurrency();
 
            base.CloseSplash();
        }

        private void configurateSplashContent()
        {
            if (CoreData.gameMode.Id != CoreData.GameModeId.SpecialEvent || CoreData.CurrentLevel == null || CoreData.CurrentLevel.SpecialEvent == null)
            {
                return;
            }

            configurateSplashContent(CoreData.CurrentLevel.SpecialEvent);

        }

        public void configurateSplashContent(SpecialEventItem eventItem)
        {
            eventItemCached = eventItem;
            this.headLabelMesh.setText(TextPresets.Get(TextPresets.Congratulations));
            this.messageText.text = TextPresets.Get(eventItem.CongratulationsText);
            this.messageText.Commit();
            // Only the first sprite ID is shown. With an empty list the icon keeps its current
            // sprite.
            if (eventItem.EventGift.GetGiftSpritesIDs().Count > 0)
            {
                giftIcon.SetSprite(eventItem.EventGift.GetGiftSpritesIDs()[0]);    
            }
            moneyText.text = "+" + eventItem.EventGift.GiftMoney.FormattedValue;
            moneyText.Commit();
        }

        private void btnTakeItClick(object sender)
        {
            CloseSplash();
        }
    }
}
