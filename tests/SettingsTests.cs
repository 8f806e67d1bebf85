using RC;
using UnityEngine;
using Xunit;

namespace Tests {
    public class SettingsTests : MenuTest {
        // Job 10: sound and music toggles saved, statistics, language, help, stop ads for a video, leaderboard, achievements.
        [Fact]
        public void TogglesScreensAndStopAds() {
            StartMenu(() => {
                // few starts, but installed two days and an hour ago: past the 24 hours without ads
                PlayerPrefs.SetString("InstallDataTime", System.DateTime.UtcNow.AddHours(-49).Ticks.ToString());
                // Mars done in 42.5 s and the trophy that gives the view-from-above achievement claimed
                CoreData.AllLevel[2] = new LevelData(2, true) { WasComplete = true };
                CoreData.AllLevel[2].RecordTimePoint.Add(42.5);
                CoreDataSaver.SaveLevelByID(2);
                PlayerPrefsX.SetStringArray("Trophy_561", new[] { "1=4" });
                CoreDataProtection.WriteCheckData("Trophy_561", "1=4");
                Social.Scores.Clear(); Social.Achievements.Clear();
            });
            Do("key Escape", "tap SettingsButton", "wait 1");
            bool effects = CoreDataOptions.soundEffectActive, music = CoreDataOptions.soundMusicActive;
            Do("tap soundEffectButton", "tap soundMusicButton");
            Assert.Equal(effects ? 0 : 1, PlayerPrefs.GetInt("SoundEffect"));
            Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("SoundMusic"));
            Assert.NotEqual(music, CoreDataOptions.soundMusicActive);
            Do("tap statsButton");
            Assert.Equal("SplashStatistics", Top);
            Assert.Contains("Parts bought", Screen);
            Assert.Contains(" 0 0 -", Screen);   // no daily challenge played: none completed, no fails, no hardest one
            Do("key Escape", "tap languageButton");
            Assert.Equal("SplashSwitchLanguage", Top);
            Do("tap Language_EN");
            Assert.Null(Top);
            Do("tap helpButton");
            Assert.Equal("SplashHelp", Top);
            // the menu reported the record (in ms) and the achievement that the leaderboard and achievements screens show
            Do("key Escape", "tap gameCenterButton", "tap achievementsButton");
            Assert.Equal(42500, Social.Scores["leaderboard_mars"]);
            Assert.Equal(100, Social.Achievements["achievement_viewfromabove"]);
            Do("tap stopAdsButton");
            Assert.Equal("SplashADSMessage", Top);
            Do("tap btnWatchVideo", "wait 2");
            Assert.Null(Top);
            Assert.True(GlobalTimeCounter.AlarmIsActive("BlockAd"));
            // hidden while the ad-free time runs, the button is back on the next visit after it ends
            Do("key Escape", "wait 1", "tap SettingsButton", "wait 1");
            Assert.Null(Active<RC.UI.SimpleBtn>(b => b.name == "stopAdsButton"));
            GlobalTimeCounter.DeleteAlarm("BlockAd");
            Do("key Escape", "wait 1", "tap SettingsButton", "wait 1");
            Assert.NotNull(Active<RC.UI.SimpleBtn>(b => b.name == "stopAdsButton"));
            Assert.Empty(Errors);
        }
    }
}
