using System;
using System.Collections.Specialized;
using System.Net;
using RC;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
    public class TournamentTests : MenuTest {
        // Job 8: data from the server (another player leads), the launcher's top list, play, the race result sent:
        // the server then places the player.
        [Fact]
        public void DataPlayAndResultSent() {
            using (var web = new WebClient())
                web.UploadValues(Environment.GetEnvironmentVariable("GAME_SERVER") + "/android/tournament_result", new NameValueCollection {
                    { "gc_id", "rival-" + Guid.NewGuid() }, { "name", "Rival" }, { "result", "100000" } });
            StartMenu();
            Do("key Escape", "tap Tournaments", "wait 1", "tap TournamentTypePlane");
            Assert.True(FreshProcess.RunUntil(() => CoreDataSocial.Tournament.isDataLoaded));
            Do("wait 1");
            Assert.Contains("[valueText] 100000M", Screen);   // the top list: the leader's result
            Assert.Contains("[gravityValueText]", Screen);
            Do("tap playButton", "wait 3");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.IsType<GameModeTournament>(CoreData.gameMode);
            Assert.Equal(-CoreDataSocial.Tournament.Gravity, UnityEngine.Physics2D.gravity.y);   // the page's gravity
            Do("tap BtnPlay", "wait 1", "move cabin(Clone) 60 2", "wait 1");
            CoreData.CurrentLevel.energy = 0.1f;   // runs out of energy: a tournament run ends by failing
            Do("wait 3");
            CloseSplashes();
            Do("wait 4");
            Assert.Equal(30, CoreDataSocial.Tournament.OldRecord);
            // the rover sent with the result: the never edited grid with its cabin
            Assert.Contains(Log, l => l.Contains("key=rover;") && l.Contains("|" + (int)CoreDataShop.PartType.cabin + ":0|"));
            CoreDataSocial.Tournament.isDataLoaded = false;
            SyncManager.GetTournamentData();
            Assert.True(FreshProcess.RunUntil(() => CoreDataSocial.Tournament.isDataLoaded));
            Assert.True(CoreDataSocial.Tournament.Position_MyResult >= 30);
            Assert.NotNull(CoreDataSocial.Tournament.Position_My);
            Assert.Contains("Rival", CoreDataSocial.Tournament.LeadersName);
            Assert.Empty(Errors);
        }
    }
}
