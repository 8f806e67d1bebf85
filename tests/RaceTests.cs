/*
 * Drives races in the Game scene with text commands and checks the game state, the coin balance
 * and the per-level records after each ending. Every test starts with StartGame(12), goes through
 * the RaceTest helpers (Drive, End, CloseTutorials, CloseNotices, Open), and ends by asserting
 * that no errors were logged. The finishing test also follows the splash back to the rover builder
 * and into the next race. The pause test makes two round trips through the pause splash, to
 * restart and to the main menu.
 */
using RC;
using Xunit;
using static Host.Program;

namespace Tests {
    // Job 18: a race from the start to its finish, its fail endings, pause, resume, restart and back to the menu.
    public class RaceTests : RaceTest {
        [Fact]
        public void FinishPaysTheRewardKeepsTheRecordAndStartsTheNextRace() {
            StartGame(12);
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            // The balance is read after the race has started, so the later check of +1005 measures
            // only what the finish pays.
            long before = Coins;
            Command("move cabin(Clone) 20 0.5"); Command("wait 1");   // on the ground
            Drive(40, 60);                                             // in the air
            Command("move cabin(Clone) 80 0.5"); Command("wait 1");   // landed: the airtime counts
            Assert.InRange(CoreData.CurrentLevel.flightTime, 1.5f, 2.5f);
            Drive(100);
            CloseNotices();
            Command("wait 3");
            Assert.True(Open("splashFinish"));
            Assert.Equal(before + 1005, Coins);
            // AllLevel[1] is where the finished race's record is kept and checked.
            var level = CoreData.AllLevel[1];
            Assert.True(level.WasComplete);
            Assert.Equal(50f, level.RecordMileage);
            Assert.NotEmpty(level.RecordTimePoint);
            // The finish splash's menu item returns to the rover builder of the same scene, not to
            // the main menu, so BtnPlay can start the next race at once.
            Command("tap splashFinish/menuUIItem"); Command("wait 1");
            Assert.Equal(CoreData.GameState.roverBuilderMenu, CoreData.gameState);
            Command("tap BtnPlay"); Command("wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Empty(Errors);
        }

        // the three fail endings, each from its own trigger (GameKit.End)
        [Theory]
        [InlineData(CoreData.GameState.fuelEmpty)]
        [InlineData(CoreData.GameState.pilotDown)]
        [InlineData(CoreData.GameState.criticalAltitude)]
        public void FailEndingOpensTheLevelEnd(CoreData.GameState ending) {
            StartGame(12);
            CloseTutorials();
            Drive(20);
            // The ending is forced through GameKit rather than driven into, so each of the three
            // triggers is tested on its own.
            End(ending);
            Assert.Equal(ending, CoreData.gameState);
            Command("wait 3.5");
            // The screen contents are passed as the failure message, so a missing splash shows
            // what was open instead.
            Assert.True(Open("splashLevelEnd"), Screen());
            // Only fuelEmpty counts a fuel death and only pilotDown counts a pilot-down death, so
            // criticalAltitude must leave both counters at 0.
            Assert.Equal(ending == CoreData.GameState.fuelEmpty ? 1 : 0, CoreData.CurrentLevel.totalDeathsByGazoline);
            Assert.Equal(ending == CoreData.GameState.pilotDown ? 1 : 0, CoreData.CurrentLevel.totalDeathsByPilotDown);
            // A failed ending must not mark the level complete.
            Assert.False(CoreData.AllLevel[1].WasComplete);
            Assert.Empty(Errors);
        }

        [Fact]
        public void PauseResumeRestartAndMenu() {
            StartGame(12);
            CloseTutorials();
            // The pause splash opening and the state becoming pause are checked separately,
            // because one can happen without the other.
            Command("tap BtnPause"); Command("wait 0.5");
            Assert.True(Open("splashPause"));
            Assert.Equal(CoreData.GameState.pause, CoreData.gameState);
            Command("tap btnResume"); Command("wait 0.5");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            // restart goes back to the builder of a new Game scene; play starts the race again
            Command("tap BtnPause"); Command("tap btnRestart"); Command("wait 2");
            Assert.Equal(CoreData.GameState.roverBuilderMenu, CoreData.gameState);
            CloseTutorials(); Command("tap BtnPlay"); Command("wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            CloseTutorials(); Command("tap BtnPause"); Command("tap btnMainMenu"); Command("wait 3");
            // Leaving through the pause menu unloads the Game scene.
            Assert.Equal("MenuNew", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(Errors);
        }
    }
}
