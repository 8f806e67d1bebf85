using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace RC
{
    // Social and ad settings (defaults here, remote config may override them), Game Center ids,
    // the news ticker and the daily tournament data received from the sync server.
    public static class CoreDataSocial
    {
        public enum Achievements
        {
            ViewFromAbove,
            ShortMonth
        }

        // No ads (interstitials, Kiip, the stop-ads offer) while the game was started at most
        // AdBeforeStartsIteration times and installed less than AdBeforeHours ago.
        public static int AdBeforeStartsIteration = 3;
        public static int AdBeforeHours = 24;
        public static bool AdStopEnabled = false;
        public static bool AdKiipEnabled = false;
        // Seconds between Kiip moments and before the first one.
        public static int AdKiipTimer = 300;
        public static int AdKiipWarmup = 120;
        // Seconds between interstitials and before the first one.
        public static int AdTimer = 180;
        public static int AdWarmup = 60;
        // A roll of 1..99 at or above this offers a video instead of coins for a checkpoint.
        public static int AdVideoCheckpointProb = 50;
        public static int AdOfferWhen = 0;
        // The video reward is the level's coins times this (at least CoreData.GAME_COINS_FOR_VIDEO).
        public static float GameCoinsRewardvideoCoef = 1f;

        public static string TickerData = string.Empty;

        public static Dictionary<Level.Level.LevelName, string> GameCenterLeaderboards = createLeaderboards();
        public static Dictionary<Achievements, string> GameCenterAchievements = createAchievements();

        // Counts game starts (saved); the Bigfoot offer shows when it is 2 or 12.
        public static int BigFootOfferIterator
        {
            get { return PlayerPrefs.GetInt("BigFootOfferIterator", 0); }
            set { PlayerPrefs.SetInt("BigFootOfferIterator", value); }
        }

        // Today's tournament as last received from the sync server.
        public static class Tournament
        {
            // Id of the alarm counting down to the end of the tournament.
            public const string LeftTime = "TournamentLeftTime";

            public static bool isDataLoaded = false;
            public static int Seed = 0;
            public static int OldSeed = 0;
            public static int OldRecordSeed = 0;
            // Gravity of the tournament track, derived from the seed.
            public static float Gravity = 9.8f;
            public static List<string> LeadersName = new List<string>();
            public static List<int> LeadersRecord = new List<int>();
            public static string Position_My = null;
            public static string Position_MyName = null;
            public static int Position_MyResult = 0;
            public static string Position_UpName = null;
            public static int Position_UpResult = 0;
            public static string Position_DownName = null;
            public static int Position_DownResult = 0;
            public static string YesterdayWinnerName = null;
            public static int YesterdayWinnerResult = 0;
            public static CoreData.CarConstructor.PartShortInfo[,] YesterdayWinnerRover = null;

            // Gravity as shown on the tournament page, for example "9.8".
            public static string GravityForce
            {
                get { return Gravity.ToString("0.0", CultureInfo.InvariantCulture); }
            }

            // The player's last submitted result (saved; the sync packet carries it).
            public static int OldRecord
            {
                get { return PlayerPrefs.GetInt("OldTournamentRecord", 0); }
                set { PlayerPrefs.SetInt("OldTournamentRecord", value); }
            }
        }

        private static Dictionary<Level.Level.LevelName, string> createLeaderboards()
        {
            var boards = new Dictionary<Level.Level.LevelName, string>();
            foreach (Level.Level.LevelName name in Enum.GetValues(typeof(Level.Level.LevelName)))
            {
                boards[name] = "leaderboard_" + name.ToString().ToLowerInvariant();
            }
            return boards;
        }

        private static Dictionary<Achievements, string> createAchievements()
        {
            var achievements = new Dictionary<Achievements, string>();
            foreach (Achievements achievement in Enum.GetValues(typeof(Achievements)))
            {
                achievements[achievement] = "achievement_" + achievement.ToString().ToLowerInvariant();
            }
            return achievements;
        }
    }
}
