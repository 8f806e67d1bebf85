/*
 * Shows one challenge game mode as a tappable panel with background, icon, title, description and
 * progress text, and walks it through lock states. The private status property is the state
 * machine. Each assignment refreshes the lock icon, fade and progress text, and on a real change
 * it swaps the touch handlers and plane animation calls for the new state. A ready panel unlocks
 * on tap, plays the unlock animation and becomes UNLOCKED when it completes. An unlocked panel
 * presses and releases with the touch and opens the tiers page for its game mode on click.
 */
using RC;
using RC.Level;
using RC.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
namespace TORDATOR
{
    public class ChallengeTypePlane : BasePlane
    {
        /// <summary>
        /// Awake overwrites this, so with several panels Instance refers to whichever ran Awake
        /// last.
        /// </summary>
        private static ChallengeTypePlane _instance;
        public static ChallengeTypePlane Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ChallengeTypePlane>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Starts as an empty handler, so it can be invoked without a null check.
        /// </summary>
        public System.Action<RC.GameModeChallenges> OnPanelClick = (a) => { return; };

        [SerializeField]
        private tk2dSprite lockIcon;
        [SerializeField]
        private tk2dSprite fade;
        [SerializeField]
        private tk2dSprite title;
        [SerializeField]
        private tk2dSprite icon;
        [SerializeField]
        private ShadowTextMesh infoText;
        [SerializeField]
        private ShadowTextMesh progressText;
        [SerializeField]
        private PlaneAnimation planeAnimation;
        [SerializeField]
        private DOEOpeningClosing openCloseAnimation;
        private tk2dUIItem item;

        #region Properties
        private RC.GameModeChallenges gameMode;
        private int rankToUnlock;

        private PlaneAnimation.Status statusCache;
        /// <summary>
        /// Visuals refresh on every assignment, even when the value is unchanged. LOCKED shows the
        /// unlock-rank text with NUM replaced by rankToUnlock, UNLOCKED shows completed over total
        /// levels such as 7/30, and any other state keeps the lock icon and fade but shows the
        /// progress count.
        /// </summary>
        private PlaneAnimation.Status status
        {
            get
            {
                return statusCache;
            }
            set
            {
                switch (value)
                {
                    case PlaneAnimation.Status.LOCKED:
                        lockIcon.gameObject.SetActive(true);
                        fade.gameObject.SetActive(true);
                        progressText.setText(TextPresets.Get(TextPresets.Unlocked_on_rank).Replace(TextPresets.NUM, rankToUnlock.ToString()));
                        break;
                    case PlaneAnimation.Status.UNLOCKED:
                        lockIcon.gameObject.SetActive(false);
                        fade.gameObject.SetActive(false);
                        progressText.setText(TextPresets.Get(TextPresets.PROGRESS_N_PERSENT) + ": " + gameMode.ChallengeData.CompletedCount + "/" + gameMode.ChallengeData.LevelsStatus.Length);
                        break;
                    default:
                        lockIcon.gameObject.SetActive(true);
                        fade.gameObject.SetActive(true);
                        progressText.setText(TextPresets.Get(TextPresets.Progress) + ": " + gameMode.ChallengeData.CompletedCount + "/" + gameMode.ChallengeData.LevelsStatus.Length); 
                        break;
                }

                // For the same status only texts and icons refresh, so handlers are never
                // subscribed twice.
                if (statusCache == value)
                    return;
                // Handlers of the old state are detached before the new ones are attached;
                // otherwise one tap could fire handlers of both states.
                switch (statusCache)
                {
                    case PlaneAnimation.Status.UNLOCKED:
                        item.OnDown -= downPanel;
                        item.OnUp -= upPanel;
                        item.OnClick -= clikPanel;
                        break;
                    case PlaneAnimation.Status.READY_TO_BE_UNLOCKED:
                        item.OnClick -= unlocking;
                        // Leaving the ready or unlocking state resets the plane animation.
                        planeAnimation.Reset();
                        break;
                    case PlaneAnimation.Status.UNLOCKING:
                        planeAnimation.Reset();
                        break;
                    default:
                        break;
                }

                statusCache = value;

                switch (statusCache)
                {
                    case PlaneAnimation.Status.READY_TO_BE_UNLOCKED:
                        item.OnClick += unlocking;
                        planeAnimation.ReadySync();
                        break;
                    case PlaneAnimation.Status.UNLOCKING:
                        // onCompleteUnlocking removes itself from OnComplete, so each unlock run
                        // adds and removes exactly one handler.
                        planeAnimation.OnComplete += onCompleteUnlocking;
                        planeAnimation.Unlock();
                        break;
                    case PlaneAnimation.Status.UNLOCKED:
                        item.OnDown += downPanel;
                        item.OnUp += upPanel;
                        item.OnClick += clikPanel;
                        // Records in PlayerPrefs, under a key built from the challenge name, that
                        // this challenge was unlocked.
                        PlayerPrefs.SetInt("TierWasUnlocked_" + gameMode.ChallengeName, 1);
                        break;
                    default:
                        break;
                }
                
            }
        }
        #endregion

        private void Awake()
        {
            _instance = this;
            // The status setter subscribes to this item's events, so Awake has to run before any
            // status change.
            item = GetComponent<tk2dUIItem>();
        }

        private void OnDisable()
        {
            // Dropping back to LOCKED on disable detaches the touch handlers and resets the
            // animation of a ready or unlocking panel.
            status = PlaneAnimation.Status.LOCKED;
        }

        /// <summary>
        /// Only Moons maps to a game mode; any other type leaves gameMode unchanged and, on a fresh
        /// panel, returns before touching the visuals. Sprite names are a prefix plus the challenge
        /// name, such as "background_" + name, and the description text key is built by appending
        /// the name. rankToUnlock becomes 0, so the locked text shows rank 0.
        /// </summary>
        public void SetContent(Level.LevelType type)
        {
            switch (type)
            {
                case Level.LevelType.Moons:
                    gameMode = CoreData.GameModes.Moon;
                    break;
            }
            if (gameMode == null)
                return;
            string challengeName = gameMode.ChallengeName;
            backgroundSprite.SetSprite("background_" + challengeName);
            icon.SetSprite(  "planet_" + challengeName);
            title.SetSprite( "title_"  + challengeName);
            rankToUnlock = 0;
            infoText.setText(TextPresets.Get(TextPresets.Description_of_challenge + challengeName));
        }

        public override void OnEnter()
        {
            openCloseAnimation.Open();
        }

        public override void OnExit()
        {
            openCloseAnimation.Close();
        }

        #region Reaction to touch
        private void unlocking()
        {
            status = PlaneAnimation.Status.UNLOCKING;
        }

        private void onCompleteUnlocking()
        {
            planeAnimation.OnComplete -= onCompleteUnlocking;
            status = PlaneAnimation.Status.UNLOCKED;
        }

        private void downPanel()
        {
            planeAnimation.Down();

        }

        private void upPanel()
        {
            planeAnimation.Up();
        }
        private void clikPanel()
        {
            // The tier generator gets this game mode before the page switch, so the tiers page
            // shows this challenge's tiers.
            ChallengeTierGenerator.Instance.UpdateContent(gameMode);
            PageController.MoveToPageFunc(Pages.Instance.TiersOfChallengesMenu);
        }
        #endregion
    }
}
