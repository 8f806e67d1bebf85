/*
 * Runs the tournaments launcher page as a state machine held in Status. Wait loads tournament
 * data; Available shows leaders, the player's place, yesterday's winner, gravity and a countdown;
 * TryPlay reloads the data before Play switches to the game scene in tournament mode; Unavailable
 * shows a blocking screen. The Status setter removes the old state's load handlers, applies the UI
 * change for the listed transition, then subscribes the new state's handlers or starts the next
 * step. Game service connection, app reactivation, the countdown reaching zero and the play button
 * all drive it by setting Status. Leaderboard lines are created once during sequenced
 * initialization and reused on every refresh.
 */
using RC;
using RC.Currency;
using RC.SDK;
using RC.UI;
using System;
using UnityEngine;

namespace TORDATOR
{
    public class TournamentsLauncherMenu : MonoBehaviour
    {
        /// <summary>
        /// Empty delegates let the setter invoke them without a null check.
        /// </summary>
        public Action OnAvailable = () => { };
        public Action OnUnavailable = () => { };

        /// <summary>
        /// The setter handles these transitions: Start, Unavailable, Available or TryPlay to Wait;
        /// Wait or TryPlay to Unavailable; Wait to Available; Available to TryPlay; TryPlay to
        /// Play. Any other transition logs an error.
        /// </summary>
        public enum TournamentsStatus
        {
            Start,
            Wait,
            Unavailable,
            Available,
            TryPlay,
            Play,
        }

        private TournamentsStatus statusCache;
        public TournamentsStatus Status
        {
            get
            {
                return statusCache;
            }
            private set
            {
                // Setting the current value does nothing, so repeated UpdateContent calls during
                // Wait do not restart the load.
                if (statusCache == value)
                {
                    return;
                }

                // Handlers are removed before the new status is stored, so a late load result no
                // longer reaches the handlers of the state that was left.
                switch (statusCache) // - onExit
                {
                    case TournamentsStatus.Wait:
                        SyncManager.TournamentDataLoaded -= WaitAction;
                        SyncManager.TournamentDataLoadFailed -= WaitFailedAction;
                        break;
                    case TournamentsStatus.TryPlay:
                        SyncManager.TournamentDataLoaded -= TryPlayAction;
                        SyncManager.TournamentDataLoadFailed -= TryPlayFailedAction;
                        break;
                }

                TournamentsStatus oldStatus = statusCache;
                statusCache = value;
                // Unity's overloaded comparison is true for a destroyed component. The new status
                // is already stored, but no UI or handlers are touched.
                if (this == null)
                {
                    return;
                }

                if ((oldStatus == TournamentsStatus.Start || (oldStatus == TournamentsStatus.Unavailable || oldStatus == TournamentsStatus.Available || oldStatus == TournamentsStatus.TryPlay)) && value == TournamentsStatus.Wait)
                {
                    playButton.gameObject.SetActive(false);
                    UnavailableScreen.Close();
                    pleasWaitText.gameObject.SetActive(true);
                    hideInfo();
                }
                else if ((oldStatus == TournamentsStatus.Wait || oldStatus == TournamentsStatus.TryPlay) && value == TournamentsStatus.Unavailable)
                {
                    if (gameObject.activeSelf)
                    {
                        UnavailableScreen.Open(this);
                    }
                    pleasWaitText.gameObject.SetActive(false);
                    hideInfo();
                }
                else if (oldStatus == TournamentsStatus.Wait && value == TournamentsStatus.Available)
                {
                    pleasWaitText.gameObject.SetActive(false);
                    playButton.gameObject.SetActive(true);
                    updateInfo();
                }
                else if (oldStatus == TournamentsStatus.Available && value == TournamentsStatus.TryPlay)
                {
                    playButton.gameObject.SetActive(false);
                    pleasWaitText.gameObject.SetActive(true);
                }
                else if (oldStatus == TournamentsStatus.TryPlay && value == TournamentsStatus.Play)
                {
                    //Play
                }
                else
                {
                    // For an unlisted transition the new status stays stored and the old handlers
                    // are already gone, but no UI change or onEnter step runs.
                    Debug.LogError("Not expected transition from " + oldStatus + " to " + value);
                    return;
                }

                // Handlers are subscribed before GetTournamentData, so a result raised during that
                // call still reaches them.
                switch (statusCache) // - onEnter
                {
                    case TournamentsStatus.Wait:
                        SyncManager.TournamentDataLoaded += WaitAction;
                        SyncManager.TournamentDataLoadFailed += WaitFailedAction;
                        if (GameCenterManager.WasInit)
                        {
                            SyncManager.GetTournamentData();
                        }
                        else
                        {
                            // This sets Status again from inside the setter. Wait to Unavailable
                            // is a listed transition, so the inner call removes the handlers just
                            // added, opens the unavailable screen if the page is active, and fires
                            // OnUnavailable.
                            Status = TournamentsStatus.Unavailable;
                        }
                        break;
                    case TournamentsStatus.TryPlay:
                        SyncManager.TournamentDataLoaded += TryPlayAction;
                        SyncManager.TournamentDataLoadFailed += TryPlayFailedAction;
                        if (GameCenterManager.WasInit)
                        {
                            SyncManager.GetTournamentData();
                        }
                        else
                        {
                            Status = TournamentsStatus.Unavailable;
                        }
                        break;
                    case TournamentsStatus.Play:
                        RC.CoreData.gameMode = RC.CoreData.GameModes.Tournament;
                        SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
                        RC2Utill.SetCurrentLevelByMissionId(8000, null);
                        break;
                    case TournamentsStatus.Available:
                        OnAvailable();
                        break;
                    case TournamentsStatus.Unavailable:
                        OnUnavailable();
                        break;
                }
            }
        }

