using System;
using System.Linq;
using RC;
using RC.SDK;
using Xunit;

namespace Tests {
    public class NotificationTests : ServiceTest {
        // the seconds of the notification scheduled for a sender, from the log of the Android plugin
        int? Scheduled(string sender) {
            string head = "Notification scheduled: id=" + CryptUtility.Md5IntByString(sender) + " in ";
            var line = Log.LastOrDefault(l => l.StartsWith(head));
            return line == null ? (int?)null : int.Parse(line.Substring(head.Length).Split(' ')[0]);
        }

        [Fact]
        public void LivesSpinsAndTheDailyChallengeGetReminders() {
            StartGame(1);
            var moon = CoreData.GameModes.Moon.ChallengeData;
            moon.Attempts = moon.MaxAttempts;
            moon.Attempts = moon.MaxAttempts - 1;     // a life lost starts its refill timer
            RC.MiniGame.MiniGames.MaxCountOfSpins = 3;    // the default; a config in an earlier test may change it
            CoreData.SpinsAvailable = 0;
            SpinTime.SaveSpinTime();                   // the free spin was just taken
            GlobalTimeCounter.AddNewAlarm("DailyChallengeTimer", 3600);
            UnityEngine.EngineHost.Pause(true);        // the game goes to the background
            Assert.InRange(Scheduled("MoonAttempts").Value, 1, (int)GlobalTimeCounter.GetLeftTime("MoonAttempts1"));
            Assert.InRange(Scheduled("SpinsRemains").Value, 1, 24 * 3600);
            Assert.InRange(Scheduled("DailyChallengeTimer").Value - (int)TimerPresets.Restart_new_daily_notif, 3598, 3600);
            // every scheduled sender is kept for cancelling
            Assert.Subset(NotificationManager.GetAllReceivedNotifiactionID().ToHashSet(), new[] { "MoonAttempts", "SpinsRemains", "DailyChallengeTimer" }.ToHashSet());
        }

        // Network time is asked at start and when the game comes back; until an answer comes the spin reminder waits
        // for it (DateChanged), then the time server's clock is used.
        [Fact]
        public void NetworkTimeIsAskedAndUsedWhenItComes() {
            string timeServer = Environment.GetEnvironmentVariable("GAME_TIME_SERVER");
            using (var silent = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0))) {
                try {
                    Environment.SetEnvironmentVariable("GAME_TIME_SERVER", silent.Client.LocalEndPoint.ToString());
                    Environment.SetEnvironmentVariable("GAME_CLOCK", "2016-10-26T12:00:00");
                    StartGame(1);
                    CoreData.SpinsAvailable = 0;
                    SpinTime.SaveSpinTime();
                    UnityEngine.EngineHost.Pause(true);
                    Assert.False(NTP.IsOk);
                    Assert.Null(Scheduled("SpinsRemains"));
                    Environment.SetEnvironmentVariable("GAME_TIME_SERVER", timeServer);
                    UnityEngine.EngineHost.Pause(false);
                    Assert.True(FreshProcess.RunUntil(() => NTP.IsOk));
                    Assert.InRange(NTP.Instance.DateNow, new DateTime(2016, 10, 26, 12, 0, 0), new DateTime(2016, 10, 26, 12, 1, 0));
                    Assert.NotNull(Scheduled("SpinsRemains"));
                } finally {
                    Environment.SetEnvironmentVariable("GAME_TIME_SERVER", timeServer);
                    Environment.SetEnvironmentVariable("GAME_CLOCK", null);
                }
            }
        }

        [Fact]
        public void ASenderHasOneNotificationAndOnlyKnownOnesAreCancelled() {
            StartGame(1);
            NotificationManager.ClearReceivedLocalNotifications();
            NotificationManager.SetOnesNotification("Lives", "a", 60);
            NotificationManager.SetOnesNotification("Lives", "b", 90);
            Assert.Equal(new[] { "Lives" }, NotificationManager.GetAllReceivedNotifiactionID());
            Assert.Equal(90, Scheduled("Lives"));
            Log.Clear();
            NotificationManager.CancelNotificationBuId("Spins");
            Assert.False(Logged("Notification cancelled"));
            NotificationManager.CancelNotificationBuId("Lives");
            Assert.True(Logged("Notification cancelled: id=" + CryptUtility.Md5IntByString("Lives")));
            Assert.Empty(NotificationManager.GetAllReceivedNotifiactionID());
        }
    }
}
