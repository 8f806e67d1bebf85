using RC;
using TORDATOR;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
    public class MenuTests : MenuTest {
        // Job 5: one offer at start, the mode tiles, page moves and back; the offer's play starts a daily challenge.
        [Fact]
        public void TilesPagesBackAndTheOfferAtStart() {
            StartMenu();
            Assert.Equal("DailyChallengeOffer", Top);
            Do("key Escape");
            Assert.Null(Top);
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashCouponReward);
            Assert.Contains("You received", Screen);   // the coupon reward window shows on its first opening
            Do("key Escape");
            var screen = Screen;
            foreach (var tile in new[] { "Planets", "Challenges", "Tournaments", "Trophies", "Minigames" }) Assert.Contains("[MainMesh] " + tile, screen);
            Assert.DoesNotContain("Cash games", screen);   // only after more than 3 starts
            var pages = new[] { "Planets", "PlayMenu", "Challenges", "TiersOfChallengesMenu", "Trophies", "TrophyMenu",
                "Minigames", "MiniGames", "SettingsButton", "Settings" };
            for (int i = 0; i < pages.Length; i += 2) {
                Do("tap " + pages[i], "wait 1");
                Assert.Equal(pages[i + 1], PageController.CurrentPage.ToString());
                Do("key Escape", "wait 1");
                Assert.Equal(Pages.Id.MainMenu, PageController.CurrentPage);
            }
            Do("tap Challenges", "wait 1", "tap dailyChallengeButton", "tap btn_play", "wait 2");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(CoreData.GameModes.DailyChallenges, CoreData.gameMode);
            Assert.Empty(Errors);
        }
    }
}
