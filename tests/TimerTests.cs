using System;
using RC;
using UnityEngine;
using Xunit;

namespace Tests {
    public class TimerTests : FreshGameTest {
        [Fact]
        public void AlarmsAndPlayTimeSurviveARestart() {
            StartGame(1);
            GlobalTimeCounter.AddNewAlarm("testAlarm", 1000f);
            EngineHost.Run(3);
            TimeSpan played = CoreData.MainData.TotalGameTime;
            Assert.True(played.TotalSeconds >= 3);
            EngineHost.Quit();
            FreshProcess.Restart();
            StartGame(1);
            Assert.InRange(GlobalTimeCounter.GetLeftTime("testAlarm"), 990f, 1000f);
            Assert.True(CoreData.MainData.TotalGameTime >= played);
        }

        [Fact]
        public void AlarmsRefillLivesEndTheStarterPackAndANewDayResetsCounters() {
            StartGame(1);
            ChallengeData.TodayLiveBoughtCount = 2;
            CoreData.TodayAdViewsCount = 4;
            GameMode.DataOfGameMode lives = CoreData.GameModes.Moon.Data;
            lives.Attempts = lives.MaxAttempts - 1;
            Assert.True(GlobalTimeCounter.AlarmIsActive("MoonAttempts1"));
            // the life timer, the starter-pack window and the day run out
            GlobalTimeCounter.AddNewAlarm("MoonAttempts1", 0f, true);
            GlobalTimeCounter.AddNewAlarm("starterPackAlarm", 0f);
            GlobalTimeCounter.AddNewAlarm("NewDayAlarm", 0f);
            EngineHost.Frame();
            Assert.Equal(lives.MaxAttempts, lives.Attempts);
            Assert.Equal(1, PlayerPrefs.GetInt("StarterPackComplete"));
            Assert.Equal(0, ChallengeData.TodayLiveBoughtCount);
            Assert.Equal(0, CoreData.TodayAdViewsCount);
            Assert.True(GlobalTimeCounter.GetLeftTime("NewDayAlarm") > 0);
        }
    }
}
