/*
 * Button that shows the time left in a game event and opens the event's info splash when tapped. A
 * press counts as a tap only if the pointer moved less than ten units on each axis between press
 * and release, so drags do not open the splash. Update refreshes the countdown every frame once
 * SetContent has supplied an event.
 */
using System;
using RC.DataItem;
using UnityEngine;

namespace RC.UI
{
    public class BtnGameEventTimer : BaseButton
    {
        [SerializeField] ShadowTextMesh timerTextMesh;
        [SerializeField] tk2dSprite iconEvent;
        private const float mouseMoveOffset = 10f;
        bool isClicked;
        Vector3 startClickPosition;

        GameEvent gameEvent;

        protected override void Update()
        {
            base.Update();
            updateTimer();
        }

        public void SetContent (GameEvent gameEvent)
        {
            this.gameEvent = gameEvent;
            iconEvent.SetSprite(this.gameEvent.SpriteBannerID);
            updateTimer();
        }

        protected override void onBtnDown(tk2dUIItem item)
        {
            base.onBtnDown(item);
            startClickPosition = Input.mousePosition;
            isClicked = true;
        }

        protected override void onBtnUp(tk2dUIItem item)
        {
            base.onBtnUp(item);

            if (isClicked)
            {
                // Example: pressed at x 100 and released at x 112 gives a difference of 12, which
                // is not under 10, so no click is sent.
                if (Math.Abs(Input.mousePosition.x - startClickPosition.x) < mouseMoveOffset)
                {
                    if (Math.Abs(Input.mousePosition.y - startClickPosition.y) < mouseMoveOffset)
                    {
                        sendOnButtonClickEvent(this);
                        SplashController.Instance.splashGameEventInfo.OpenSplash();
                        SplashController.Instance.splashGameEventInfo.SetContent(gameEvent);
                    }
                }
            }
            isClicked = false;
        }

        private void updateTimer()
        {
            if (gameEvent != null)
            {
                // Expiry is midnight on the event's activation day in the current month plus its
                // duration; with day 5 and a two-day duration, the event expires at the start of
                // the 7th.
                DateTime ExpirationActivityDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, gameEvent.DayActivated, 00, 00, 00);
                ExpirationActivityDate = ExpirationActivityDate.Add(gameEvent.Duration);

                TimeSpan deltaExpireTime = ExpirationActivityDate - DateTime.Now;

                if (deltaExpireTime.TotalSeconds > 0)
                {
                    string text = TextFormatter.FormatTimeHhmmss(deltaExpireTime);
                    // Sets the text only when the formatted value differs, so the mesh is not
                    // rewritten every frame.
                    if (!text.Equals(timerTextMesh.text))
                    {
                        timerTextMesh.setText(text);
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
