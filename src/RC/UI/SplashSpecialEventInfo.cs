/*
 * Splash that shows a countdown for either a SpecialEventItem or a GameEvent. Each SetContent
 * overload picks one source, clears the other and draws the timer at once. Update then refreshes
 * the timer every frame for whichever source is set. The splash closes itself when time runs out
 * or the close button is pressed. The button handler is attached on enable and detached on
 * disable.
 */
using System;
using UnityEngine;
using RC.DataItem;

namespace RC.UI
{
    public class SplashSpecialEventInfo : SplashBase
    {
        [SerializeField] private tk2dSprite backgroundSprite;
        [SerializeField] private ShadowTextMesh labelTextMesh;
        [SerializeField] private tk2dTextMesh annotationTextMesh;
        [SerializeField] private ShadowTextMesh timerTextMesh;
        [SerializeField] private SimpleBtn closeButton;

        private SpecialEventItem specialEventItem;
        private GameEvent gameEvent;

        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            // Starts hidden; the splash becomes visible only when it is enabled elsewhere.
            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            moveSplashToDefPosition();
            // Paired with the removal in OnDisable, so each enable cycle holds exactly one
            // subscription.
            closeButton.OnButtonClick += onCloseButtonClick;
        }

        /// <summary>
        /// Because each SetContent nulls the other field, at most one timer branch runs per frame.
        /// </summary>
        protected override void Update()
        {
            if (specialEventItem != null)
            {
                updateTimerSpecialEvent();
            }
            else if (gameEvent != null)
            {
                updateTimerGameEvent();
            }
        }

        protected override void OnDisable()
        {
            closeButton.OnButtonClick -= onCloseButtonClick;
        }
        #endregion

        #region Public Methods
        public void SetContent(SpecialEventItem specialEvent, int backgroundSpriteID, string headText, string annotationText)
        {
            specialEventItem = specialEvent;
            gameEvent = null;
            backgroundSprite.SetSprite(backgroundSpriteID);
            labelTextMesh.setText(TextPresets.Get(headText));
            annotationTextMesh.text = TextPresets.Get(annotationText);
            // Drawn immediately so the first visible frame does not show stale timer text.
            updateTimerSpecialEvent();
        }

        public void SetContent(GameEvent gameEvent)
        {
            this.gameEvent = gameEvent;
            specialEventItem = null;
            // Unlike the other overload, this leaves the background sprite unchanged.
            labelTextMesh.setText(TextPresets.Get(TextPresets.Event));
            annotationTextMesh.text = TextPresets.Get(this.gameEvent.DescriptionCode);
            updateTimerGameEvent();
        }
        #endregion

        #region Callbacks
        private void onCloseButtonClick(object sender)
        {
            CloseSplash();
        }
        #endregion

        #region timer callbacks
        private void updateTimerSpecialEvent()
        {
            TimeSpan currentTime = specialEventItem.EndTime - DateTime.Now;
            if (currentTime.TotalSeconds > 0) {
                string textTime = TextFormatter.FormatTimeHhmmss(currentTime);
                // The text is reset only when the formatted value changes, which at hh:mm:ss
                // resolution is about once a second rather than every frame.
                if (textTime != timerTextMesh.text) {
                    timerTextMesh.setText(textTime);
                }
            } else {
                // Once the end time has passed, the splash closes on the next update.
                CloseSplash();
            }
        }

        private void updateTimerGameEvent()
        {
            // Event start is midnight of DayActivated in the current month, or in the previous
            // month when DayActivated is later than today.
            DateTime today = DateTime.Today;
            DateTime dt = new DateTime(today.Year, today.Month, 1);
            if (gameEvent.DayActivated > today.Day)
            {
                dt = dt.AddMonths(-1);
            }
            // Example: today is 5 March and DayActivated is 20; since 20 > 5, dt becomes 1
            // February plus 19 days, giving 20 February. With DayActivated 3 it becomes 1 March
            // plus 2 days, giving 3 March. A day past the month's length rolls forward, so 31
            // after a 28-day February gives 3 March.
            dt = dt.AddDays(gameEvent.DayActivated - 1);
            // The event end is that start plus Duration.
            dt = dt.Add(gameEvent.Duration);
            // Remaining time is measured against local time, matching the DateTime.Today used for
            // the start.
            TimeSpan currentTime = dt - DateTime.Now;
            if (currentTime.TotalSeconds > 0)
            {
                string textTime = TextFormatter.FormatTimeHhmmss(currentTime);
                if (!textTime.Equals(timerTextMesh.text))
                {
                    timerTextMesh.setText(textTime);
                }
            }
            else
            {
                CloseSplash();
            }
        }
        #endregion
    }
}
