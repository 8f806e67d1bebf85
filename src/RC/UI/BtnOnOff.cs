/*
 * Two-state toggle button that shows its first sprite when on and its second when off. Every click
 * flips the state, updates the sprites and then raises the normal click event.
 */
namespace RC.UI
{
    using System;
    using UnityEngine;

    public class BtnOnOff : TooltipBtn
    {
        /// <summary>
        /// Starts on, so before any click the first sprite is the one shown.
        /// </summary>
        private bool stateOnCache = true;

        public System.Action<bool> OnStateChanged = state => { };

        public bool stateOn
        {
            get
            {
                return stateOnCache;
            }
            // Each assignment redraws and notifies listeners, even when the new value equals the
            // old one.
            set
            {
                stateOnCache = value;
                setSpriteState();
                OnStateChanged(value);
            }
        }

        protected override void Start()
        {
            base.Start();
            // Syncs the sprites with the cached state once the button starts, before any click.
            setSpriteState();
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void onBtnClick(tk2dUIItem item)
        {
            // The state flips before the click event goes out, so click listeners already see the
            // new value.
            stateOn = !stateOn;
            sendOnButtonClickEvent(gameObject);         
        }

        private void setSpriteState()
        {
            btnFirstSprite.gameObject.SetActive(stateOn);
            btnSecondSprite.gameObject.SetActive(!stateOn);
        }
    }
}
