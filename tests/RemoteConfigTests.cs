/*
 * Checks the config parser on single lines, then that the config fetched at start sets game
 * values, is kept and applied on a later start with no server, and is asked for again on return
 * from a pause in a new session. Expected values come from the stub server's config file through
 * Served, so the assertions follow whatever that file serves. Server address and event handler are
 * restored in the finally block.
 */
using System;
using System.IO;
using System.Linq;
using RC;
using RC.MiniGame;
using Xunit;

namespace Tests {
    public class RemoteConfigTests : FreshGameTest {
        static int Served(string key) {
            string line = File.ReadAllLines(RepoPath("stubs/Server/remote_config.txt")).First(l => l.StartsWith(key + ":"));
            // Takes the text after "value=" (six characters) up to the first ';', so "k: value=5;
            // x=1" gives 5.
            return int.Parse(line.Substring(line.IndexOf("value=") + 6).Split(';')[0]);
        }

        // one "key: sub=value; ..." a line; cells stop at the first bad one, a line without exactly one ':' or
        // without a good first cell is dropped ("" = dropped)
        [Theory]
        [InlineData("k: a=1; b=2", "a=1;b=2")]
        [InlineData("k: a=1; b; c=3", "a=1")]
        [InlineData("k: =1; a=2", "")]
        [InlineData("k a=1", "")]
        public void ParserKeepsCellsUpToTheFirstBadOne(string line, string kept) {
            // A valid "doc" line is put first, so the tested line survives only if the result has
            // two entries, with it at index 1.
            var parsed = ConfigParser.ParseStringToParametrs("doc: value=1\n" + line + "\n");
            Assert.Equal(kept, parsed.Count == 2 ? parsed[1].ParametrsToString() : "");
        }

        // "trophy" marks an item won with a trophy: -1, whether or not a default price is given
        [Fact]
        public void TrophyPriceIsTheMarkerWithOrWithoutADefault() {
            var param = ConfigParser.ParseStringToParametrs("doc: value=1\nk: price=trophy\n")[1];
            Assert.Equal(-1, param.GetPriceValue("price"));
            Assert.Equal(-1, param.GetPriceValue("price", 500));
        }

        [Fact]
        public void ConfigIsDownloadedAppliedAndKeptForTheNextStart() {
            // Both set to -1 beforehand so the equality checks prove the config wrote them.
            CoreDataShop.CoinsInDropBox = -1;
            MiniGames.MaxCountOfSpins = -1;
            // Stays null until the loading event fires; the flag it gets is true after a download
            // and false when the kept copy is used.
            bool? applied = null;
            Action<bool> done = a => applied = a;
            CoreDataConfigManager.LoadingConfigWasComplete += done;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            try {
                CoreDataConfigManager.LoadParametrs();
                Assert.True(FreshProcess.RunUntil(() => applied != null));
                Assert.True(applied.Value);
                Assert.Equal(Served("game_coins_in_box"), CoreDataShop.CoinsInDropBox);
                Assert.Equal(Served("game_roulette_max_free_spins"), MiniGames.MaxCountOfSpins);

                // next start, no server: the kept copy is applied
                CoreDataShop.CoinsInDropBox = -1;
                MiniGames.MaxCountOfSpins = -1;
                FreshProcess.Restart();
                // Set after the restart and before the start, so this start cannot download and
                // must fall back to the kept copy.
                Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
                applied = null;
                StartGame(1);
                Assert.True(FreshProcess.RunUntil(() => applied != null, 10));
                Assert.False(applied.Value);
                Assert.Equal(Served("game_coins_in_box"), CoreDataShop.CoinsInDropBox);
                Assert.Equal(Served("dc_maxlives"), CoreData.GameModes.Moon.Data.MaxAttempts);
                Assert.Equal(Served("game_roulette_max_free_spins"), MiniGames.MaxCountOfSpins);

                // back from a background past the alarm after a download (a new session): asked again at once
                Environment.SetEnvironmentVariable("GAME_SERVER", server);
                // Marks a download as done and the reload alarm as already expired, so resuming
                // after a pause with a bumped session count sends a new request.
                CoreDataConfigManager.ConfigWasLoaded = true;
                GlobalTimeCounter.AddNewAlarm("CanLoadedNewConfig", 0f);
                UnityEngine.EngineHost.Pause(true);
                UnityEngine.PlayerPrefs.SetInt("Analytics.sessionCount", UnityEngine.PlayerPrefs.GetInt("Analytics.sessionCount") + 1);
                applied = null;
                UnityEngine.EngineHost.Pause(false);
                Assert.True(FreshProcess.RunUntil(() => applied != null));
            } finally {
                // The event is static, so the handler is removed even on failure to keep it out of
                // later tests.
                CoreDataConfigManager.LoadingConfigWasComplete -= done;
                Environment.SetEnvironmentVariable("GAME_SERVER", server);
            }
        }
    }
}
