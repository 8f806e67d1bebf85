/*
 * Base panel for menus. It relays its tk2dUIItem's down and up events to inspector UnityEvents and
 * plays the base click sound on click. It also opens or closes its DOEOpeningClosing when entered
 * or exited through the RC.UI.BasePlane overrides. Subclasses that extend OnEnable and OnDisable
 * call these base versions, as MainMenuPlane does.
 */
using System;
using RC;
using UnityEngine;
using UnityEngine.Events;

namespace TORDATOR {
    /// <summary>
    /// Plain holder for a plane's content, with its colors and position stored as ints.
    /// </summary>
    internal class InfoOfPlane {
        public string NameOfGame;
        public string Info;
        public string SpriteName;
        public int TextСontourColor;
        public int TextGradientColor;
        public Action OnClick;
        public int Position;
    }

    [RequireComponent(typeof(tk2dUIItem))]
    public class RC2StandartPlane : RC.UI.BasePlane {
        [Header("RC2StandartPlane")]
        [SerializeField]
        protected float border;

        [SerializeField]
        protected DOEOpeningClosing openCloseAnimation;

        [SerializeField]
        protected UnityEvent onUp;

        [SerializeField]
        protected UnityEvent onDown;

        [SerializeField]
        protected tk2dUIItem item;

        public override float Border {
            get { return border; }
        }

        private AudioManager.ClipNameID clickTypeCache = AudioManager.ClipNameID.Click_base;

        public AudioManager.ClipNameID clickType {
            get { return clickTypeCache; }
            set { clickTypeCache = value; }
        }

        protected virtual void Awake() {
            // Falls back to the component that RequireComponent ensures is present when the field
            // is left empty in the inspector.
            if (item == null) {
                item = GetComponent<tk2dUIItem>();
            }
        }

        protected virtual void OnEnable() {
            // Handlers are attached only while the plane is enabled and removed in OnDisable, so a
            // disabled plane does not respond to input.
            item.OnDown += onDownAction;
            item.OnUp += onUpAction;
            item.OnClick += onClickAction;
        }

        protected virtual void OnDisable() {
            item.OnDown -= onDownAction;
            item.OnUp -= onUpAction;
            item.OnClick -= onClickAction;
        }

        public override void OnEnter() {
            openCloseAnimation.Open();
        }

        public override void OnExit() {
            openCloseAnimation.Close();
        }

        private void onDownAction() {
            onDown.Invoke();
        }

        private void onUpAction() {
            onUp.Invoke();
        }

        private void onClickAction() {
            // Plays Click_base on every click.
            AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);
        }
    }
}
