/*
 * Shows a modal message, either a prompt to get more currency with an action button or plain text,
 * opened and closed through SplashController when one exists. The first MessageBox to wake is kept
 * as a static template and hidden. Instantiate clones that template, and instance returns it for
 * callers that reuse the single box. Each showMessageBox overload sets the button's visibility and
 * the text, then calls OpenSplash. The button handler is attached in OnEnable and detached in
 * OnDisable, so it is live only while the box is shown.
 */
using UnityEngine;
using System;
using RC.Currency;

namespace RC.UI
{
    public class MessageBox : BaseWindow
    {
        #region Serialize Field Region

        [SerializeField]
        private SimpleBtn btnGetCoins;
        [SerializeField]
        private tk2dTextMesh messageText;
        [SerializeField]
        private tk2dTextMesh btnText;

        #endregion
        /// <summary>
        /// Holds the first MessageBox whose Awake ran. Later Awake calls leave it unchanged because
        /// of the null check there.
        /// </summary>
        private static MessageBox instanceCache;
        private MessageBox() { }
        public static MessageBox instance
        {
            get
            {
                return instanceCache;
            }
        }
        /// <summary>
        /// Instaniates this instance.
        /// </summary>
        public static MessageBox Instantiate(Vector3 localPosition, Transform parentTransform = null)
        {
            // Returns null until some MessageBox has run Awake and filled the template.
            if (instanceCache != null)
            {
                MessageBox newMsgBox = UnityEngine.Object.Instantiate<MessageBox>(instanceCache);
                newMsgBox.transform.parent = parentTransform;
                newMsgBox.transform.localPosition = localPosition;
                // Switched on here because the template may be inactive after being hidden in its
                // own Awake.
                newMsgBox.gameObject.SetActive(true);
                return newMsgBox;
            }
            return null;
        }

        protected override void Awake()
        {
            base.Awake();
            if (instanceCache == null)
            {
                instanceCache = gameObject.GetComponent<MessageBox>();
            }
            // Starts hidden until a showMessageBox call opens it.
            gameObject.SetActive(false);
        }

        #region Unity event function region
        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribing here and unsubscribing in OnDisable keeps one handler attached across
            // repeated open and close cycles.
            this.btnGetCoins.OnButtonClick += getCoinsAction;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            this.btnGetCoins.OnButtonClick -= getCoinsAction;
        }
        #endregion

        #region Interface implementation
        private void getCoinsAction(object sender)
        {
            // The button swaps this box for the coin shop: the shop splash is registered with
            // SplashController first, then this box closes.
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashCoinShop);
            CloseSplash();
        }
        #endregion

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="coinsCount">Coins count.</param>
        public void showMessageBox(int coinsCount)
        {
            this.btnGetCoins.gameObject.SetActive(true);
            // Wraps the count as a COINS item and delegates to the item overload, which sets up
            // the button and text.
            showMessageBox(new CurrencyItem(coinsCount, CurrencyType.COINS));
        }

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="item">Item.</param>
        public void showMessageBox(CurrencyItem item)
        {
            this.btnGetCoins.gameObject.SetActive(true);
            // Overwrites item.Money with NeedMoreMoney's result, so the message shows that figure
            // rather than the amount passed in. For example, if it returns 30, NUM in the preset
            // text is replaced by the formatted 30.
            item.Money = CurrencyManager.NeedMoreMoney(item);
            messageText.text = TextPresets.Get(TextPresets.You_need_more_N_to_purchase_this).Replace(TextPresets.NUM, item.FormattedValue);
            messageText.Commit();
            btnText.text = TextPresets.Get(TextPresets.GET) + " " + item.FormattedType;
            OpenSplash();
        }

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="message">Message.</param>
        public void showMessageBox(string message)
        {
            // Plain text has no action, so the button is hidden.
            this.btnGetCoins.gameObject.SetActive(false);
            this.messageText.text = message;
            this.messageText.Commit();
            OpenSplash();
        }

        /// <summary>
        /// Shows the message box with extended button.
        /// </summary>
        /// <param name="message">Message.</param>
        public void showMessageBox(string message, string buttonText)
        {
            // The caller supplies the button label, but a click still runs getCoinsAction and
            // opens the coin shop.
            this.btnGetCoins.gameObject.SetActive(true);
            this.btnText.text = buttonText;
            this.messageText.text = message;
            OpenSplash();
        }

        public override void CloseSplash()
        {
            // Without a SplashController the box is only deactivated.
            if (SplashController.Instance != null)
            {
                SplashController.Instance.CloseSplash(splashName);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
