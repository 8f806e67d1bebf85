/*
 * Keeps the daily challenge button current, refreshing on enable and then roughly once per second.
 * While the DailyChallengeTimer alarm is active, it shows the timer sprite and the time left in
 * hh:mm:ss. Otherwise it shows the done sprite and the localized label. Instance falls back to a
 * scene search when Awake has not yet stored the component.
 */
using UnityEngine;

using RC.DataItem;
using RC;
using RC.UI;
using TORDATOR;

namespace TORDATOR {
    public class DailyChallengeButtonController : MonoBehaviour {
        private static readonly int DAILY_CHALLENGE_SPRITE_DONE = 38;
        private static readonly int DAILY_CHALLENGE_SPRITE_TIMER = 39;
        private static readonly float UPDATE_TIME = 1f;
        [SerializeField]
        private Transform dailyChallengeButtonTransform;
        [SerializeField]
        private SimpleBtn dailyChallengeButton;
        private static DailyChallengeButtonController _instance = null;
        private float realTimer;

        public static DailyChallengeButtonController Instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<DailyChallengeButtonController>();
                }
                return _instance;
            }
        }

        private void Awake() {
            _instance = this;
        }

        private void OnEnable() {
            // Refreshes at once so the button is correct before the first timed update.
            updateTimerButtonState();
        }

        /// <summary>
        /// Checks before adding, and resets to zero, which drops any excess time. With 0.3 s frames
        /// the values run 0, 0.3, 0.6, 0.9, 1.2, so an update happens about every 1.2 s.
        /// </summary>
        private void Update() {
            if (realTimer >= UPDATE_TIME) {
                realTimer = 0;
                updateTimerButtonState();
            }
            realTimer += Time.deltaTime;
        }

        private void OnDisable() {
          
        }

        private void updateTimerButtonState() {
            if (GlobalTimeCounter.AlarmIsActive("DailyChallengeTimer")) {
                if (dailyChallengeButton.btnFirstSpriteID != DAILY_CHALLENGE_SPRITE_TIMER) {
                    dailyChallengeButton.btnFirstSpriteID = DAILY_CHALLENGE_SPRITE_TIMER;
                }
                dailyChallengeButton.SetText(TextFormatter.FormatTimeHhmmss(GlobalTimeCounter.GetLeftTime("DailyChallengeTimer")));
            } else {
                if (dailyChallengeButton.btnFirstSpriteID != DAILY_CHALLENGE_SPRITE_DONE) {
                    dailyChallengeButton.btnFirstSpriteID = DAILY_CHALLENGE_SPRITE_DONE;
                }
                dailyChallengeButton.SetText(TextPresets.Get(TextPresets.Daily_challenge));
            }
        }
    }
}
