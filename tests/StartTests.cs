using RC;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
    public class StartTests : GameTest {
        [Fact]
        public void LoaderStartsServicesAndOpensTheFirstMission() {
            StartGame(1);
            var controller = Find<GameLoaderController>();
            Assert.NotNull(controller);
            // the extensions object starts inactive and is switched on by the controller
            Assert.True(Find<ExtentionsInitializer>().gameObject.activeInHierarchy);
            EngineHost.Run(12);
            Assert.True(GameLoaderController.AllComponentsWasLoadedState);
            // a player with no race yet goes straight into mission 1 (the Game scene)
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(CoreData.GameModes.Normal, CoreData.gameMode);
            // the controller survives the scene load
            Assert.NotNull(Find<GameLoaderController>());
        }
    }
}
