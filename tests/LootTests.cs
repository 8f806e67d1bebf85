using RC;
using Xunit;
using static Host.Program;

namespace Tests {
    // The rules a race rests on: loot collection by type, and loot restored with the checkpoint snapshot.
    public class LootTests : RaceTest {
        // mission 1 with its loot of the given type (as a level scene would hold it)
        BaseLoot StartWith(BaseLoot.LootType type) {
            Host.Scenes.Register();
            var level = typeof(Host.Scenes).GetMethod("LevelScene", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            UnityEngine.EngineHost.RegisterScene(3, "Lvl_1", () => { level.Invoke(null, new object[] { true, false, 100f }); Find<Loot>().lootType = type; });
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            UnityEngine.EngineHost.Run(12);
            CloseTutorials();
            return Find<Loot>();
        }

        [Fact]
        public void DropBoxPaysItsCoins() {
            StartWith(BaseLoot.LootType.DropBox);
            long before = Coins;
            Drive(60);
            Assert.Equal(before + CoreDataShop.CoinsInDropBox, Coins);
            Assert.Equal(1, CoreData.CurrentLevel.countOfBox);
        }

        // a battery refills the energy; after a restart from the checkpoint before it, it can be taken again
        [Fact]
        public void BatteryRefillsAndComesBackAtTheCheckpoint() {
            CoreDataSocial.AdVideoCheckpointProb = 100;
            var loot = StartWith(BaseLoot.LootType.Battary);
            CoreData.CurrentLevel.energyRealLimit = 10;
            CoreData.CurrentLevel.energy = 5;
            Drive(40, 60);
            Assert.InRange(CoreData.CurrentLevel.energy, 9f, 10f);
            Assert.Equal(1, CoreData.CurrentLevel.totalJerrycansCollected);
            Command("wait 1");
            Assert.False(loot.gameObject.activeSelf);
            End(CoreData.GameState.criticalAltitude); Command("wait 4");
            Command("tap checkPointBtn"); Command("wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.True(loot.gameObject.activeSelf);
            Drive(60);
            Assert.Equal(2, CoreData.CurrentLevel.totalJerrycansCollected);
            Assert.Empty(Errors);
        }
    }
}