        [SerializeField]
        private Page page;
        [SerializeField]
        private LeaderboardLine prefab;
        [SerializeField]
        private ViewOfRover view;
        /// <summary>
        /// Vertical step between leaderboard lines. Border lines get one extra step of gap after
        /// the leaders.
        /// </summary>
        [SerializeField]
        private float spaceBetweenLines;
        /// <summary>
        /// The width that the winner name and result together must fit in. OnDrawGizmos also draws
        /// it.
        /// </summary>
        [SerializeField]
        private float lastWinnerLineWidth = 6;
        [SerializeField]
        private tk2dTextMesh lastWinnerNameText;
        [SerializeField]
        private tk2dTextMesh lastWinnerResultText;

        [SerializeField]
        private SimpleBtn playButton;
        [SerializeField]
        private tk2dTextMesh pleasWaitText;

        [SerializeField]
        private tk2dSlicedSprite fadeUnavalibleSlicedSprite;
        [SerializeField]
        private tk2dSlicedSprite mdlfadeUnavalibleSlicedSprite;

        [SerializeField, Header("Timer")]
        private tk2dBaseSprite timerIcon;
        [SerializeField]
        private tk2dTextMesh timerValueText;
        [SerializeField, Header("Gravity")]
        private tk2dTextMesh gravityLabelText;
        [SerializeField]
        private tk2dTextMesh gravityValueText;

        private LeaderboardLine[] lines;
        /// <summary>
        /// The number of leaders shown. The lines array holds this many plus three for the player's
        /// own place and its two neighbours.
        /// </summary>
        private const int DEFAULT_COUNT_OF_LEADERS = 3;
        private int countOfLeaders;
        /// <summary>
        /// Lines filled in the current refresh, counting leaders first and then each border line
        /// added. It is also the index of the next free line.
        /// </summary>
        private int countOfUsedLines;

        /// <summary>
        /// hideInfo clears it and updateInfo sets it. Update runs the countdown only while it is
        /// true, and OnEnable checks it before refreshing the countdown.
        /// </summary>
        private bool updateTimer = true;
        private float realTime;

        #region singleton
        private static TournamentsLauncherMenu instanceCache;
        public static TournamentsLauncherMenu Instance
        {
            get
            {
                // Awake fills this cache with itself.
                return RC2Utill.GetInstance(ref instanceCache);
            }
        }
        #endregion

