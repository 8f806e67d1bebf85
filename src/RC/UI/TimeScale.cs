/*
 * Developer panel that changes the global game time scale in steps of 0.1 and shows the current
 * value. The down button only lowers the scale while it is above 0.15, so 0.2 goes to 0.1 and then
 * stays there; up has no upper limit. Handlers are wired in OnEnable and removed in OnDisable.
 */
namespace RC.UI
{
    using System;
    using UnityEngine;

    [Serializable]
    class TimeScale
    {
        const float INACCURACY = 0.05f;
        const float DELTA_TIME_SCALE = 0.1f;

        [SerializeField] private SimpleBtn    TimeScaleDown;
        [SerializeField] private SimpleBtn    TimeScaleUp;
        [SerializeField] private tk2dTextMesh TimeScaleText;

        /// <summary>
        /// Static flag shared by all panels, read whenever the label is redrawn.
        /// </summary>
        private static bool saveTimeScaleCache = false;
        public static bool SaveTimeScale
        {
            get
            {
                return saveTimeScaleCache;
            }
            set
            {
                saveTimeScaleCache = value;
                float timeScale = -1.0f;

                if (value)
                {
                    timeScale = CoreDataOptions.GameTimeScale;
                }
            }
        }

        public void OnEnable()
        {
            TimeScaleDown.OnButtonClick += downClick;
            TimeScaleUp.OnButtonClick += upClick;
            updateText();
        }

        public void OnDisable()
        {
            TimeScaleDown.OnButtonClick -= downClick;
            TimeScaleUp.OnButtonClick -= upClick;
        }

        public void LoadTimeScale()
        {
        }

        private void downClick(object obj)
        {
            if (CoreDataOptions.GameTimeScale > 0.15f)
            {
                CoreDataOptions.GameTimeScale -= DELTA_TIME_SCALE;
            }
            updateText();
        }

        private void upClick(object obj)
        {
            CoreDataOptions.GameTimeScale += DELTA_TIME_SCALE;
            updateText();
        }

        private void updateText()
        {
            // The "F" format shows the scale in fixed-point form, such as 1.00.
            TimeScaleText.text = CoreDataOptions.GameTimeScale.ToString("F");

            if (SaveTimeScale)
            {
            }
        }
    }
}
