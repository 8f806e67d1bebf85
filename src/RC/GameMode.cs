/*
 * Base class for game modes: it holds a mode's id, end-screen header, savable flag and attempt
 * data, and supplies default behaviour that subclasses replace by overriding init and the virtual
 * hooks, many of which are empty here. All modes share one GameModeManager, located lazily, whose
 * end-of-level widgets Configurate and StandardLevelEnd fill in. Helpers build the 5×10
 * construction grid either empty or from the preloaded rover zone, then link each multi-cell part
 * to the slots it covers. Configurate works out the finish award, compares the run's time with the
 * stored record and credits the coins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using RC;
using RC.SDK;
using RC.CarElement;
using RC.Currency;
using RC.UI;
using RC.DataItem;
using RC.Level;

namespace RC
{
    public class GameMode
    {
        private static GameModeManager _instance = null;
        /// <summary>
        /// Looked up with FindObjectOfType on first use and cached in a static field shared by
        /// every mode; the search repeats whenever the cached reference compares equal to null,
        /// such as after the manager is destroyed.
        /// </summary>
        protected static GameModeManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = UnityEngine.Object.FindObjectOfType<GameModeManager>();

                return _instance;
            }
        }

        protected CoreData.GameModeId id;
        public CoreData.GameModeId Id { get { return id; } }

        protected SplashLevelEnded.HeaderType headerSprite;
        public SplashLevelEnded.HeaderType HeaderSprite { get { return headerSprite; } }
        protected bool savable = true;
        public bool Savable { get { return savable; } }
        protected DataOfGameMode data;
        public virtual DataOfGameMode Data { 
            get
            {
                return data;
            }
        }

        public virtual bool TutorialEnable
        {
            get { return false; }
        }

        /// <summary>
        /// init is virtual and called from the base constructor, so a subclass override runs before
        /// the subclass constructor body and can replace id, header, savable and data.
        /// </summary>
        public GameMode()
        {
            init();
        }

        protected virtual void init()
        {
            id = CoreData.GameModeId.None;
            headerSprite = SplashLevelEnded.HeaderType.levelComplete;
            savable = true;

            data = new DataOfGameMode();
        }

        public virtual void OnEnable()
        {
            CoreDataOptions.EveryplayActive = true;
        }

        /// <summary>
        /// Switches CoreData to Normal mode and starts loading the Lvl_1 scene additively; the
        /// caller gets the AsyncOperation to track completion.
        /// </summary>
        public virtual AsyncOperation LoadLevel()
        {
            CoreData.gameMode = CoreData.GameModes.Normal;
            return SceneManager.LoadSceneAsync("Lvl_1", LoadSceneMode.Additive);
        }

        protected bool initPartBtnAnyway = false;
        public bool InitPartBtnAnyway { get { return initPartBtnAnyway; } }

        public virtual int GetPartLevel(CoreDataShop.PartType partType)
        {
            return 0;
        }

        protected bool canAppendPartBtn = true;
        public bool CanAppendPartBtn
        {
            get { return canAppendPartBtn; }
        }

        public virtual bool CanChangeCockpit
        {
            get { return true; }
        }

        public virtual string GetLocationName()
        {
            return CoreData.CurrentLevel.levelName;
        }

        /// <summary>
        /// Returns the page position mapped to the current level when there is one; otherwise the
        /// given pointer shifted by the number of active special events. Example: pointer 2 with 3
        /// active events returns 5.
        /// </summary>
        public virtual int SetActivePointerOfPage(Dictionary<Level.Level.LevelName, int> nameLevelPerPosition, int pagesAreaObjectsPointer)
        {
            if (!CoreData.CurrentLevelIsNull() &&
                nameLevelPerPosition.ContainsKey((Level.Level.LevelName)CoreData.CurrentLevel.levelID))
            {
                return nameLevelPerPosition[(Level.Level.LevelName)CoreData.CurrentLevel.levelID];
            }
            return pagesAreaObjectsPointer + CoreData.ActiveSpecialEvents.Count;
        }
        protected virtual void levelCompleteFirstTime(Level.Level.LevelName levelName)
        {}

        public virtual Dictionary<CoreDataShop.PartType, int> InitPartBtn()      { return null; }
        public virtual bool CanDndDrop(BtnPartSlot slot, PartDnd dndObject)     { return true; }
        public virtual void SaveConstructionZone(PartSlot[,] constructionZoneGM, PartSlot slot = null) {}
        public virtual void InitConstructionZone(PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated) {}

        /// <summary>
        /// Replaces every cell of the 5×10 grid with a new empty PartSlot wired to slotWasUpdated,
        /// then lets the model place the cabin at its default and refreshes the centre of mass.
        /// </summary>
        protected void initEmptyConstructionZone(RoverDataModel model, BuildAreaUIView buildAreaUIView,
            PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated)
        {
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 10; j++)
                {
                    PartSlot partSlot = new PartSlot(i, j);
                    partSlot.WasUpdated += slotWasUpdated;

                    constructionZoneGM[i, j] = partSlot;
                }

            model.SetCabinPosition();
            buildAreaUIView.UpdateCenterOfMass();
        }
        /// <summary>
        /// Fills only the cells still null in the grid from
        /// CoreData.CarConstructor.PreloadedRoverZone, keeping cells already set. The first cabin
        /// cell found, scanning rows then columns, positions the cabin in the model and is not
        /// stored; a later cabin cell is stored like an ordinary part. Cells empty in both stay
        /// null, and a slot is created and subscribed for every cell even when it is discarded.
        /// </summary>
        protected void initConstructionZoneByRoverZone(RoverDataModel model, BuildAreaUIView buildAreaUIView,
            PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated)
        {
            bool cabinPositionWasSet = false;
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 10; j++)
                {
                    PartSlot partSlot = new PartSlot(i, j);
                    partSlot.WasUpdated += slotWasUpdated;

                    if (constructionZoneGM[i, j] != null)
                        continue;

                    if (CoreData.CarConstructor.PreloadedRoverZone[i, j] == null) 
                        continue;

                    CoreDataShop.PartType type = CoreData.CarConstructor.PreloadedRoverZone[i, j].ObjectType;
                    if (type == CoreDataShop.PartType.cabin && !cabinPositionWasSet)
                    {
                        model.SetCabinPosition(i, j);
                        cabinPositionWasSet = true;
                    }
                    else
                    {
                        float rotate = CoreData.CarConstructor.PreloadedRoverZone[i, j].RotatePosition;
                        partSlot.SetType(type, model.GetPartSideConnectors(type), rotate, false);
                        constructionZoneGM[i, j] = partSlot;
                    }
                }

            // Must run after the loop, because linking children reads other cells of the completed
            // grid.
            InitChildPartSlots(constructionZoneGM);

            buildAreaUIView.UpdateCenterOfMass();
        }

        // Charging current slot relative to the origin (rotation).
        // Also charging all slots occupied by this block, relative to the new origin.
        private void InitChildPartSlots(PartSlot[,] constructionZoneGM)
        {
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 10; j++)
                {
                    if (constructionZoneGM[i, j] == null)
                        continue;

                    PartSlot partSlot = constructionZoneGM[i, j];
                    if (partSlot.CurrentPartType != CoreDataShop.PartType.Locked 
                            && partSlot.CurrentPartType != CoreDataShop.PartType.None)
                    {
                        // For each slot holding a part other than Locked or None, every cell of
                        // the prefab's PartMatrix is turned by the slot's rotation, and the grid
                        // slot at row plus Yoffset and column plus Xoffset is added as a child.
                        // Example: a slot at (2,3) with a rotated offset of Y 1, X 0 adds slot
                        // (3,3). A child is null where that cell has no slot, and an offset
                        // outside the 5×10 grid throws IndexOutOfRangeException.
                        Part part = GameController.Instance.partManager.GetPartPref(partSlot.CurrentPartType);
                        // Cleared first so that running this again rebuilds the child list instead
                        // of appending duplicates.
                        partSlot.allChildSlots.Clear();
                        foreach (Part.PartMatrixCell cell in part.PartMatrix)
                        {
							Part.PartMatrixCell partMatrixCell = cell.GetCellByRotation(partSlot.GetRotatePosition, cell);
							partSlot.allChildSlots.Add(
								constructionZoneGM[
								partSlot.PosI + partMatrixCell.Yoffset,
								partSlot.PosJ + partMatrixCell.Xoffset]);
                        }
                    }
                }
        }

        /// <summary>
        /// These mission and state hooks are empty in the base class; a mode overrides the ones it
        /// reacts to.
        /// </summary>
        public virtual void ChallengeMissionOnEnable()  { }
        public virtual void ChallengeMissionUpdate()    { }
        public virtual void ChallengeMissionOnDisable() { }

        public virtual void TryRunGame()            { }
        public virtual void TryRestartGame()        { }
        public virtual void TryRestartFromCheckPoint()     { }
        public virtual void RoverBuilderMenu()      { }
        public virtual void CarBuild()              { }
        public virtual void StartGame()             { }
        public virtual void ReturnToGame()          { }
        public virtual void GameRuning()            { }
        public virtual void Pause()                 { }
        public virtual void PilotDown()             { }
        public virtual void FuelEmpty()             { }
        public virtual void TimeIsOwer()            { }
        public virtual void CriticalAltitude()      { }
        /// <summary>
        /// Stops the recording and clears the level data and the static CarBlackBox statistics
        /// before switching back to the game scene, so the next run starts from zero readings.
        /// </summary>
        public virtual void Restart()
        {
            EveryplaySDK.StopRecording();

            CoreData.CurrentLevel.clearLevel();
            CarBlackBox.ClearAllStats();
      
            SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, Instance);
        }
        public virtual void ToMainMenu()            { }
        public virtual void Finish()                { }
        /// <summary>
        /// Shows the new-record bubble at most once per record: when mileage passes a non-zero
        /// record it plays the effect and zeroes the caller's record through ref, which blocks
        /// later calls. A zero record never triggers it. Example: record 350 and mileage 350.2 show
        /// the bubble and set the record to 0.
        /// </summary>
        public virtual void OnMileageChanged(ref float oldRecordMileage)
        {
            if (CoreData.CurrentLevel.mileage > oldRecordMileage
                && oldRecordMileage != 0)
            {
                Instance.NewRecordMessageBooble.ShowBooble(TextPresets.Get(TextPresets.NEW_RECORD), 1.5f);
                oldRecordMileage = 0;

                AudioManager.PlayFx(AudioManager.ClipNameID.Loot_newrecord);
            }
        }

        /// <summary>
        /// Is Button with this logic.
        /// If True - Button change Watch Ads to <b>Watch replay</b>.
        /// </summary>
        public virtual bool WatchReplayBtnInSplashLevelEnded
        {
            get { return false; }
        }
        /// <summary>
        /// Return <b>false</b> - Splash without Ads-Button.
        /// </summary>
        public virtual bool WatchAdsBtnInSplashLevelEnded(CoreData.GameState spashGameState)
        {
            return false;
        }

        /// <summary>
        /// The award defaults to 1000 when LevelsConfig has no entry for the level; otherwise it is
        /// chosen before missionWasComplete is updated below, so the first completion receives
        /// AwardForFirstComplete and later ones AwardForComplete.
        /// </summary>
        public virtual void Configurate()
        {
            var endLevel = Instance.EndLevel;
            tk2dSprite newTime = endLevel.FinishNewTimeRecord;
            ShadowTextMesh bigTime = endLevel.FinishBigTimeFrame;
            ShadowTextMesh smallTime = endLevel.FinishSmallTimeFrame;
            Transform recordTime = endLevel.FinishRecordTimeTr;
            tk2dTextMesh hint = endLevel.FinishCompleteHint;
            
            newTime.gameObject.SetActive(false);
            recordTime.gameObject.SetActive(false);
            bigTime.gameObject.SetActive(true);
            smallTime.gameObject.SetActive(false);
            double realTime = 0;
            int awardForComplete = 1000;
            var levelName = (Level.Level.LevelName)CoreData.CurrentLevel.levelID;
            {
                if (CoreDataShop.LevelsConfig.ContainsKey(levelName))
                {
                    if (CoreData.CurrentLevel.missionWasComplete)
                        awardForComplete = CoreDataShop.LevelsConfig[levelName].AwardForComplete;
                    else
                        awardForComplete = CoreDataShop.LevelsConfig[levelName].AwardForFirstComplete;
                }
            }

            // On the first completion the run becomes the record: its time points are stored as
            // RecordTimePoint, recordMileage becomes the full level length and the shown time is
            // the last recorded point.
            if (!CoreData.CurrentLevel.missionWasComplete)
            {
                CoreData.CurrentLevel.missionWasComplete = true;
                CoreData.CurrentLevel.RecordTimePoint = CoreData.CurrentLevel.RealTimePoint;
                Debug.Log("RecordTimePoint count "+ CoreData.CurrentLevel.RecordTimePoint.Count);
                CoreData.CurrentLevel.recordMileage = CoreData.CurrentLevel.maxLevelLenght;
                realTime = CoreData.CurrentLevel.RealTimePoint[CoreData.CurrentLevel.RealTimePoint.Count - 1];

                levelCompleteFirstTime(levelName);
            }
            else 
            {
                double oldRecordTime = CoreData.CurrentLevel.RecordTimePoint[CoreData.CurrentLevel.RecordTimePoint.Count - 1];
                Debug.Log("oldRecordTime "+ oldRecordTime);
                realTime = CoreData.CurrentLevel.RealTimePoint[CoreData.CurrentLevel.RealTimePoint.Count - 1];
                Debug.Log("RealTime " + realTime);
                // Repeat runs compare the last point of each list. A record at or below 0.1 s is
                // replaced silently by a run of at least 0.1 s; a faster run replaces the record
                // and shows the new-record sprite with a green minus delta; a slower run shows a
                // magenta plus delta; an equal time shows no delta. Example: record 62.4 and run
                // 60.1 show -2.3 as a stopwatch time.
                if (oldRecordTime <= 0.1f && realTime >= 0.1f)
                {
                    CoreData.CurrentLevel.RecordTimePoint = CoreData.CurrentLevel.RealTimePoint;
                }
                else if (oldRecordTime > realTime)
                {
                    CoreData.CurrentLevel.RecordTimePoint = CoreData.CurrentLevel.RealTimePoint;
                    newTime.gameObject.SetActive(true);
                    double delta = oldRecordTime - realTime;
                    smallTime.gameObject.SetActive(true);
                    smallTime.setText("-" + TextFormatter.FormatTimeForStopwatcher(delta), ColorPresets.LIGHT_GREEN);
                }
                else if (oldRecordTime < realTime)
                {
                    double delta = realTime - oldRecordTime;
                    smallTime.gameObject.SetActive(true);
                    smallTime.setText("+" + TextFormatter.FormatTimeForStopwatcher(delta), ColorPresets.MAGENTA);
                }
            }
            // Posts the last record time to the level's leaderboard through GameCenterSDK whenever
            // the record list has any entry.
            if(CoreData.CurrentLevel.RecordTimePoint.Count > 0)
            {
                var total = CoreData.CurrentLevel.RecordTimePoint[CoreData.CurrentLevel.RecordTimePoint.Count - 1];
                GameCenterSDK.SetBoardValue(total, (Level.Level.LevelName)CoreData.CurrentLevel.levelID);
            }
            bigTime.setText(TextPresets.Get(TextPresets.TIME_N).Replace(TextPresets.NUM, TextFormatter.FormatTimeForStopwatcher(realTime)), ColorPresets.NORMAL);



            // The skull bonus is the level's frame bonus times the number of active box_skul
            // parts, doubled while an active LevelEnd DoubleCount event includes that part.
            // Example: bonus 50 with 3 parts gives 150, doubled to 300, for an award of 1300 on
            // the default 1000.
            int skullBonus = CoreDataShop.GetBonusForSkulFrame(
                CoreData.CurrentLevel.maxLevelLenght) * RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.box_skul);

            if (GameEventsData.SomeGameEventIsActive)
            {
                GameEvent activeEvent = GameEventsData.ActiveGameEvent;
                if (activeEvent.CurrentEventTarget == GameEvent.EventTarget.LevelEnd &&
                    activeEvent.HasPart(CoreDataShop.PartType.box_skul) &&
                    activeEvent.CurrentEventType == GameEvent.EventType.DoubleCount)
                    skullBonus *= 2;
            }

            awardForComplete += skullBonus;
            hint.inlineStyling = true;
            hint.color = ColorPresets.NORMAL;
            // Inline styling is enabled above so the colour codes embedded in this string are
            // applied by the text mesh.
            string forHint = "^CFFE702FF" + TextPresets.Get(TextPresets.BONUS) + " " + awardForComplete.ToString()+"^cFFFF"+TextPresets.COINS;
            hint.text = forHint;
            hint.Commit();
            SplashController.Instance.splashFinish.needEnableHintAnimation = true;

            // The balance is read for the analytics event before addCoin runs.
            Analytics.Instance.LogEventBalanceChange(
                CurrencyManager.REASON_OF_CHANGE.level_complete_coins, 
                awardForComplete, 
                CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);

            CoreData.CurrentLevel.addCoin(awardForComplete);
        }
        /// <summary>
        /// Sends milestone events only when the finished-level count is exactly 1, 7 or 30, and a
        /// planet event only for Mercury, Venus or Earth; any other value sends nothing.
        /// </summary>
        public virtual void AppsFlyerSdkOnSplashFinish()
        {
			switch(CoreData.MainData.CountOfFinishingLevels)
			{
			case 1	:	AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_runs_1, string.Empty);		break;
			case 7	:	AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_runs_7, string.Empty);		break;
			case 30	:	AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_runs_30, string.Empty);		break;
			}

            var levelName = (Level.Level.LevelName)CoreData.CurrentLevel.levelID;
            switch(levelName)
            {
            case Level.Level.LevelName.Mercury     : AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_mercury, string.Empty); break;
            case Level.Level.LevelName.Venus       : AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_venus,   string.Empty); break;
            case Level.Level.LevelName.Earth       : AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_earth,   string.Empty); break;
            }
        }
        public virtual void KiipOnSplashFinish(string splashName)
        {
        }
        public virtual void LevelEnd()
        {
            StandardLevelEnd();
        }
        public virtual void SplashLevelEndedSetUI(LevelEndedUIElements ui) { }
        public virtual void SplashPauseSpecialCloseReaction() { }
        public virtual void SplashLevelEndedClick() {}
        public virtual void FailureReason(tk2dTextMesh failureReason, tk2dTextMesh freeCoins){}

		public virtual void OnFinishFlag() {}
		public virtual void OnGetCheckPoint() {}

        /// <summary>
        /// Hides the new-record, record, big and small time widgets of the failure screen.
        /// </summary>
        protected static void StandardLevelEnd()
        {
            var endLevel = Instance.EndLevel;
            {
                endLevel.FailNewTimeRecord.gameObject.SetActive(false);
                endLevel.FailRecordTimeTr.gameObject.SetActive(false);
                endLevel.FailBigTimeFrame.gameObject.SetActive(false);
                endLevel.FailSmallTimeFrame.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Enum.ToString returns the member name, or the number as text when levelId matches no
        /// LevelName member.
        /// </summary>
        public virtual string GetLevelNameForShareVideo(Int32 levelId)
        {
            return ((RC.Level.Level.LevelName)levelId).ToString();
        }

        /// <summary>
        /// Attempt counter for a mode, with a cap and a LivesWasChanged notification; the base
        /// class reports no countdown and no attempts.
        /// </summary>
        public class DataOfGameMode
        {
            public Action LivesWasChanged = () => { };

            public const int DEFAULT_MAX_ATTEMPTS = 3;

            protected const int ERROR = -947975;

            /// <summary>
            /// Starts at the ERROR sentinel; the first read of MaxAttempts replaces it with
            /// DEFAULT_MAX_ATTEMPTS and stores that.
            /// </summary>
            protected int maxAttempts = ERROR;
            public virtual int MaxAttempts
            {
                get
                {
                    if (maxAttempts == ERROR)
                        maxAttempts = DEFAULT_MAX_ATTEMPTS;
                    return maxAttempts;
                }
                // Lowers attempts to the new cap before storing it, writing the field directly so
                // LivesWasChanged does not fire.
                set
                {
                    if (attempts > value)
                        attempts = value;

                    maxAttempts = value;
                }
            }

            protected float interval;
            public virtual float Interval
            {
                get
                {
                    return interval;
                }
            }

            protected int attempts;
            public virtual float NextAttemptsIn
            {
                get { return 0; }
            }

            public virtual int Attempts
            {
                get
                {
                    return attempts;
                }
                // An unchanged value is ignored; otherwise the value is clamped to 0..MaxAttempts
                // and LivesWasChanged fires even if clamping leaves the old count. Example: with
                // cap 3 and attempts 3, setting 5 stores 3 and still notifies.
                set
                {
                    if (attempts == value)
                        return;

                    attempts = Mathf.Clamp(value, 0, MaxAttempts);
                    LivesWasChanged();
                }
            }

            public virtual bool DoesAttemptsExists
            {
                get
                {
                    return false;
                }
            }

        }
    }
}
