using UnityEngine;
using UnityEngine.SceneManagement;
using RC.SDK;
using RC.UI;

namespace RC
{
    /// <summary>
    /// The daily tournament (level 8000): the player's own rover on an endless course (CarBlackBox does not cap
    /// the distance); each run's distance and rover go to the tournament server.
    /// </summary>
    public class GameModeTournament : GameModeNormal
    {
        public static bool IsEnable = true;
        public static DataOfGameMode TourneyData = new DataOfGameMode();

        protected override void init()
        {
            id = CoreData.GameModeId.Tournament;
            headerSprite = SplashLevelEnded.HeaderType.levelComplete;
            savable = false;
            data = TourneyData;
        }

        public override DataOfGameMode Data { get { return TourneyData; } }

        public override bool TutorialEnable { get { return false; } }

        public override AsyncOperation LoadLevel()
        {
            return SceneManager.LoadSceneAsync(Level.Level.LevelName.Tournament.ToString(), LoadSceneMode.Additive);
        }

        public override void StartGame()
        {
            GlobalTimeCounter.DeleteStopwatch(LEVEL_STOPWATCH);
            GlobalTimeCounter.AddStopwatch(LEVEL_STOPWATCH);
            CoreData.CurrentLevel.totalRaceStarts++;
        }

        public override void OnMileageChanged(ref float oldRecordMileage)
        {
        }

        /// <summary>
        /// A run ends only by failing; its distance is the tournament result.
        /// </summary>
        public override void LevelEnd()
        {
            StandardLevelEnd();
            if (CoreData.CurrentLevel.mileage > CoreData.CurrentLevel.recordMileage)
                CoreData.CurrentLevel.recordMileage = CoreData.CurrentLevel.mileage;
            if (GameCenterManager.WasInit)
            {
                SyncManager.SendTournamentData(GameCenterManager.Instance.GetUserName(), GameCenterManager.Instance.GetUserID(),
                    (int)CoreData.CurrentLevel.mileage, CoreData.CarConstructor.GetRoveZoneString());
            }
        }

        public override bool WatchAdsBtnInSplashLevelEnded(CoreData.GameState spashGameState)
        {
            return false;
        }

        public override void SplashLevelEndedClick()
        {
            CoreData.gameState = CoreData.GameState.mainMenu;
        }
    }
}
