// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the local player signs in on the
// next frame, with id and name from GAME_PLAYER_ID / GAME_PLAYER_NAME (defaults "local-player" / "Player"). Scores and
// achievement progress are kept in memory and reported as saved; the leaderboard and achievement screens only log.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Only id, userName and Authenticate are declared here. Unity's ILocalUser also has
    /// authenticated, friends and underage, and extends IUserProfile.
    /// </summary>
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>
    /// Only id and percentCompleted are declared here. Unity's IAchievement also has completed,
    /// hidden, lastReportedDate and ReportProgress.
    /// </summary>
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    internal class StandInLocalUser : ILocalUser
    {
        public string id { get; private set; }
        public string userName { get; private set; }

        public StandInLocalUser() { id = ""; userName = ""; }

        static string Setting(string name, string fallback)
        {
            var v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public void Authenticate(Action<bool> callback)
        {
            StandInRunner.NextFrame(() =>
            {
                id = Setting("GAME_PLAYER_ID", "local-player");
                userName = Setting("GAME_PLAYER_NAME", "Player");
                Debug.Log("Social (stand-in): signed in as " + userName + " (" + id + ")");
                if (callback != null) callback(true);
            });
        }
    }

    internal class StandInAchievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser user = new StandInLocalUser();

        // Stand-in only: what has been reported, by leaderboard and by achievement id.
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            Debug.Log("Social (stand-in): score " + score + " on " + board);
            if (callback != null) StandInRunner.NextFrame(() => callback(true));
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double old;
            if (!Achievements.TryGetValue(achievementID, out old) || progress > old) Achievements[achievementID] = progress;
            Debug.Log("Social (stand-in): achievement " + achievementID + " at " + progress);
            if (callback != null) StandInRunner.NextFrame(() => callback(true));
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>();
            foreach (var a in Achievements) list.Add(new StandInAchievement { id = a.Key, percentCompleted = a.Value });
            var result = list.ToArray();
            if (callback != null) StandInRunner.NextFrame(() => callback(result));
        }

        public static void ShowLeaderboardUI() { Debug.Log("Social (stand-in): leaderboard screen"); }
        public static void ShowAchievementsUI() { Debug.Log("Social (stand-in): achievements screen"); }
    }
}
