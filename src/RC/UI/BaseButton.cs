using System;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Base of the game's buttons. Listens to the tk2dUIItem on the same object while enabled, so a
    /// disabled button ignores taps. A click plays clickType and raises OnButtonClick(this);
    /// subclasses change that by overriding the down/up/click hooks.
    /// </summary>
    [RequireComponent(typeof(tk2dUIItem))]
    public class BaseButton : MonoBehaviour
    {
        [SerializeField] protected tk2dSprite btnFirstSprite;
        [SerializeField] protected tk2dSprite btnSecondSprite;

        public Action<object> OnButtonClick = sender => { };

        private AudioManager.ClipNameID clickTypeCache = AudioManager.ClipNameID.Click_base;
        public AudioManager.ClipNameID clickType
        {
            get { return clickTypeCache; }
            set { clickTypeCache = value; }
        }

        private tk2dUIItem uiItemCache;
        protected tk2dUIItem uiItem
        {
            get
            {
                if (uiItemCache == null)
                    uiItemCache = GetComponent<tk2dUIItem>();
                return uiItemCache;
            }
        }

        private void OnEnable()
        {
            uiItem.OnDown += itemDown;
            uiItem.OnUp += itemUp;
            uiItem.OnClick += itemClick;
        }

        private void OnDisable()
        {
            uiItem.OnDown -= itemDown;
            uiItem.OnUp -= itemUp;
            uiItem.OnClick -= itemClick;
        }

        protected virtual void Start() { }

        protected virtual void Update() { }

        protected virtual void onBtnDown(tk2dUIItem item) { }

        protected virtual void onBtnUp(tk2dUIItem item) { }

        protected virtual void onBtnClick(tk2dUIItem item)
        {
            sendOnButtonClickEvent(this);
        }

        protected void sendOnButtonClickEvent(object sender)
        {
            OnButtonClick(sender);
        }

        private void itemDown() { onBtnDown(uiItem); }

        private void itemUp() { onBtnUp(uiItem); }

        /// <summary>
        /// The sound belongs to the tap itself, so it plays once even when a subclass sends the
        /// event from another hook or with another sender.
        /// </summary>
        private void itemClick()
        {
            AudioManager.PlayFx(clickType);
            onBtnClick(uiItem);
        }
    }
}
