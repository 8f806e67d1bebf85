/*
 * Keeps a menu tile showing the time left in the current tournament, refreshed about once a second
 * and again when the game service connects. Clicking the tile moves to the tournaments launcher
 * page. When no time is left, or the service is not initialised, the icon is hidden and the timer
 * is either hidden or replaced by a wait message while the launcher reloads.
 */
using RC;
using RC.SDK;
using UnityEngine;

namespace TORDATOR
{
    public class TournamentTypePlane : RC2StandartPlane
    {
        [SerializeField]
        private tk2dBaseSprite icon;
        [SerializeField]
        private ShadowTextMesh timer;

        float realTime;

        protected override void OnEnable()
        {
            base.OnEnable();
            getRealTimeLeft();
            item.OnClick += onClick;
            GameCenterSDK.ConnectWasSuccess += getRealTimeLeft;
        }

        /// <summary>
        /// realTime collects frame time. Once it reaches a second the text refreshes and one second
        /// is subtracted, e.g. 0.98 plus a 0.05 frame gives 1.03, a refresh, then 0.03.
        /// </summary>
        protected override void Update()
        {
            if (realTime >= 1)
            {
                getRealTimeLeft();
                realTime -= 1f;
            }
            else
            {
                realTime += Time.deltaTime;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            item.OnClick -= onClick;
            GameCenterSDK.ConnectWasSuccess -= getRealTimeLeft;
        }

        void getRealTimeLeft()
        {
            // -1 stands for an uninitialised service, so that case falls into the same branch as
            // an ended tournament.
            float timeLeft = GameCenterManager.WasInit ? GlobalTimeCounter.GetLeftTime(CoreDataSocial.Tournament.LeftTime) : -1;

            if (timeLeft <= 0)
            {
                var status = TournamentsLauncherMenu.Instance.Status;
                icon.gameObject.SetActive(false);
                if (status == TournamentsLauncherMenu.TournamentsStatus.Unavailable)
                {
                    timer.gameObject.SetActive(false);
                }
                else if (status != TournamentsLauncherMenu.TournamentsStatus.Start)
                {
                    TournamentsLauncherMenu.Instance.UpdateContent();
                    timer.setText(TextPresets.Get(TextPresets.PLEASE_WAIT));
                    timer.transform.localPosition = Vector3.zero;
                }

                return;
            }

            timer.gameObject.SetActive(true);
            icon.gameObject.SetActive(true);
            timer.setText(TextFormatter.FormatTimeHhmmss(timeLeft));
            RC2Utill.PositionIconAndText(refTo: icon, refFrom: timer.MainMesh, anchor: RC2Utill.Anchor.Middle);
        }

        void onClick()
        {
            PageController.MoveToPageFunc(Pages.Instance.TournamentsLauncher);
        }
    }
}
