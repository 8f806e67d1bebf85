using RC;
using UnityEngine;
using Xunit;

namespace Tests {
    public class SettingsTests : MenuTest {
        // Job 10: sound and music toggles saved, statistics, language, help, stop ads for a video, leaderboard, achievements.
        [Fact]
        public void TogglesScreensAndStopAds() {
            // few starts, but installed two days and an hour ago: past the 24 hours without ads
            StartMenu(() => PlayerPrefs.SetString("InstallDataTime", System.DateTime.UtcNow.AddHours(-49).Ticks.ToString()));
            Do("key Escape", "tap SettingsButton", "wait 1");
            bool effects = CoreDataOptions.soundEffectActive, music = CoreDataOptions.soundMusicActive;
            Do("tap soundEffectButton", "tap soundMusicButton");
            Assert.Equal(effects ? 0 : 1, PlayerPrefs.GetInt("SoundEffect"));
            Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("SoundMusic"));
            Assert.NotEqual(music, CoreDataOptions.soundMusicActive);
            Do("tap statsButton");
            Assert.Equal("SplashStatistics", Top);
            Assert.Contains("Parts bought", Screen);
            Do("key Escape", "tap languageButton");
            Assert.Equal("SplashSwitchLanguage", Top);
            Do("tap Language_EN");
            Assert.Null(Top);
            Do("tap helpButton");
            Assert.Equal("SplashHelp", Top);
            Do("key Escape", "tap gameCenterButton", "tap achievementsButton", "tap stopAdsButton");
            Assert.Equal("SplashADSMessage", Top);
            Do("tap btnWatchVideo", "wait 2");
            Assert.Null(Top);
            Assert.True(GlobalTimeCounter.AlarmIsActive("BlockAd"));
            Assert.Empty(Errors);
        }
    }
}
