/*
 * Popup whose only behavior is closing when its close button is clicked. The two SetContent
 * overloads accept an event but do nothing with it, and Update is overridden with an empty body.
 */
using UnityEngine;
using RC.DataItem;

namespace RC.UI
{
    public class SplashGarage : SplashBase
    {
        [SerializeField]
        private SimpleBtn closeButton;

        protected override void OnEnable()
        {
            // Added on enable and removed on disable, so the handler is attached once per showing.
            closeButton.OnButtonClick += onCloseButtonClick;
        }

        protected override void Update()
        {

        }

        protected override void OnDisable()
        {
            closeButton.OnButtonClick -= onCloseButtonClick;
        }

        public void SetContent(SpecialEventItem specialEvent)
        {
        }

        public void SetContent(GameEvent gameEvent)
        {
        }

        private void onCloseButtonClick(object sender)
        {
            this.CloseSplash();
        }
    }
}
