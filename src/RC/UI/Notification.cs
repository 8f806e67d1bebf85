/*
 * Developer panel for local notifications: prev and next cycle through four preset alarm delays in
 * seconds, and test schedules a notification whose text and id are "Test" plus the selected index.
 * Cancel removes the notification built from the currently selected index, so it only reaches a
 * test sent while that same index was selected. OnEnable wires the buttons and shows the first
 * selection, and OnDisable unwires them.
 */
namespace RC.UI
{
    using RC.SDK;
    using System;
    using UnityEngine;

    [Serializable]
    class Notification
    {
        [SerializeField] private SimpleBtn    idPrevButton;
        [SerializeField] private SimpleBtn    idNextButton;
        [SerializeField] private tk2dTextMesh text;
        [SerializeField] private SimpleBtn    test;
        [SerializeField] private SimpleBtn    cancellNotificationBtn;
        [SerializeField] private SimpleBtn    cancellAllNotificationBtn;

        private int   index;
        private float currentAlarmTime;
        private int currentIndex;
        private float[] alarmTimes = new[] { 5.0f, 10.0f, 30.0f, 60.0f };

        public void OnEnable()
        {
            idPrevButton.OnButtonClick += prev;
            idNextButton.OnButtonClick += next;
            test.OnButtonClick += testClick;
            cancellNotificationBtn.OnButtonClick += cancellNotifClick;
            cancellAllNotificationBtn.OnButtonClick += cancellAllNotifClick;
            updateData();
        }

        public void OnDisable()
        {
            idPrevButton.OnButtonClick -= prev;
            idNextButton.OnButtonClick -= next;
            test.OnButtonClick -= testClick;
            cancellNotificationBtn.OnButtonClick -= cancellNotifClick;
            cancellAllNotificationBtn.OnButtonClick -= cancellAllNotifClick;
        }

        private void updateData()
        {
            // The C# remainder keeps the sign, so -1 stays -1 here and the next step adds the
            // length, giving 3, the last entry; 4 wraps to 0.
            currentIndex %= alarmTimes.Length;

            if (currentIndex < 0)
            {
                currentIndex += alarmTimes.Length;
            }

            currentAlarmTime = alarmTimes[currentIndex];
            text.text = TextFormatter.FormatTimeHhmmss(currentAlarmTime);
        }

        /// <summary>
        /// The same string is passed as both the text and the id, which is what lets cancel rebuild
        /// the id from the index alone.
        /// </summary>
        private void testNotification(string text, double alertTime)
        {
            NotificationManager.SetOnesNotification(text, text, alertTime);
        }

        private void testClick(object obj = null)
        {
            testNotification("Test" + currentIndex, currentAlarmTime);
            index++;
        }

        private void cancellNotifClick(object obj = null)
        {
            NotificationManager.CancelNotificationBuId("Test" + currentIndex);
        }

        private void cancellAllNotifClick(object obj = null)
        {
            // Cancels all notifications through the Android manager, not only the test ones.
            AndroidNotificationManager.CancelAll();
        }

        private void prev(object obj = null)
        {
            currentIndex--;
            updateData();
        }

        private void next(object obj = null)
        {
            currentIndex++;
            updateData();
        }
    }
}
