using System;
using RC;
using RC.Currency;
using UnityEngine;
using Xunit;

namespace Tests {
    public class SyncTests : FreshGameTest {
        readonly string player = Environment.GetEnvironmentVariable("GAME_PLAYER_ID");
        // a new account on the server each test (the game reads a Play Games id "gNNN" as "G:NNN")
        readonly string me = "G:" + Guid.NewGuid().ToString("N");

        public SyncTests() {
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "g" + me.Substring(2));
            PlayerPrefs.SetInt("splashTutorial_2", 1);
            PlayerPrefs.SetInt("totalCountOfRace", 1);
        }

        public override void Dispose() {
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", player);
            base.Dispose();
        }

        static int Coins { get { return CurrencyManager.GetCurrency(CurrencyType.COINS).Balance; } }

        [Fact]
        public void ProfileIsUploadedAndMergedOnASecondDevice() {
            CurrencyManager.SetMoney(900, CurrencyType.COINS);
            CoreData.AllLevel[2] = new LevelData(2, true) { RecordTimePoint = { 12.5 } };   // Mars raced here (its record times)
            CoreDataSaver.SaveLevelByID(2);
            StartGame(1);
            // profile_check answers "sync": the profile is uploaded and the server's sync id kept
            Assert.True(FreshProcess.RunUntil(() => CoreDataSync.service_lastSyncID > 0));
            // a second device (save folder) where the player has 200 coins meets a new start of the server (its data
            // file read back): profile_check answers "merge", and the merge keeps the larger count
            string url = Environment.GetEnvironmentVariable("GAME_SERVER");
            var again = StandIn.GameServer.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER", again.Url);
            try {
                FreshProcess.Restart();
                EngineHost.PersistentDataPath = System.IO.Path.Combine(EngineHost.PersistentDataPath, "second-device");
                PlayerPrefs.SetInt("splashTutorial_2", 1);
                PlayerPrefs.SetInt("totalCountOfRace", 1);
                CurrencyManager.SetMoney(200, CurrencyType.COINS);
                CoreData.AllLevel[2] = new LevelData(2, true);   // Mars bought and never raced here
                CoreDataSaver.SaveLevelByID(2);
                StartGame(1);
                Assert.True(FreshProcess.RunUntil(() => CoreDataSync.service_lastSyncID > 0));
                Assert.Equal(900, Coins);
                Assert.Equal(new[] { 12.5 }, CoreData.AllLevel[2].RecordTimePoint);   // an empty list keeps the server's times
            } finally {
                again.Stop();
                Environment.SetEnvironmentVariable("GAME_SERVER", url);
            }
        }

        // a merged profile the game cannot read (a number among the finished special events) is a failed
        // response: nothing of it is applied, the special event finished here stays finished
        [Fact]
        public void UnreadableMergedProfileIsNotApplied() {
            using (var web = new System.Net.WebClient())
                web.UploadValues(Environment.GetEnvironmentVariable("GAME_SERVER") + "/android/profile_sync", new System.Collections.Specialized.NameValueCollection {
                    { "profile", "{\"service_GCUserID\":\"" + me + "\",\"set_SpecialEvents\":[7]}" } });
            PlayerPrefsX.SetStringArray("SpecialEvents", new[] { "Halloween2016" });
            StartGame(1);
            Assert.True(FreshProcess.RunUntil(() => Log.Exists(l => l.Contains("Error converting data"))));
            Assert.Contains("Halloween2016", CoreData.CompletedSpecialEvents);
            Assert.Equal(0UL, CoreDataSync.service_lastSyncID);
        }

        [Fact]
        public void AccountSwitchKeepsEachPlayersProgress() {
            CoreDataLoader.LoadContentFromAsset();
            CoreDataLoader.LoadAllData();
            CurrencyManager.SetMoney(4321, CurrencyType.COINS);
            PlayerPrefsX.SetStringArray("AllGCUserID", new[] { me });
            PlayerPrefs.SetString("GCUserDataBy_0", CoreDataSync.GetJSonSyncData(me).ToJSon());
            // the device was last used by another account, with 777 coins
            CurrencyManager.SetMoney(777, CurrencyType.COINS);
            PlayerPrefs.SetString("OldGCUserID", "someone-else");
            FreshProcess.Restart();
            StartGame(1);
            Assert.True(FreshProcess.RunUntil(() => PlayerPrefs.GetString("OldGCUserID") == me));
            Assert.Equal(4321, Coins);
            Assert.Equal(new[] { me, "someone-else" }, PlayerPrefsX.GetStringArray("AllGCUserID"));
            Assert.Contains("777", PlayerPrefs.GetString("GCUserDataBy_1"));
        }
    }
}