        private void Awake()
        {
            if (fadeUnavalibleSlicedSprite != null)
            {
                // The fade is sized to the screen divided by the camera zoom, rounded up, e.g.
                // 1920 by 1080 at zoom 2 gives 960 by 540. The middle fade gets only the width.
                fadeUnavalibleSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor), Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor));
            }
            if (mdlfadeUnavalibleSlicedSprite != null)
            {
                mdlfadeUnavalibleSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor), mdlfadeUnavalibleSlicedSprite.dimensions.y);
            }

            gameObject.SetActive(false);
            instanceCache = this;

            page.OnComeInStart = inComeInStart;
            page.OnGoOutStart = onGoOutStart;

            // Line creation runs at first priority, so the lines exist before UpdateContent runs
            // at last priority and reaches hideInfo.
            SequenceInitializer.AddInitialization(SequenceInitializer.Priority.first, "TournamentsLauncherMenu.Awake() creatLines", createLines);
            SequenceInitializer.AddInitialization(SequenceInitializer.Priority.last, "TournamentsLauncherMenu.Awake() UpdateContent", UpdateContent);
        }

        private void OnEnable()
        {
            GameCenterSDK.ConnectWasSuccess += GCWasConnectedAction;
            playButton.OnButtonClick += playButtonClick;
            GlobalTimeCounter.OnApplicationActive += onApplicationActive;
            // Only the resting states reload on enable. During Wait or TryPlay a load is already
            // pending, and Available keeps the data it shows.
            if (Status == TournamentsStatus.Start || Status == TournamentsStatus.Unavailable)
            {
                UpdateContent();
            }

            if (updateTimer)
            {
                updateRealTimeLeft();
            }
        }

        private void Update()
        {
            if (!updateTimer)
            {
                return;
            }

            // Refreshes about once per second: realTime gains frame time until it reaches 1, then
            // one second is removed, e.g. 0.97 + 0.06 = 1.03 refreshes and leaves 0.03.
            if (realTime >= 1)
            {
                updateRealTimeLeft();
                realTime -= 1f;
            }
            else
            {
                realTime += Time.deltaTime;
            }
        }

        private void OnDisable()
        {
            GameCenterSDK.ConnectWasSuccess -= GCWasConnectedAction;
            playButton.OnButtonClick -= playButtonClick;
            GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
        }

        /// <summary>
        /// Draws two one-unit vertical lines in the editor, one at the winner name and one
        /// lastWinnerLineWidth to its right. They mark the space the name and result must fit in.
        /// </summary>
        private void OnDrawGizmos()
        {
            Vector3 p0 = lastWinnerNameText.transform.position;
            p0.y += 0.5f;
            Vector3 p1 = p0 + Vector3.down;
            Vector3 size = Vector3.right * lastWinnerLineWidth;
            Gizmos.DrawLine(p0, p1);
            Gizmos.DrawLine(p0 + size, p1 + size);
        }

        /// <summary>
        /// Every refresh goes through Wait, which reloads the tournament data. From Available, the
        /// Wait transition hides the shown info first.
        /// </summary>
        public void UpdateContent()
        {
            Status = TournamentsStatus.Wait;
        }

        /// <summary>
        /// Needs the lines from createLines. It also stops the countdown.
        /// </summary>
        void hideInfo()
        {
            foreach (var line in lines)
            {
                line.gameObject.SetActive(false);
            }
            lastWinnerNameText.gameObject.SetActive(false);
            lastWinnerResultText.gameObject.SetActive(false);
            view.gameObject.SetActive(false);
            gravityLabelText.gameObject.SetActive(false);
            gravityValueText.gameObject.SetActive(false);
            timerIcon.gameObject.SetActive(false);
            timerValueText.gameObject.SetActive(false);
            updateTimer = false;
        }

        /// <summary>
        /// Order matters here. updateLeaders resets countOfUsedLines before updateUserPlace appends
        /// border lines, and updatePositionOfUsedLines lays out only the lines counted.
        /// </summary>
        void updateInfo()
        {
            gravityLabelText.gameObject.SetActive(true);
            gravityValueText.gameObject.SetActive(true);
            timerIcon.gameObject.SetActive(true);
            timerValueText.gameObject.SetActive(true);
            updateTimer = true;
            updateRealTimeLeft();
            updateGravityTexts();
            updateLeaders();
            updateUserPlace();
            updateYesterdayWinner();
            updatePositionOfUsedLines();
        }

        void updateRealTimeLeft()
        {
            // When the countdown ends, UpdateContent reloads. From Available this hides the info
            // and clears updateTimer, which ends the loop.
            float timeLeft = GlobalTimeCounter.GetLeftTime(CoreDataSocial.Tournament.LeftTime);
            if (timeLeft <= 0)
            {
                UpdateContent();
                return;
            }
            timerValueText.text = TextFormatter.FormatTimeHhmmss(timeLeft);
            RC2Utill.PositionIconAndText(refTo: timerIcon, refFrom: timerValueText);
        }

        void updateGravityTexts()
        {
            gravityLabelText.text = TextPresets.Get(TextPresets.GRAVITY) + ':';
            gravityValueText.text = CoreDataSocial.Tournament.GravityForce;
            RC2Utill.PositionTextAndText(refTextTo: gravityLabelText, refTextFrom: gravityValueText);
        }

        void updateLeaders()
        {
            // Shows at most three leaders, and never more than either the name or the record list
            // holds, e.g. 5 names and 2 records give 2 lines.
            countOfLeaders = Mathf.Min(CoreDataSocial.Tournament.LeadersName.Count, CoreDataSocial.Tournament.LeadersRecord.Count, DEFAULT_COUNT_OF_LEADERS);
            countOfUsedLines = countOfLeaders;

            for (int i = 0; i < countOfLeaders; i++)
            {
                LeaderboardLine leaderName = lines[i].SetText(i + 1, CoreDataSocial.Tournament.LeadersName[i], CoreDataSocial.Tournament.LeadersRecord[i] + "M");
                leaderName.gameObject.SetActive(true);
            }
        }

        void updateUserPlace()
        {
            if (!GameCenterManager.WasInit)
                return;

            // -1 means the player has no position. Then all three border positions are at most 0,
            // and addBorderPosition skips each one.
            int userPlace = -1;
            if (CoreDataSocial.Tournament.Position_My != null)
            {
                userPlace = Convert.ToInt32(CoreDataSocial.Tournament.Position_My);
            }
            // The neighbours at userPlace - 1 and + 1 are added around the player's own line,
            // filling free slots in that order.
            addBorderPosition(userPlace - 1, CoreDataSocial.Tournament.Position_DownName, CoreDataSocial.Tournament.Position_DownResult);
            LeaderboardLine Place = addBorderPosition(userPlace, CoreDataSocial.Tournament.Position_MyName, CoreDataSocial.Tournament.Position_MyResult);
            addBorderPosition(userPlace + 1, CoreDataSocial.Tournament.Position_UpName, CoreDataSocial.Tournament.Position_UpResult);

            if (Place == null && userPlace >= 1 && userPlace <= countOfLeaders)
            {
                Place = lines[userPlace - 1];
            }
            if (Place != null)
            {
                Place.SetColor(ColorPresets.LIGHT_GREEN);
            }
        }

        void updateYesterdayWinner()
        {
            if (GameCenterManager.WasInit)
            {
                string winnerName = CoreDataSocial.Tournament.YesterdayWinnerName;
                // Without a winner name, the winner texts and rover view stay as hideInfo left
                // them.
                if (winnerName != null)
                {
                    lastWinnerNameText.gameObject.SetActive(true);
                    lastWinnerNameText.text = winnerName;
                    lastWinnerResultText.gameObject.SetActive(true);
                    lastWinnerResultText.text = CoreDataSocial.Tournament.YesterdayWinnerResult + "m";

                    if (CoreDataSocial.Tournament.YesterdayWinnerRover != null)
                    {
                        view.gameObject.SetActive(true);
                        view.BuildView(CoreDataSocial.Tournament.YesterdayWinnerRover);
                    }
                }
            }
            else
            {
                // Without the service, a placeholder name is shown with the stored result.
                lastWinnerNameText.gameObject.SetActive(true);
                lastWinnerNameText.text = "No name";
                lastWinnerResultText.gameObject.SetActive(true);
                lastWinnerResultText.text = CoreDataSocial.Tournament.YesterdayWinnerResult + "m";
            }

            // Subtracts the estimated widths of the result and the name from the available width.
            // A negative remainder is the overflow passed on, e.g. width 6, result 1.5 and name
            // 5.5 leave -1, so 1 is passed with the name.
            float lineSizeRemaining = lastWinnerLineWidth;
            lineSizeRemaining -= lastWinnerResultText.GetEstimatedMeshBoundsForString(lastWinnerResultText.text).size.x;
            lineSizeRemaining -= lastWinnerNameText.GetEstimatedMeshBoundsForString(lastWinnerNameText.text).size.x;
            if (lineSizeRemaining < 0)
            {
                RC2Utill.SetTextAndPastEllipsis(lastWinnerNameText, -lineSizeRemaining, lastWinnerNameText.text);
            }
        }

        /// <summary>
        /// Leader lines sit at index times spacing; border lines get one extra spacing. For
        /// example, spacing 1 with three leaders puts the leaders at 0, 1 and 2 and the border
        /// lines at 4, 5 and 6.
        /// </summary>
        void updatePositionOfUsedLines()
        {
            int usedLineIndex = 0;
            for (; usedLineIndex < countOfLeaders; usedLineIndex++)
            {
                lines[usedLineIndex].SetPosition(usedLineIndex * spaceBetweenLines);
            }
            for (; usedLineIndex < countOfUsedLines; usedLineIndex++)
            {
                lines[usedLineIndex].SetPosition(usedLineIndex * spaceBetweenLines + spaceBetweenLines);
            }
        }

        /// <summary>
        /// Returns null without using a line when the position falls within the shown leaders (zero
        /// and negatives included) or there is no name. Otherwise it fills the next free line and
        /// advances the count, and the three spare slots fit exactly the three calls from
        /// updateUserPlace.
        /// </summary>
        LeaderboardLine addBorderPosition(int position, string name, int result)
        {
            if (position <= countOfLeaders || name == null)
                return null;

            LeaderboardLine line = lines[countOfUsedLines];
            LeaderboardLine nameText = line.SetText(position, name, result + "M");
            nameText.gameObject.SetActive(true);
            countOfUsedLines++;
            return line;
        }

        void createLines()
        {
            // Index 0 reuses the prefab itself. The other five are copies under the same parent,
            // and every line is placed at index times spacing.
            lines = new LeaderboardLine[DEFAULT_COUNT_OF_LEADERS + 3];
            lines[0] = prefab;
            for (int i = 1; i < lines.Length; i++)
            {
                lines[i] = RC2Utill.CopyToSameParent(prefab);
            }

            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].SetPosition(i * spaceBetweenLines);
            }
        }

        /// <summary>
        /// The setter subscribes these result handlers only while in the matching state. Success
        /// moves Wait on to Available and TryPlay on to Play, and failure moves either to
        /// Unavailable.
        /// </summary>
        private void WaitAction()
        {
            Status = TournamentsStatus.Available;
        }

        private void WaitFailedAction()
        {
            Status = TournamentsStatus.Unavailable;
        }

        private void TryPlayAction()
        {
            Status = TournamentsStatus.Play;
        }

        private void TryPlayFailedAction()
        {
            Status = TournamentsStatus.Unavailable;
        }

        /// <summary>
        /// Retries from Unavailable when the app becomes active with a positive value. Other states
        /// ignore it.
        /// </summary>
        private void onApplicationActive(int stat)
        {
            if (Status == TournamentsStatus.Unavailable)
            {
                if (stat > 0)
                {
                    Status = TournamentsStatus.Wait;
                }
            }
        }

        /// <summary>
        /// Retries from Unavailable once the game service reports that it is initialised.
        /// </summary>
        private void GCWasConnectedAction()
        {
            if (Status == TournamentsStatus.Unavailable)
            {
                if (GameCenterManager.WasInit)
                {
                    Status = TournamentsStatus.Wait;
                }
            }
        }

        /// <summary>
        /// Going to TryPlay hides the button and reloads the data, so play starts only after that
        /// load succeeds. Only a change from Available is a listed transition.
        /// </summary>
        void playButtonClick(object obj)
        {
            Status = TournamentsStatus.TryPlay;
        }

        private void inComeInStart()
        {
            BarController.Instance.gameObject.SetActive(false);
            KTplayButtonController.Show(this);
        }

        /// <summary>
        /// Closes the unavailable screen, which Open(this) placed over this page, when the page
        /// starts leaving.
        /// </summary>
        private void onGoOutStart()
        {
            UnavailableScreen.Close();
        }
    }
}
