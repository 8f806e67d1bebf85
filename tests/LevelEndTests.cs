/*
 * Each test drives a race past the checkpoint, ends it with a chosen game state, waits for the
 * level-end splash, then taps one of its buttons. The asserts check the coin balance, the game
 * state and the current level's checkpoint and refuel counters.
 */
using RC;
using RC.Currency;
using UnityEngine;
using Xunit;
using static Host.Program;

namespace Tests {
    // Job 19: the level-end splash: continue from the checkpoint (coins or a video), refuel for a video, coins for a video.
    public class LevelEndTests : RaceTest {
        /// <summary>
        /// This is shared setup: start the race, drive, end with the given state, and wait 4
        /// seconds so the splash can open. If it does not open, the screen text becomes the failure
        /// message.
        /// </summary>
        void EndAfterCheckpoint(CoreData.GameState ending) {
            StartGame(12);
            CloseTutorials();
            Drive(40, 45);
            End(ending);
            Command("wait 4");
            Assert.True(Open("splashLevelEnd"), Screen());
        }

        [Fact]
        public void CheckpointForCoinsRestoresTheRoverAndTooFewCoinsShowTheMessage() {
            // With 100 the checkpoint button charges coins in this test; the video test sets it to
            // 1 instead.
            CoreDataSocial.AdVideoCheckpointProb = 100;
            EndAfterCheckpoint(CoreData.GameState.criticalAltitude);
            CurrencyManager.GetCurrency(CurrencyType.COINS).SetBalance(10);
            Command("tap checkPointBtn"); Command("wait 1");
            Assert.True(Open("splashMessageBox"));
            Assert.True(Open("splashLevelEnd"));   // the message box leaves the level end open under it
            Command("key Escape"); Command("wait 1");
            // Closing the message leaves the 10 coins untouched: too few coins charge nothing.
            Assert.Equal(10, Coins);
            CurrencyManager.GetCurrency(CurrencyType.COINS).SetBalance(100);
            Command("tap checkPointBtn"); Command("wait 1");
            // 100 becomes 50, so the continue cost 50 coins.
            Assert.Equal(50, Coins);
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Equal(1, CoreData.CurrentLevel.CountOfUsingCheckpoint);
            // The rover is back near the checkpoint it passed.
            Assert.InRange(EngineHost.Find("cabin(Clone)").transform.position.x, 40f, 48f);
            Assert.Empty(Errors);
        }

        [Fact]
        public void CheckpointForAVideo() {
            CoreDataSocial.AdVideoCheckpointProb = 1;
            EndAfterCheckpoint(CoreData.GameState.pilotDown);
            Command("tap checkPointBtn"); Command("wait 1");
            // Continuing by video leaves the coin balance at 100.
            Assert.Equal(100, Coins);
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Equal(1, CoreData.CurrentLevel.CountOfUsingCheckpoint);
            Assert.Empty(Errors);
        }

        // the video button refuels after running dry, and pays coins after any other ending
        [Theory]
        [InlineData(CoreData.GameState.fuelEmpty)]
        [InlineData(CoreData.GameState.pilotDown)]
        public void VideoRefuelsOrPaysCoins(CoreData.GameState ending) {
            EndAfterCheckpoint(ending);
            // The balance is kept so the bonus can be checked after the tap.
            long before = Coins;
            Assert.Contains(ending == CoreData.GameState.fuelEmpty ? "Refuel the rover" : CoreData.GetVideoViewBonus() + " Get free coins", Screen());
            Command("tap btnWatchVideo"); Command("wait 1");
            if (ending == CoreData.GameState.fuelEmpty) {
                Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
                // A refuel counts once and does not count as a death by fuel.
                Assert.Equal(1, CoreData.CurrentLevel.countOfRefuel);
                Assert.Equal(0, CoreData.CurrentLevel.totalDeathsByGazoline);
            } else Assert.Equal(before + CoreData.GetVideoViewBonus(), Coins);
            Assert.Empty(Errors);
        }
    }
}
