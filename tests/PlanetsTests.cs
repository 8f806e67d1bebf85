using RC;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
    public class PlanetsTests : MenuTest {
        // Job 6: progress per planet, too few coins (message), buy with coins, play; the first finish pays the config's award.
        [Fact]
        public void ProgressBuyAndPlay() {
            StartMenu();
            Do("key Escape", "tap Planets", "wait 1");
            Assert.Contains("Progress: 0% (0m)", Screen);
            Coins = 100;
            Do("tap Mars/buyButton");
            Assert.Equal("MessageBox", Top);
            Assert.Contains("You need 400", Screen);
            Do("key Escape");
            Coins = 700;
            Do("tap Mars/buyButton", "wait 1");
            Assert.Equal(200, Coins);
            Assert.True(CoreData.AllLevel[2].Purchased);
            Assert.Equal(2, Count(Screen, "[MainMesh] Progress:"));   // Mars now shows its progress too
            Assert.DoesNotContain("] 500", Screen);                     // and no longer its price
            Do("tap Mars", "wait 2");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(CoreData.GameModes.Normal, CoreData.gameMode);
            Assert.Equal(2, CoreData.CurrentLevel.levelID);
            Do("tap BtnPlay", "wait 1", "move cabin(Clone) 40 2", "wait 1", "move cabin(Clone) 60 2", "wait 1", "move cabin(Clone) 100 2", "wait 1", "tap trophyTskNotification/btnClose", "wait 3");
            Assert.Equal(200 + 5 + 1200, Coins);
            Assert.Empty(Errors);
        }
    }
}
