/*
 * A reusable message box with Yes, No and Ok buttons. The first instance to wake is stored in a
 * static cache as a template and hidden; Instantiate clones that template under a parent at a
 * local position and activates the clone. ShowMessageBox shows or hides buttons from a bit mask,
 * applies optional labels, header, text size and wrap width, sets the message, then opens the
 * window through SplashController when one exists, or else by activating the GameObject. Clicks,
 * subscribed only while enabled, close the window and then run the matching public callback.
 */
using System;
using System.Collections.Generic;
using RC.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RC.UI
{
    public class YesNoMessageBox : BaseWindow
    {
        [SerializeField] private SimpleBtn btnOk;
        [SerializeField] private SimpleBtn btnYes;
        [SerializeField] private SimpleBtn btnNo;
        [SerializeField] private tk2dTextMesh headerText;
        [SerializeField] private tk2dTextMesh messageText;
        [SerializeField] private tk2dTextMesh btnYesText;
        [SerializeField] private tk2dTextMesh btnNoText;
        [SerializeField] private tk2dTextMesh btnOkText;

        /// <summary>
        /// Holds the first instance whose Awake ran and is the template Instantiate clones; it
        /// stays null until then.
        /// </summary>
        private static YesNoMessageBox instanceCache;

        /// <summary>
        /// Keyed only by the single flags Yes, No and Ok, filled in init, so a lookup with YesNo
        /// finds nothing.
        /// </summary>
        private readonly Dictionary<ButtonType, BaseButton> buttons = new Dictionary<ButtonType, BaseButton>();

        private readonly Dictionary<ButtonType, tk2dTextMesh> buttonsTextMesh = new Dictionary<ButtonType, tk2dTextMesh>();

        /// <summary>
        /// Bit flags: YesNo is the mask 3, which selects both Yes and No; Ok takes bit 4.
        /// </summary>
        public enum ButtonType
        {
            Yes = 1,
            No = 2,
            YesNo = Yes | No,
            Ok = 4
        }

        /// <summary>
        /// Each callback starts as an empty delegate, so a click handler can invoke it when nobody
        /// has subscribed.
        /// </summary>
        public Action onOkButtonClick = delegate { };
        public Action onYesButtonClick = delegate { };
        public Action onNoButtonClick = delegate { };
        public Action onCloseButtonClick = delegate { };

        private YesNoMessageBox()
        {
        }

        public string MessageText
        {
            get { return messageText.text; }
            set { setTk2dTextMeshText(messageText, value); }
        }
        public string ButtonYesText
        {
            get { return btnYesText.text; }
            set { setTk2dTextMeshText(btnYesText, value); }
        }
        public string ButtonNoText
        {
            get { return btnNoText.text; }
            set { setTk2dTextMeshText(btnNoText, value); }
        }
        public string ButtonOkText
        {
            get { return btnOkText.text; }
            set { setTk2dTextMeshText(btnOkText, value); }
        }

        public static YesNoMessageBox instance
        {
            get { return instanceCache; }
        }

        /// <summary>
        /// Returns null when no instance has woken yet. The parent is set before localPosition, so
        /// the position is relative to the new parent.
        /// </summary>
        public static YesNoMessageBox Instantiate(Vector3 localPosition, Transform parentTransform = null)
        {
            if (instanceCache != null)
            {
                YesNoMessageBox clone = (YesNoMessageBox) Object.Instantiate(instanceCache);
                clone.transform.parent = parentTransform;
                clone.transform.localPosition = localPosition;
                clone.gameObject.SetActive(true);
                return clone;
            }
            return null;
        }

        /// <summary>
        /// The lookup tables are filled before any ShowMessageBox call can use them, and the box
        /// starts hidden.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            init();
            if (instanceCache == null)
            {
                instanceCache = this;
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Subscribing on enable and unsubscribing on disable keeps exactly one handler per button
        /// across repeated opens and closes.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            btnYes.OnButtonClick += clickYesBtnAction;
            btnNo.OnButtonClick += clickNoBtnAction;
            btnOk.OnButtonClick += clickOkBtnAction;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            btnYes.OnButtonClick -= clickYesBtnAction;
            btnNo.OnButtonClick -= clickNoBtnAction;
            btnOk.OnButtonClick -= clickOkBtnAction;
        }
        
        /// <summary>
        /// Does nothing if already active; with a SplashController present, showing the window is
        /// left to it.
        /// </summary>
        public override void OpenSplash()
        {
            if (!gameObject.activeSelf)
            {
                if (SplashController.Instance != null)
                {
                    SplashController.Instance.RegisterOpenedSplash(this);
                }
                else
                {
                    gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// With a controller, the window is closed by its splashName; without one it is just
        /// deactivated.
        /// </summary>
        public override void CloseSplash()
        {
            if (SplashController.Instance != null)
            {
                SplashController.Instance.CloseSplash(splashName);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void ShowMessageBox(string messageText, int buttonMask, Dictionary<ButtonType,string> buttonsText = null, string _headerText = "", TextMeshConfigurator.TextSize MessageTextSize = TextMeshConfigurator.TextSize.None, int messageWrapSize = -1 )
        {
            // Tests bits 0 to 29 and acts only on those that match a defined single flag (1, 2,
            // 4). For buttonMask 5: Yes shown (5&1=1), No hidden (5&2=0), Ok shown (5&4=4).
            for (int i = 0; i < 30; i++)
            {
                int mask = (1 << i);
                if (Enum.IsDefined(typeof(ButtonType), mask ))
                {
                    setButtonActive((ButtonType)mask, (buttonMask & mask) == mask);
                }
            }
            // Only the labels given are changed; the others keep whatever text they last had.
            if (buttonsText != null)
            {
                foreach (var button in buttonsText.Keys)
                {
                    SetButtonText(button, buttonsText[button]);
                }
            }

            // The header is always overwritten, so the default empty string clears any earlier
            // header.
            headerText.text = _headerText;
            if (MessageTextSize != TextMeshConfigurator.TextSize.None)
            {
                // Expects a TextMeshConfigurator component on the message text object.
                this.messageText.gameObject.GetComponent<TextMeshConfigurator>().textSize = MessageTextSize;
            }
            // A value of -1 keeps the current wrap width; Commit rebuilds the mesh with the new
            // width.
            if (messageWrapSize != -1)
            {
                this.messageText.wordWrapWidth = messageWrapSize;
                this.messageText.Commit();
            }
            ShowMessageBox(messageText);
        }

        public void ShowMessageBox(string messageText)
        {
            MessageText = messageText;
            OpenSplash();
        }

        /// <summary>
        /// Labels set here stay on the text meshes for later shows until they are changed again.
        /// </summary>
        public void ShowMessageBox(string messageText, string buttonOkText)
        {
            ButtonOkText = buttonOkText;
            ShowMessageBox(messageText);
        }

        public void ShowMessageBox(string messageText, string buttonYesText, string buttonNoText)
        {
            ButtonYesText = buttonYesText;
            ButtonNoText = buttonNoText;
            ShowMessageBox(messageText);
        }

        public string GetButtonText(ButtonType buttonType)
        {
            // Returns null for YesNo, since only single-flag keys are stored.
            return buttonsTextMesh.ContainsKey(buttonType) ? buttonsTextMesh[buttonType].text : null;
        }

        public void SetButtonText(ButtonType buttonType, string newText)
        {
            if (buttonsTextMesh.ContainsKey(buttonType))
            {
                setTk2dTextMeshText(buttonsTextMesh[buttonType], newText);
            }
        }

        ////////////////////////////////////////////////////////////////////////

        private void clickYesBtnAction(object sender)
        {
            // The window is closed before the callback runs, so the callback sees it already
            // closing.
            closeWindow();
            onYesButtonClick();
        }

        private void clickNoBtnAction(object sender)
        {
            closeWindow();
            onNoButtonClick();
        }

        private void clickOkBtnAction(object sender)
        {
            closeWindow();
            onOkButtonClick();
        }

        ////////////////////////////////////////////////////////////////////////

        private void setButtonActive(ButtonType buttonType, bool active)
        {
            // Ignores YesNo and any type not registered in init.
            if (buttons.ContainsKey(buttonType))
            {
                buttons[buttonType].gameObject.SetActive(active);
            }
        }

        private void init()
        {
            buttons[ButtonType.Yes] = btnYes;
            buttons[ButtonType.No] = btnNo;
            buttons[ButtonType.Ok] = btnOk;

            buttonsTextMesh[ButtonType.Yes] = btnYesText;
            buttonsTextMesh[ButtonType.No] = btnNoText;
            buttonsTextMesh[ButtonType.Ok] = btnOkText;
        }

        private void closeWindow()
        {
            CloseSplash();
        }

        /// <summary>
        /// A null mesh is skipped, and Commit runs only when the text actually changes, avoiding
        /// needless mesh rebuilds.
        /// </summary>
        private void setTk2dTextMeshText(tk2dTextMesh textMesh, string text)
        {
            if (textMesh == null)
            {
                return;
            }
            if (!textMesh.text.Equals(text))
            {
                textMesh.text = text;
                textMesh.Commit();
            }
        }
    }
}
