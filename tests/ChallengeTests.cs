using RC;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
    public class ChallengeTests : MenuTest {
        // Job 7: tiers, buying a tier (store: unpaid), play a level, no lives: more for coins or for a video.
        [Fact]
        public void TiersLivesAndPlay() {
            StartMenu();
            Do("key Escape", "tap Challenges", "wait 1");
            var moon = CoreData.GameModes.Moon.ChallengeData;
            Assert.Contains("[unlockTierInfoText] Each completed level gives " + moon.GetPriceOfTier(1), Screen);   // the next tier's reward
            Assert.Equal(ChallengeData.ChallengeStatus.UNLOCKED, moon.GetTierStatus(0));
            Assert.Equal(ChallengeData.ChallengeStatus.LOCKED, moon.GetTierStatus(1));
            Assert.Equal(ChallengeData.ChallengeStatus.LOCKED, moon.GetTierStatus(8));   // tier 9 is there (the Alien and Bigfoot trophies' task)
            Do("tap buyButton", "wait 1");
            Assert.Equal(ChallengeData.ChallengeStatus.LOCKED, moon.GetTierStatus(1));
            Do("tap Level 0", "wait 2");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.NotNull(UnityEngine.EngineHost.Find("LivesBarOfUIElement/life2"));   // three lives shown in the builder
            moon.Attempts = 2;   // a life spent: its icon goes
            Assert.Null(UnityEngine.EngineHost.Find("LivesBarOfUIElement/life2"));
            Assert.NotNull(UnityEngine.EngineHost.Find("LivesBarOfUIElement/life1"));
            Assert.Equal(1, ((GameModeChallenges)CoreData.gameMode).ChallengeId);
            moon.Attempts = 0;
            Coins = 1000;
            Do("tap BtnPlay");
            Assert.Equal("NoDailyLivesMessage", Top);
            Do("tap btnPayCoins");
            Assert.Equal(1000 - 3 * ChallengeData.LIFE_PRICE, Coins);
            Assert.Equal(3, moon.Attempts);
            Assert.Equal(ChallengeData.LIFE_PRICE + ChallengeData.LIFE_PRICEADD, ChallengeData.DailyLivePrice);
            Assert.NotEqual(CoreData.GameState.carBuild, CoreData.gameState);   // the race starts
            moon.Attempts = 0;
            RC.UI.NoDailyLivesMessage.instance.ShowMessage();
            Do("tap btnWatchVideo", "wait 2");
            Assert.Equal(3, moon.Attempts);
            Assert.Empty(Errors);
        }
    }
}
