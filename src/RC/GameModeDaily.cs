/*
 * Runs the daily challenge mode on top of GameModeChallenges. It loads levels from scenes named
 * "Day_" plus the challenge id, builds the construction zone from the daily mission, and reports
 * every part at level 5. It spends Data.Attempts on restart, finish, level end and closing the
 * special pause splash. Tries are counted both in a PlayerPrefs key that DailyFinish resets and in
 * ChallengeData.TotalCountOfTry, which is saved at each start. Self and ChallengeData stay null
 * until init runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace RC
{
    public class GameModeDaily : GameModeChallenges
    {
        #region Serialize fields

        #endregion


        #region Field and property (Private Read Only)

        #endregion


        #region Field and property (Private)

        protected ChallengeData challengeData;
        static GameModeDaily self;
        #endregion


        #region Field and property (Public)
        #endregion


        #region Field and property (Iternal)

        #endregion


        #region Methods (Static)
        static int countOfLevels = -1;
        public override ChallengeData ChallengeData { get { return challengeData; } }
        public override string ChallengeName { get { return TextPresets.Challenges; } }
        public static GameModeDaily Self { get { return self; } }

        public static int CountOfLevels
        {
            get
            {
                // A value of -1 means not yet counted; the count is read once and cached, so later
                // calls skip CoreDataLoader. A negative result from the loader would be queried
                // again.
                if (countOfLevels < 0)
                {
                    countOfLevels = CoreDataLoader.CountOfChallengeLevels("Day_");
                    UnityEngine.Debug.Log("(d7b00) GameModeDaily.CountOfLevels countOfLevels : " + countOfLevels);
                }
                return countOfLevels;
            }
        }
        #endregion


        #region Methods (Public)

        protected override void init()
        {
            self = this;
            id = CoreData.GameModeId.Moon;
            headerSprite = RC.UI.SplashLevelEnded.HeaderType.challengeComplete;
            savable = false;

            // The same ChallengeData object is stored in both challengeData and the base data
            // field, so changes made through either are shared.
            challengeData = new ChallengeData("Moon");
            data = challengeData;
        }

        public override Dictionary<CoreDataShop.PartType, int> InitPartBtn()
        {
           GameMode.Instance.RoverMassIndicator.gameObject.SetActive(false);
            // Daily runs show no mass indicator and supply no part button counts, so callers get
            // null.
            return null;
        }

        public override UnityEngine.AsyncOperation LoadLevel()
        {           
           // The scene loads on top of the current one; for example, ChallengeId 3 loads "Day_3",
           // the same prefix that CountOfLevels counts.
           return SceneManager.LoadSceneAsync("Day_" + ChallengeId, LoadSceneMode.Additive);
        }

        public override int GetPartLevel(CoreDataShop.PartType partType)
        {
           // The value is fixed for every part type, so the levels the player owns are not
           // consulted.
           return 5;
        }

        public override int SetActivePointerOfPage(Dictionary<Level.Level.LevelName, int> nameLevelPerPosition, int pagesAreaObjectsPointer)
        {
           // Both parameters are ignored; the result is the number of active special events, or 0
           // when there are none.
           if(CoreData.ActiveSpecialEvents.Count != 0) {
              return CoreData.ActiveSpecialEvents.Count;
           }
           return 0;
        }
        #endregion

        #region Methods (Void)
        public override void InitConstructionZone(DataItem.PartSlot[,] constructionZoneGM, Action<DataItem.PartSlot> slotWasUpdated)
        {
            DataItem.RoverDataModel roverDataModel = GameMode.Instance.RoverDataModel.GetComponent<DataItem.RoverDataModel>();
            UI.BuildAreaUIView buildAreaUIView = GameMode.Instance.BuildAreaUIView.GetComponent<UI.BuildAreaUIView>();
            // The daily mission must be loaded before the next call builds the zone from the rover
            // zone.
            CoreDataLoader.LoadDailyMission(ChallengeId);
            initConstructionZoneByRoverZone(roverDataModel, buildAreaUIView, constructionZoneGM, slotWasUpdated);
        }
        public override void ChallengeMissionOnEnable()
        {

            GameMode.Instance.SwitchObjectsTo(CoreData.GameModeType.Challenge);
            // Sizes the lock collider to the visible screen in world units; for example, zoom 1, a
            // width of 1920 px and 100 pixels per meter give 19.2.
            GameMode.Instance.ChallengeMission.LockConstructZoneCollider.size = new UnityEngine.Vector3(
                        CameraConfig.CameraZoomFactor * CameraConfig.ScreenWidth / CameraConfig.PixelsPerMeter,
                        CameraConfig.CameraZoomFactor * CameraConfig.ScreenHeight / CameraConfig.PixelsPerMeter,
                        1f);
            base.ChallengeMissionOnEnable();
            SDK.Analytics.Instance.LogEventStartChallenge(ChallengeId);
        }

        public override void ChallengeMissionOnDisable()
        {
            base.ChallengeMissionOnDisable();
        }

        void carBroken(RC.CarElement.Part part)
        {
            CoreData.gameState = CoreData.GameState.fuelEmpty;
        }


        public override void TryRunGame()
        {
            // With no attempts left, the run is refused and the out-of-lives message is shown, and
            // gameState is not changed.
            if (Data.Attempts == 0)
            {
               UI.NoDailyLivesMessage.instance.ShowMessage();
                return;
            }
            // MoonTry counts tries since the last DailyFinish, which deletes the key.
            int tryCount = UnityEngine.PlayerPrefs.GetInt("MoonTry", 0);
            ++tryCount;
            UnityEngine.PlayerPrefs.SetInt("MoonTry", tryCount);
            CoreData.gameState = CoreData.GameState.startGame;
        }

        public override void TryRestartGame()
        {
            Data.Attempts--;
        }

        public override void StartGame()
        {
            // ChallengeId is 1-based here, so challenge 1 uses index 0. The totals are saved at
            // once.
            ChallengeData.TotalCountOfTry[ChallengeId-1]++;
            CoreDataSaver.SaveMoonMissionsTotalCountOfTry();
        }

        public override void  Finish()
        {           
            // Attempts drop before the base finish runs; DailyFinish then clears MoonTry, logs
            // analytics and ends the level through GameMode.StandardLevelEnd.
            Data.Attempts--;
            base.Finish();
            DailyFinish();
        }

        /// <summary>
        /// Left empty, so oldRecordMileage is not updated in daily mode.
        /// </summary>
        public override void OnMileageChanged(ref float oldRecordMileage)
        {

        }

        public override void LevelEnd()
        {
            base.LevelEnd();
            Data.Attempts--;
            SDK.Analytics.Instance.LogEventFinishChallenge(ChallengeId, CoreData.gameState,
                CoreData.CurrentLevel.mileage, CoreData.CurrentLevel.totalCoinsCollected, CoreData.CurrentLevel.totalFinishLevelCount);

        }

        /// <summary>
        /// Closing the special pause splash costs one attempt, the same as a restart.
        /// </summary>
        public override void SplashPauseSpecialCloseReaction()
        {
            Data.Attempts--;
        }

        protected void DailyFinish()
        {
            UnityEngine.PlayerPrefs.DeleteKey("MoonTry");
            SDK.Analytics.Instance.LogEventFinishChallenge(ChallengeId, CoreData.gameState,
                CoreData.CurrentLevel.mileage, CoreData.CurrentLevel.totalCoinsCollected, CoreData.CurrentLevel.totalFinishLevelCount);
            GameMode.StandardLevelEnd();
        }
        #endregion
    }

}
