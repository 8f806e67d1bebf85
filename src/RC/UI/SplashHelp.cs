using RC.SDK;
using UnityEngine;

namespace RC.UI
{
    public class SplashHelp : SplashBase
    {
        [SerializeField]
        private SimpleBtn btnFaq;
        [SerializeField]
        private SimpleBtn btnHelpshift;
        [SerializeField]
        private SimpleBtn btnClose;

        public SplashHelp() { }
        protected override void Awake()
        {
            base.Awake();
            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            this.btnFaq.OnButtonClick += onFaqBtnClick;
            this.btnHelpshift.OnButtonClick += onBtnHelpshiftClick;
            this.btnClose.OnButtonClick += tnCloseClick;
        }
        protected override void OnDisable()
        {
            this.btnFaq.OnButtonClick -= onFaqBtnClick;
            this.btnHelpshift.OnButtonClick -= onBtnHelpshiftClick;
            this.btnClose.OnButtonClick -= tnCloseClick;
        }
        
        private void onFaqBtnClick(object sender)
        {
            CloseSplash();
   
#if !UNITY_EDITOR
            // open Faq WebPage
            HelpshiftSDK.ShowFAQ();
#endif
        }

        private void onBtnHelpshiftClick(object sender)
        {
            CloseSplash();
#if !UNITY_EDITOR
            // open Helpshift conversation
            HelpshiftSDK.ShowConversation();
#endif
        }

        private void tnCloseClick(object sender)
        {
            CloseSplash();
        }
    }
}
