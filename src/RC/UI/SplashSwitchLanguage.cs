/*
 * Lets the player pick a language from buttons, each paired with a language code in the inspector.
 * While enabled, every button feeds one shared handler, which finds the pressed option by
 * reference.
 */
using System;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Language choice from Settings: one button per language offered. A tap switches the game's
    /// language and closes the screen; texts set later come in the new language.
    /// </summary>
    public class SplashSwitchLanguage : SplashBase
    {
        [Serializable]
        public struct LanguageOption
        {
            public LanguageCode Code;
            public SimpleBtn Button;
        }

        [SerializeField]
        private LanguageOption[] languages = new LanguageOption[0];
        [SerializeField]
        private SimpleBtn closeButton;

        protected override void OnEnable()
        {
            base.OnEnable();
            closeButton.OnButtonClick += closeButtonClick;
            // Removed in the same way in OnDisable, so repeated enables do not stack handlers.
            foreach (LanguageOption option in languages)
            {
                option.Button.OnButtonClick += languageClick;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            closeButton.OnButtonClick -= closeButtonClick;
            foreach (LanguageOption option in languages)
            {
                option.Button.OnButtonClick -= languageClick;
            }
        }

        /// <summary>
        /// Any option whose button is the sender switches the language; the splash closes even when
        /// no option matches.
        /// </summary>
        private void languageClick(object sender)
        {
            foreach (LanguageOption option in languages)
            {
                if (ReferenceEquals(option.Button, sender))
                {
                    Language.SwitchLanguage(option.Code);
                }
            }
            CloseSplash();
        }

        private void closeButtonClick(object sender)
        {
            CloseSplash();
        }
    }
}
