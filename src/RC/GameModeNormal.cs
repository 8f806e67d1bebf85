/*
 * Runs planet races with the player's own rover. The construction grid is filled from the saved
 * zone, or starts empty and is saved at once, and every change is written back through
 * SaveConstructionZone. StartGame restarts the "LevelStopwatch" stopwatch and Finish adds its time
 * to the level's RealTimePoint list. Restart and ToMainMenu delete the stopwatch. LevelEnd keeps
 * the best mileage, and the end-of-level splash reads it to show the record and to pick hint and
 * coin texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using RC.DataItem;
using RC.RoverPart;
using RC.SDK;
using RC.UI;

namespace RC
{
    /// <summary>
    /// Planet races: the player's own rover from the saved construction zone and owned parts at their upgrade
    /// levels, a race timed by the "LevelStopwatch" stopwatch, records and finish counts kept per level.
    /// </summary>
    public class GameModeNormal : GameMode
    {
        /// <summary>
        /// StartGame, stopStopwatch, Restart and ToMainMenu all reach the same GlobalTimeCounter
        /// stopwatch through this name.
        /// </summary>
        protected const string LEVEL_STOPWATCH = "LevelStopwatch";

        /// <summary>
        /// Starts as an empty lambda, so Finish can invoke it when nothing has subscribed.
        /// </summary>
        public static Action<Level.Level.LevelName> FinishLevelAction = levelName => { };

        protected override void init()
        {
            id = CoreData.GameModeId.Normal;
            headerSprite = SplashLevelEnded.HeaderType.levelComplete;
            savable = true;
            data = new DataOfGameMode();
        }

        public override bool TutorialEnable { get { return true; } }

        /// <summary>
        /// Sends the record time of every completed planet to its leaderboard.
        /// </summary>
        public static void CheckLevelsForAchievements()
        {
            foreach (KeyValuePair<int, LevelData> level in CoreData.AllLevel)
            {
                // Enum.IsDefined skips level keys that have no LevelName member, so the cast below
                // always names a value that CoreDataSocial made a leaderboard id for.
                if (level.Value.WasComplete && level.Value.RecordTimePoint.Count > 0
                    && Enum.IsDefined(typeof(Level.Level.LevelName), level.Key))
                {
                    // Only the last time point is sent; for a list of 12.5, 30.1, 47.9 the board
                    // gets 47.9.
                    GameCenterSDK.SetBoardValue(level.Value.RecordTimePoint[level.Value.RecordTimePoint.Count - 1],
                        (Level.Level.LevelName)level.Key);
                }
            }
        }

        public override AsyncOperation LoadLevel()
        {
            // A level id of 3 loads "Lvl_3" additively, so the current scene stays loaded; the
            // caller waits on the returned operation.
            return SceneManager.LoadSceneAsync("Lvl_" + CoreData.CurrentLevel.levelID, LoadSceneMode.Additive);
        }

        public override int GetPartLevel(CoreDataShop.PartType partType)
        {
            return GamePartData.GetPartLevel(partType);
        }

        /// <summary>
        /// Owned copies of each part type; the build area shows a button for each.
        /// </summary>
        public override Dictionary<CoreDataShop.PartType, int> InitPartBtn()
        {
            Dictionary<CoreDataShop.PartType, int> parts = new Dictionary<CoreDataShop.PartType, int>();
            // The loop walks a copy of the keys, so it does not depend on UserParts staying
            // unchanged while GetCountOfPart runs; the cabin gets no button.
            foreach (CoreDataShop.PartType type in new List<CoreDataShop.PartType>(GamePartData.UserParts.Keys))
                if (type != CoreDataShop.PartType.cabin)
                    parts[type] = GamePartData.GetCountOfPart(type);
            return parts;
        }

        public override bool CanDndDrop(BtnPartSlot slot, PartDnd dndObject)
        {
            CoreDataShop.PartType[] excluded = CoreData.CurrentLevel.ExcludeParts;
            // A drop is refused on a locked slot and for any part type listed in the level's
            // ExcludeParts; a null list excludes nothing.
            return slot.CurrentPartType != CoreDataShop.PartType.Locked
                && (excluded == null || Array.IndexOf(excluded, dndObject.PartType) < 0);
        }

        /// <summary>
        /// The saved construction zone (CarConstructor.ConstructionZone) fills the grid; with none saved the grid
        /// starts empty with the cabin at its default cell and is saved as the construction zone.
        /// </summary>
        public override void InitConstructionZone(PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated)
        {
            RoverDataModel model = GameMode.Instance.RoverDataModel.GetComponent<RoverDataModel>();
            BuildAreaUIView view = GameMode.Instance.BuildAreaUIView.GetComponent<BuildAreaUIView>();
            if (CoreData.CarConstructor.PreloadedRoverZoneIsClear)
            {
                initEmptyConstructionZone(model, view, constructionZoneGM, slotWasUpdated);
                // Saving here also clears PreloadedRoverZoneIsClear, so the next
                // InitConstructionZone takes the saved-zone path.
                SaveConstructionZone(constructionZoneGM);
                return;
            }
            // The saved zone is copied into PreloadedRoverZone cell by cell before the grid is
            // built.
            for (int i = 0; i < CoreData.CarConstructor.CoustructionZoneHeight; i++)
                for (int j = 0; j < CoreData.CarConstructor.CoustructionZoneWidth; j++)
                    CoreData.CarConstructor.PreloadedRoverZone[i, j] = CoreData.CarConstructor.ConstructionZone[i, j];
            initConstructionZoneByRoverZone(model, view, constructionZoneGM, slotWasUpdated);
        }

        /// <summary>
        /// Writes the grid, with the cabin in its left cell, to CarConstructor.ConstructionZone and saves it.
        /// </summary>
        public override void SaveConstructionZone(PartSlot[,] constructionZoneGM, PartSlot slot = null)
        {
            for (int i = 0; i < CoreData.CarConstructor.CoustructionZoneHeight; i++)
                for (int j = 0; j < CoreData.CarConstructor.CoustructionZoneWidth; j++)
                {
                    PartSlot cell = constructionZoneGM[i, j];
                    // Each cell keeps only its type and rotation; a null cell is stored as None
                    // with rotation 0.
                    CoreData.CarConstructor.ConstructionZone[i, j] = cell == null
                        ? new CoreData.CarConstructor.PartShortInfo(CoreDataShop.PartType.None, 0)
                        : new CoreData.CarConstructor.PartShortInfo(cell.CurrentPartType, cell.GetRotatePosition);
                }
            Vector2 cabin = GameMode.Instance.RoverDataModel.GetComponent<RoverDataModel>().GetCabinPosition();
            // The cabin is written after the loop, so it overwrites the grid value in its left
            // cell, for example (1, 4) with the default position; the right cell keeps what the
            // loop wrote.
            CoreData.CarConstructor.ConstructionZone[(int)cabin.x, (int)cabin.y] =
                new CoreData.CarConstructor.PartShortInfo(CoreDataShop.PartType.cabin, 0);
            CoreData.CarConstructor.PreloadedRoverZoneIsClear = false;
            CoreDataSaver.SaveConstructionZone();
        }

        public override void TryRunGame()
        {
            // Only the state changes here.
            CoreData.gameState = CoreData.GameState.startGame;
        }

        public override void StartGame()
        {
            // Deleting first restarts the count from zero even if an earlier stopwatch was left
            // running.
            GlobalTimeCounter.DeleteStopwatch(LEVEL_STOPWATCH);
            GlobalTimeCounter.AddStopwatch(LEVEL_STOPWATCH);
            CoreData.CurrentLevel.totalRaceStarts++;
            CoreData.CurrentLevel.countOfTry++;
            Analytics.Instance.LogEventStartLevel(CoreData.CurrentLevel.levelID);
        }

        /// <summary>
        /// The finish closes the time list with the stopwatch time, counts the finish and tells the trophy tasks.
        /// </summary>
        public override void Finish()
        {
            // The time is read before the finish is counted and logged, so the analytics event
            // gets the incremented finish count.
            stopStopwatch();
            CoreData.CurrentLevel.totalFinishLevelCount++;
            Analytics.Instance.LogEventFinishLevel(CoreData.CurrentLevel.levelID, CoreData.gameState, CoreData.CurrentLevel.mileage,
                CoreData.CurrentLevel.countOfRefuel > 0, CoreData.CurrentLevel.Coin, CoreData.CurrentLevel.totalFinishLevelCount);
            FinishLevelAction((Level.Level.LevelName)CoreData.CurrentLevel.levelID);
        }

        public override void LevelEnd()
        {
            base.LevelEnd();
            // The record only rises. For a mileage of 120 against a record of 100 it becomes 120.
            if (CoreData.CurrentLevel.mileage > CoreData.CurrentLevel.recordMileage)
                CoreData.CurrentLevel.recordMileage = CoreData.CurrentLevel.mileage;
            Analytics.Instance.LogEventFinishLevel(CoreData.CurrentLevel.levelID, CoreData.gameState, CoreData.CurrentLevel.mileage,
                CoreData.CurrentLevel.countOfRefuel > 0, CoreData.CurrentLevel.Coin, CoreData.CurrentLevel.totalFinishLevelCount);
        }

        public override void Restart()
        {
            // The running stopwatch is dropped so a restart carries no time over; StartGame adds a
            // new one.
            GlobalTimeCounter.DeleteStopwatch(LEVEL_STOPWATCH);
            base.Restart();
        }

        public override void ToMainMenu()
        {
            GlobalTimeCounter.DeleteStopwatch(LEVEL_STOPWATCH);
        }

        public override bool WatchAdsBtnInSplashLevelEnded(CoreData.GameState spashGameState)
        {
            return true;
        }

        public override void FailureReason(tk2dTextMesh failureReason, tk2dTextMesh freeCoins)
        {
            List<string> hints = CoreData.gameState == CoreData.GameState.fuelEmpty
                ? TextPresets.HintForEndLevel_Fuel : TextPresets.HintForEndLevel_Pilotdown;
            // Random.Range with int bounds excludes the upper one, so the index stays between 0
            // and Count - 1. The fuel list is used when fuel ran out, the pilot-down list
            // otherwise.
            failureReason.text = TextPresets.Get(hints[UnityEngine.Random.Range(0, hints.Count)]);
            // When fuel ran out the text offers a refuel; otherwise it shows the video bonus
            // amount followed by the free-coins text.
            freeCoins.text = CoreData.gameState == CoreData.GameState.fuelEmpty ? TextPresets.Get(TextPresets.REFUEL_THE_ROVER)
                : CoreData.GetVideoViewBonus() + " " + TextPresets.Get(TextPresets.GET_FREE_COINS);
        }

        public override void SplashLevelEndedSetUI(LevelEndedUIElements ui)
        {
            // The check uses >= because LevelEnd may already have raised recordMileage to this
            // run's mileage, as in 120 >= 120. Zero mileage never shows the sprite.
            ui.NewRecordSprite.gameObject.SetActive(CoreData.CurrentLevel.mileage >= CoreData.CurrentLevel.recordMileage
                && CoreData.CurrentLevel.mileage > 0);
            ui.CoinsMesh.setText("+" + TextFormatter.FormatNumber(CoreData.CurrentLevel.Coin));
            ui.SpecialObjTr = ui.RecordTr;
            ui.StandartConfigure((int)CoreData.CurrentLevel.mileage);
        }

        public override void SplashLevelEndedClick()
        {
            CoreData.gameState = CoreData.GameState.restart;
        }

        protected void stopStopwatch()
        {
            // The stopwatch is deleted after it is read, so a later call adds no second time
            // point.
            if (GlobalTimeCounter.IsStopwatchEnabled(LEVEL_STOPWATCH))
            {
                CoreData.CurrentLevel.RealTimePoint.Add(GlobalTimeCounter.GetTimeOfStopwatch(LEVEL_STOPWATCH));
                // The change is reported right after the time is added, so anything listening on
                // the level sees the new point.
                CoreData.CurrentLevel.RealTimePointWasChanged();
                GlobalTimeCounter.DeleteStopwatch(LEVEL_STOPWATCH);
            }
        }
    }
}
