/*
 * Two-step rating prompt window, kept as a static instance. The first page asks whether the player
 * likes the game. The Great button switches to a review page and the improvements button to a
 * feedback page; both pages reuse the same two answer buttons with different handlers. Every
 * answer that ends the prompt sets the racing counter to -1, and each close through CloseSplash
 * also increments the count of closings. OnEnable resets the window to the first page, and
 * OnDisable removes all handlers.
 */
using RC.Currency;
using UnityEngine;
using Object = UnityEngine.Object;
using RC.SDK;

namespace RC.UI
{
    public class RateMe : BaseWindow
    {
        [SerializeField] private SimpleBtn btn_I_Do;
        [SerializeField] private SimpleBtn btn_I_dont_mind;
        [SerializeField] private SimpleBtn btn_Great;
        [SerializeField] private SimpleBtn btn_NeedImprovements;

        [SerializeField] private tk2dTextMesh messageTextCaption;
        [SerializeField] private tk2dTextMesh messageText;

        private static RateMe instanceCache;

        public static RateMe instance
        {
            get { return instanceCache; }
        }

        protected override void Awake()
        {
            base.Awake();
            // The first instance to wake becomes the shared one; the window then starts hidden
            // until it is opened.
            if (instanceCache == null)
            {
                instanceCache = gameObject.GetComponent<RateMe>();
            }
            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            btn_Great.OnButtonClick += clickBtn_GreatAction;
            btn_NeedImprovements.OnButtonClick += clickBtn_NeedImprovementsAction;
            // Resetting here means the window starts from the first question each time it is
            // enabled, whatever page it was left on.
            SetLikeTheGameContent();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            btn_Great.OnButtonClick -= clickBtn_GreatAction;
            btn_NeedImprovements.OnButtonClick -= clickBtn_NeedImprovementsAction;
            // The answer buttons are cleared in full rather than handler by handler, because the
            // handler each one holds depends on the page last shown.
            btn_I_Do.UnsubscribeAll();
            btn_I_dont_mind.UnsubscribeAll();
        }

        private RateMe()
        {
        }

        //------------------------------------------------------------------------
        protected override void menuUIItemClick()
        {
            //BaseWindow override
        }
        //------------------------------------------------------------------------
        public override void CloseSplash()
        {
            //BaseWindow override
            base.CloseSplash();
            // Incremented on every close through this method, including the close after declining
            // and the close after opening feedback.
            CoreData.MainData.CountOfClosingRateMeSplash++;
        }
        //------------------------------------------------------------------------
        private void dontRateAction(object sender)
        {
            CloseSplash();
            CoreData.MainData.CountOfRacing = -1;
        }

        //------------------------------------------------------------------------
        private void rateAppAction(object sender)
        {
            // Closes through closeWindowAction rather than CloseSplash, then opens the rating URL
            // taken from the presets.
            closeWindowAction(sender);
            CoreData.MainData.CountOfRacing = -1;
            Application.OpenURL(URLPresets.GooglePlay_Rate_RoverCraft);
        }
        //------------------------------------------------------------------------
        private void clickBtn_NeedImprovementsAction(object sender)
        {
            SetFeedBackContent();
        }

        private void clickBtn_GreatAction(object sender)
        {
            SetReviewContent();
        }
        //------------------------------------------------------------------------

        ////////////////////////////////////////////////////////////////////////
        //
        //          I M P L    C O N T E N T   M E T H O D S
        //
        ////////////////////////////////////////////////////////////////////////


        /// <summary>
        /// Shows the rate me box.
        /// </summary>
        public void showRateMeBox()
        {
            OpenSplash();
            SetLikeTheGameContent();
        }


        private void SetLikeTheGameContent()
        {
            messageTextCaption.text = TextPresets.Get(TextPresets.Like_the_game);
            messageText.text = TextPresets.Get(TextPresets.Please_give_easy_answer);

            btn_NeedImprovements.gameObject.SetActive(true);
            btn_Great.gameObject.SetActive(true);
            btn_I_Do.gameObject.SetActive(false);
            btn_I_dont_mind.gameObject.SetActive(false);
        }

        private void SetReviewContent()
        {
            messageTextCaption.text = TextPresets.Get(TextPresets.Review);
            messageText.text = TextPresets.Get(TextPresets.Do_you_mind_writing_review_GooglePlay);

            btn_NeedImprovements.gameObject.SetActive(false);
            btn_Great.gameObject.SetActive(false);
            btn_I_Do.gameObject.SetActive(true);
            btn_I_dont_mind.gameObject.SetActive(true);
            // Clearing before adding keeps one handler per button even when pages are shown
            // repeatedly; on this page I_dont_mind opens the rating link and I_Do closes without
            // rating.
            btn_I_Do.UnsubscribeAll();
            btn_I_dont_mind.UnsubscribeAll();

            btn_I_dont_mind.OnButtonClick += rateAppAction;
            btn_I_Do.OnButtonClick += dontRateAction;
        }

        private void SetFeedBackContent()
        {
            messageTextCaption.text = TextPresets.Get(TextPresets.Feedback);
            messageText.text = TextPresets.Get(TextPresets.Do_you_mind_writing_a_short_feedback);
            btn_NeedImprovements.gameObject.SetActive(false);
            btn_Great.gameObject.SetActive(false);
            btn_I_Do.gameObject.SetActive(true);
            btn_I_dont_mind.gameObject.SetActive(true);
            btn_I_Do.UnsubscribeAll();
            btn_I_dont_mind.UnsubscribeAll();

            // On the feedback page, I_dont_mind opens the support conversation with a coin reward,
            // and I_Do again closes without giving feedback.
            btn_I_dont_mind.OnButtonClick += OpenHelpShift;
            btn_I_Do.OnButtonClick += dontRateAction;
        }

        ////////////////////////////////////////////////////////////////////////
        //
        //          H E L P S H I F T  C O N T E N T  M E T H O D S
        //
        ////////////////////////////////////////////////////////////////////////

        private void OpenHelpShift(object sender)
        {
            // The 250-coin reward is added before the conversation opens and the window closes;
            // the currency change is tagged with the rate_me reason.
            AddMoneyToPlayer();
            HelpshiftSDK.ShowConversation();
            CloseSplash();
            CoreData.MainData.CountOfRacing = -1;
        }

        private void AddMoneyToPlayer()
        {
            var currencyToAdd = new CurrencyItem(250, CurrencyType.COINS);
            CurrencyManager.AddMoney(currencyToAdd, CurrencyManager.REASON_OF_CHANGE.rate_me);
        }
    }
}
