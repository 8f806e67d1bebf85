using System;
using UnityEngine;
using RC.DataItem;

namespace RC.UI
{
    /// <summary>
    /// In-game button of an active special event: its icon and the time left to the event's end.
    /// It hides itself when the event is over; a tap runs the event's timer-button action.
    /// </summary>
    public class BtnSpecialEventTimer : BaseButton
    {
        [SerializeField] ShadowTextMesh timerTextMesh;
        [SerializeField] tk2dSprite iconEvent;

        SpecialEventItem specialEvent;

        protected override void Update()
        {
            base.Update();
            updateTimer();
        }

        public void SetContent(SpecialEventItem specialEvent)
        {
            this.specialEvent = specialEvent;
            iconEvent.SetSprite(specialEvent.IconID);
            updateTimer();
        }

        protected override void onBtnClick(tk2dUIItem item)
        {
            base.onBtnClick(item);
            if (specialEvent != null && specialEvent.OnSpecialEventTimerButtonClick != null)
                specialEvent.OnSpecialEventTimerButtonClick(specialEvent);
        }

        private void updateTimer()
        {
            if (specialEvent == null)
                return;
            TimeSpan left = specialEvent.EndTime - NTP.Instance.DateNow;
            if (left.TotalSeconds > 0)
            {
                string text = TextFormatter.FormatTimeHhmmss(left);
                if (!text.Equals(timerTextMesh.text))
                    timerTextMesh.setText(text);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
