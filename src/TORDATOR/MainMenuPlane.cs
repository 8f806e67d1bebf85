/*
 * A main-menu tile for one game. SetContent sets its object name, background sprite, title and
 * info colors and its click action. A click on the tk2dUIItem runs that action 0.1 s later through
 * RC2Utill.WaitAndInvokeAction.
 */
using System;
using UnityEngine;

namespace TORDATOR
{

    [AddComponentMenu("TORDATOR/MainMenu/MainMenuPlane")]
    public class MainMenuPlane : RC2StandartPlane {

        [Header("MainMenuPlane")]
        [SerializeField]
        private ShadowTextMesh titleText;

        [SerializeField]
        public ShadowTextMesh InfoText;

        private Action onClick;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            // Added after the base class has hooked down, up and click, so the base click sound
            // still plays as well.
            item.OnClick += click;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            item.OnClick -= click;
        }

        public void SetContent(string nameOfGame, string spriteName, Color textСontourColor, Color textGradientColor, Action onClick) {
            // Renames the GameObject itself to the game's name.
            this.name = nameOfGame;
            backgroundSprite.SetSprite(spriteName);
            titleText.ShadowMesh.color = textСontourColor;
            titleText.MainMesh.color2 = textGradientColor;
	        InfoText.ShadowMesh.color = textСontourColor;
	        InfoText.MainMesh.color2 = textGradientColor;
            this.onClick = onClick;
            titleText.setText(nameOfGame);
        }

        public void SetInfoText(string info)
        {
            // A null info string is shown as empty text.
            if (info == null)
            {
                InfoText.setText(string.Empty);
            }
            else
            {
                InfoText.setText(info);
            }
        }
        
        private void click()
        {
            RC2Utill.WaitAndInvokeAction(this, .1f, onClick);
        }
    }


}
