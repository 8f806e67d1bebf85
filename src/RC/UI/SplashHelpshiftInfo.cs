/*
 * Info splash with one OK button that closes it; the click handler is attached only while the
 * splash is enabled.
 */
using UnityEngine;

namespace RC.UI
{
    public class SplashHelpshiftInfo : SplashBase
    {
        [SerializeField]
        private SimpleBtn btnOK;

        public SplashHelpshiftInfo() { }

        /// <summary>
        /// Does not call base.OnEnable.
        /// </summary>
        protected override void OnEnable()
        {
            this.btnOK.OnButtonClick += this.clickOkBtnAction;
        }

        protected override void OnDisable()
        {
            this.btnOK.OnButtonClick -= this.clickOkBtnAction;
        }
        private void clickOkBtnAction(object sender)
        {
            CloseSplash();
        }
    }
}
