/*
 * Tests that each game mode, joined the way its menu joins it, pays its results. StartIn registers
 * the host's scenes and loads scene 0. Join then runs for twelve seconds, calls the mode's join
 * action, waits, taps play and closes tutorials; StartIn checks that the race is running. The
 * daily tests then drive the cabin forward and check what the finish pays. The hosted-match test
 * ends with the pilot down and checks both the reported score and the replay.
 */
using RC;
using TORDATOR;
using Xunit;
using static Host.Program;

namespace Tests {
    // Job 20: each game mode joined as its menu joins it and raced: attempts, rewards, records, results.
    public class GameModeTests : RaceTest {
        /// <summary>
        /// Reloads the Game scene through the scene switcher, using the scene's GameController
        /// found in the running scene.
        /// </summary>
        static void Switch() { SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, Find<GameController>()); }

        void StartIn(System.Action join) {
            Host.Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            Join(join);
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
        }

        [Fact]
        public void DailySpendsAnAttemptAndPaysTheTierOnce() {
            StartIn(() => {
                CoreData.gameMode = CoreData.GameModes.Moon;
                CoreData.GameModes.Moon.ChallengeId = 1;
                Switch();
                // The level is set after the switch is requested, inside the join action, before
                // Join waits and taps play.
                CoreData.CurrentLevel = new RC.Level.LevelParam { levelID = 1 };
            });
            // Starting the race counts one try for the first tier.
            Assert.Equal(1, ChallengeData.TotalCountOfTry[0]);
            long before = Coins;
            // The cabin is moved to x 40, 60 and 100, a second at each. Notices are then closed,
            // and the wait lets the finish splash appear.
            Drive(40, 60, 100); CloseNotices(); Command("wait 3");
            Assert.True(Open("splashFinish"));
            // The expected balance is the start balance plus 5 plus the tier-1 price. With 1000
            // coins and a price of 100, for example, it is 1105.
            Assert.Equal(before + 5 + CoreData.GameModes.Moon.ChallengeData.GetPriceOfTier(1), Coins);
            Assert.Equal(ChallengeData.ChallengeStatus.COMPLETED, CoreData.GameModes.Moon.ChallengeData.LevelsStatus[0]);
            Assert.Empty(Errors);
        }

        [Fact]
        public void DailyChallengePaysCoinsAndASpinAndStartsItsTimer() {
            StartIn(() => {
                CoreData.gameMode = CoreData.GameModes.DailyChallenges;
                CoreData.GameModes.DailyChallenges.ChallengeId = 3;
                Switch();
                CoreData.CurrentLevel = new RC.Level.LevelParam { levelID = 1 };
            });
            long before = Coins;
            int spins = CoreData.SpinsAvailable;
            Drive(40, 60, 100); CloseNotices(); Command("wait 3");
            // This mode pays a fixed 1000 on top of the same 5, adds one spin and leaves its timer
            // alarm active.
            Assert.Equal(before + 5 + 1000, Coins);
            Assert.Equal(spins + 1, CoreData.SpinsAvailable);
            Assert.True(GlobalTimeCounter.AlarmIsActive("DailyChallengeTimer"));
            Assert.Empty(Errors);
        }

        // a hosted match that ends with the pilot down reports the distance reached as its score; its replay starts it again
        [Fact]
        public void CashGameFallReportsTheDistanceAndReplays() {
            StartIn(RC.GumblerGame.GumblerGameController.StartGumblerGame);
            Drive(40, 70);
            End(CoreData.GameState.pilotDown); Command("wait 4");
            Command("tap splashLevelEnd/BtnRestart"); Command("wait 2");
            // The log must hold the report call and the exact score string in the same line.
            Assert.Contains(Log, l => l.Contains("reportMatchResultJsonAndReplay") && l.Contains("\"scoreValue\":\"35000\""));
            // The replay goes back to the builder and not straight into a race. Tapping play then
            // starts the same mode again.
            Assert.Equal(CoreData.GameState.roverBuilderMenu, CoreData.gameState);
            Command("tap BtnPlay"); Command("wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Equal(CoreData.GameModes.GumblerGame, CoreData.gameMode);
            Assert.Empty(Errors);
        }
    }
}
