using System;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// The race controls (UICarControls): forward, back and turbo are hold buttons raising true on press and false
    /// on release; the jet button fires the jets on its first press (Normal) and drops them on the second (Drop).
    /// The jet button shows only while a turbine is on the rover and the jets were not dropped.
    /// </summary>
    public class CarController : MonoBehaviour
    {
        public enum BtnJetState { Normal, Drop, Used }

        public static Action<bool> ClickBtnForwardEvent = isActive => { };
        public static Action<bool> ClickBtnBackEvent = isActive => { };
        public static Action<bool> ClickBtnTurboEvent = isActive => { };
        public static Action<bool, BtnJetState> ClickBtnJetEvent = (isActive, state) => { };

        public static BtnJetState btnJetState = BtnJetState.Normal;

        [SerializeField] private tk2dUIItem btnForward;
        [SerializeField] private tk2dUIItem btnBack;
        [SerializeField] private tk2dUIItem btnTurbo;
        [SerializeField] private tk2dUIItem btnJet;

        private bool jetReleasePending;

        private void OnEnable()
        {
            if (!CoreData.CurrentLevel.turboIsActivated)
                btnJetState = BtnJetState.Normal;

            btnForward.OnDown += forwardDown;
            btnForward.OnUp += forwardUp;
            btnBack.OnDown += backDown;
            btnBack.OnUp += backUp;
            btnTurbo.OnDown += turboDown;
            btnTurbo.OnUp += turboUp;
            btnJet.OnDown += jetDown;
            btnJet.OnUp += jetUp;
            updateJetButton();
        }

        private void OnDisable()
        {
            btnForward.OnDown -= forwardDown;
            btnForward.OnUp -= forwardUp;
            btnBack.OnDown -= backDown;
            btnBack.OnUp -= backUp;
            btnTurbo.OnDown -= turboDown;
            btnTurbo.OnUp -= turboUp;
            btnJet.OnDown -= jetDown;
            btnJet.OnUp -= jetUp;

            // Hidden controls release every held button, so the rover does not keep driving.
            forwardUp();
            backUp();
            turboUp();
        }

        private void Update()
        {
            // The jet release is raised one frame late, so even a short tap reaches a physics step while pressed.
            if (jetReleasePending)
            {
                jetReleasePending = false;
                ClickBtnJetEvent(false, btnJetState);
            }
            updateJetButton();
        }

        private void updateJetButton()
        {
            bool visible = btnJetState != BtnJetState.Used && RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.turbine) > 0;
            if (btnJet.gameObject.activeSelf != visible)
                btnJet.gameObject.SetActive(visible);
        }

        private void forwardDown() { ClickBtnForwardEvent(true); }
        private void forwardUp() { ClickBtnForwardEvent(false); }
        private void backDown() { ClickBtnBackEvent(true); }
        private void backUp() { ClickBtnBackEvent(false); }
        private void turboDown() { ClickBtnTurboEvent(true); }
        private void turboUp() { ClickBtnTurboEvent(false); }

        private void jetDown()
        {
            BtnJetState pressed = btnJetState;
            if (pressed == BtnJetState.Normal)
            {
                CoreData.CurrentLevel.turboIsActivated = true;
                btnJetState = BtnJetState.Drop;
            }
            else if (pressed == BtnJetState.Drop)
            {
                btnJetState = BtnJetState.Used;
            }
            else
            {
                return;
            }
            ClickBtnJetEvent(true, pressed);
        }

        private void jetUp()
        {
            jetReleasePending = true;
        }
    }
}
