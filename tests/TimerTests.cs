/*
 * Checks the game's named countdown alarms across the life of the process: an alarm and total play
 * time kept across a quit and restart, expired alarms firing their effects within one frame, and
 * lives refilled by alarms when the clock, set through GAME_CLOCK, jumps forward between restarts.
 * The restart tests quit the engine before restarting the process and then start a game again.
 */
using System;
using RC;
using UnityEngine;
using Xunit;

namespace Tests {
    public class TimerTests : FreshGameTest {
        [Fact]
        public void AlarmsAndPlayTimeSurviveARestart() {
            StartGame(1);
            // A 1000 s alarm: after a few seconds of play and a restart, its remaining time must
            // land between 990 and 1000, so it was neither reset nor lost.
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
            // Dropping one attempt below the maximum is what starts the first life alarm, which
            // the next line checks.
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
            // The new-day alarm is scheduled again rather than left expired.
            Assert.True(GlobalTimeCounter.GetLeftTime("NewDayAlarm") > 0);
        }

        // daily lives lost, then restarts with the network clock 15 and 50 minutes on: lives come back as their alarms say
        [Fact]
        public void DailyLivesComeBackAcrossRestarts() {
            var t0 = new DateTime(2026, 3, 2, 12, 0, 0);
            Func<int, int> startAt = minutes => {
                // The "s" format gives the sortable form, for example 2026-03-02T12:15:00 for 15
                // minutes.
                Environment.SetEnvironmentVariable("GAME_CLOCK", t0.AddMinutes(minutes).ToString("s"));
                StartGame(1);
                return CoreData.GameModes.Moon.Data.Attempts;
            };
            // The finally block sets GAME_CLOCK to null, which removes the variable, so later
            // tests see the real clock even when an assertion fails.
            try {
                startAt(0);
                CoreData.GameModes.Moon.Data.Attempts = 0;
                EngineHost.Quit();
                FreshProcess.Restart();
                Assert.Equal(1, startAt(15));
                Assert.InRange(GlobalTimeCounter.GetLeftTime("MoonAttempts2") + GlobalTimeCounter.GetLeftTime("MoonAttempts3"), 19 * 60f, 20 * 60f);
                EngineHost.Quit();
                FreshProcess.Restart();
                Assert.Equal(3, startAt(50));
                Assert.False(GlobalTimeCounter.AlarmIsActive("MoonAttempts1") || GlobalTimeCounter.AlarmIsActive("MoonAttempts2") || GlobalTimeCounter.AlarmIsActive("MoonAttempts3"));
            }
            finally { Environment.SetEnvironmentVariable("GAME_CLOCK", null); }
        }
    }
}
