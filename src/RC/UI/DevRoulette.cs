/*
 * Developer panel for spins: it can add spins and pick a delay for the next spin, with the delay
 * index stored in PlayerPrefs and converted to seconds on a stepped scale. The index, its cache
 * and its change event are static, so every panel shares them, and each change redraws the label
 * of any enabled panel. Apply turns the chosen delay into an absolute time in SpinsTimes, which is
 * saved as text in PlayerPrefs and parsed back lazily. OnEnable and OnDisable must be paired,
 * because they add and remove the same handlers.
 */
namespace RC.UI
{
    using System;
    using UnityEngine;

    [Serializable]
    public class DevRoulette
    {
        const string DevNextSpinKey       = "DevNextSpinKey";
        const string spinTimePlayerPrefsKey = "spinTimePlayerPrefsKey";
        const float  sec_per_minut        = 60.0f;
        const float  sec_per_fiveMinut    = 5.0f * sec_per_minut;
        const float  sec_per_halfHour     = sec_per_minut * 30.0f;
        const float  sec_per_day          = sec_per_halfHour * 2.0f * 24.0f;
        const int    day_by_halfHour      = 48;
        const int    halfHour_by_fiveMinuts = 6;
        const int    fiveMinut_by_minut   = 5;
        /// <summary>
        /// Highest index on the scale: 48 + 4 + 5 = 57, which works out to 48 half-hours, or one
        /// day, in NextSpinSeconds.
        /// </summary>
        const int    MAX_NEXT_SPIN        = day_by_halfHour + (fiveMinut_by_minut - 1) + (halfHour_by_fiveMinuts - 1);
            
        [SerializeField] private SimpleBtn    nextSpinDownBtn;
        [SerializeField] private SimpleBtn    nextSpinUpBtn;
        [SerializeField] private tk2dTextMesh nextSpinText;
        [SerializeField] private SimpleBtn    applyBtn;
        [SerializeField] private SimpleBtn    add1Spin;
        [SerializeField] private SimpleBtn    add100Spin;

        public void OnEnable()
        {
            nextSpinDownBtn.OnButtonClick += nextSpinDownBtnClick;
            nextSpinUpBtn.OnButtonClick += nextSpinUpBtnClick;
            applyBtn.OnButtonClick += applyBtnClick;
            add1Spin.OnButtonClick += add1SpinClick;
            add100Spin.OnButtonClick += add100SpinClick;
            // The label follows every index change while the panel is enabled, and it is filled
            // once right away.
            onNextSpinChanged += updateText;
            updateText();
        }

        public void OnDisable()
        {
            nextSpinDownBtn.OnButtonClick -= nextSpinDownBtnClick;
            nextSpinUpBtn.OnButtonClick -= nextSpinUpBtnClick;
            applyBtn.OnButtonClick -= applyBtnClick;
            add1Spin.OnButtonClick -= add1SpinClick;
            add100Spin.OnButtonClick -= add100SpinClick;
            onNextSpinChanged -= updateText;
        }

        private void add1SpinClick(object obj)
        {
            CoreData.SpinsAvailable++;
        }

        private void add100SpinClick(object obj)
        {
            CoreData.SpinsAvailable += 100;
        }

        private void nextSpinDownBtnClick(object obj)
        {
            nextSpin--;
        }

        private void nextSpinUpBtnClick(object obj)
        {
            nextSpin++;
        }

        /// <summary>
        /// A delay of zero means off, so the saved spin time is cleared instead of being set to the
        /// current time.
        /// </summary>
        private void applyBtnClick(object obj)
        {
            float nextSpinSeconds = NextSpinSeconds;
            if (nextSpinSeconds > 0)
            {
                SpinsTimes = DateTime.Now.AddSeconds(nextSpinSeconds);
            }
            else
            {
                SpinsTimes = null;
            }
        }

        /// <summary>
        /// Turns the index into seconds on a stepped scale. Index 0 is off (0 s) and 1 to 5 are
        /// whole minutes. Index 6 drops by 4 to 2, giving 2 × 300 = 600 s, and index 10 gives 6 ×
        /// 300 = 1800 s. Index 11 drops by 4 and then by 5 to 2, giving 2 × 1800 = 3600 s, and
        /// index 57 reaches 48 × 1800 = 86400 s.
        /// </summary>
        public static float NextSpinSeconds
        {
            get
            {
                float i = nextSpin;

                if (i == 0)
                {
                    return 0;
                }

                if (i <= fiveMinut_by_minut)
                {
                    return sec_per_minut * i;
                }

                // Moves past the minute steps so the next range starts at 2, which keeps 5 minutes
                // from repeating the value of index 5.
                i -= fiveMinut_by_minut - 1.0f;

                if (i <= halfHour_by_fiveMinuts)
                {
                    return sec_per_fiveMinut * i;
                }

                i -= halfHour_by_fiveMinuts - 1.0f;

                return sec_per_halfHour * i;
            }
        }

        private void updateText()
        {
            float nextSpinSeconds = NextSpinSeconds;

            if (nextSpinSeconds <= 0)
            {
                nextSpinText.text = "off";
            }
            else
            {
                nextSpinText.text = TextFormatter.FormatTimeHhmmss(NextSpinSeconds);
            }            
        }

        private static DateTime? spinsTimes = null;
        
        /// <summary>
        /// Loaded from PlayerPrefs only while the cached value is null. If the saved text is
        /// missing or fails to parse, the error is logged, the value stays null and the next read
        /// tries again. Setting null deletes the saved key.
        /// </summary>
        public static DateTime? SpinsTimes
        {
            get
            {
                if (spinsTimes == null)
                {
                    string dateTimeString = PlayerPrefs.GetString(spinTimePlayerPrefsKey, string.Empty);

                    try
                    {
                        if (dateTimeString != null && dateTimeString.Length > 0)
                        {
                            spinsTimes = DateTime.Parse(dateTimeString);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }

                return spinsTimes;
            }
            set
            {
                spinsTimes = value;

                if (spinsTimes.HasValue)
                {
                    // Written with DateTime.ToString and read back with DateTime.Parse in the
                    // getter.
                    PlayerPrefs.SetString(spinTimePlayerPrefsKey, spinsTimes.Value.ToString());
                }
                else
                {
                    PlayerPrefs.DeleteKey(spinTimePlayerPrefsKey);
                }
            }
        }

        /// <summary>
        /// -1 marks the value as not yet read from PlayerPrefs; any stored value is 0 or more
        /// because the setter clamps it.
        /// </summary>
        private static int nextSpinCache = -1;
        private static Action onNextSpinChanged = () => { };

        private static int nextSpin
        {
            get
            {
                if (nextSpinCache < 0)
                {
                    nextSpinCache = PlayerPrefs.GetInt(DevNextSpinKey, 0);
                }
                return nextSpinCache;
            }
            set
            {
                // Clamped to 0..57, so the down button stops at off and the up button stops at one
                // day.
                nextSpinCache = Mathf.Clamp(value, 0, MAX_NEXT_SPIN);
                PlayerPrefs.SetInt(DevNextSpinKey, nextSpin);
                // Raised after saving, so a listener that reads NextSpinSeconds sees the new
                // index.
                onNextSpinChanged();
            }
        }
    }
}
