using System;
using UnityEngine;

namespace RC.SDK
{
    // Static entry point for Game Center / Google Play Games over GameCenterManager. Calls made before
    // the manager is initialized return empty values or do nothing.
    public class GameCenterSDK : BaseSDK
    {
        [SerializeField]
        private GameCenterManager gameCenterManager;

        // A plain field, not an event: GameCenterManager raises it after each successful connect.
        public static Action ConnectWasSuccess = delegate { };

        // Identity signature of the signed-in player, set by GameCenterManager and sent to the servers.
        public static string PublicKeyUrl = string.Empty;
        public static string SignatureBase64 = string.Empty;
        public static string SaltBase64 = string.Empty;
        public static ulong Timestamp;

        public override void Init()
        {
            if (!WasInit && gameCenterManager != null && !GameCenterManager.WasInit)
            {
                GameCenterManager.Init(gameCenterManager);
                WasInit = true;
            }
        }

        // The manager exists but is not yet "init" while it authenticates, and it reads the user id
        // then; these three only need the instance.
        public static void AuthenticateGC()
        {
            if (GameCenterManager.Instance != null)
                GameCenterManager.Instance.AuthenticateGC();
        }

        public static string GetUserID()
        {
            return GameCenterManager.Instance != null ? GameCenterManager.Instance.GetUserID() : string.Empty;
        }

        public static string GetUserName()
        {
            return GameCenterManager.Instance != null ? GameCenterManager.Instance.GetUserName() : string.Empty;
        }

        public static void SetBoardValue(double time, Level.Level.LevelName levelName)
        {
            if (GameCenterManager.WasInit)
                GameCenterManager.Instance.SetBoardValue(time, levelName);
        }

        public static void SetAchievements(float value, CoreDataSocial.Achievements achievement)
        {
            if (GameCenterManager.WasInit)
                GameCenterManager.Instance.SetAchievements(value, achievement);
        }

        public static void OpenDefBoard()
        {
            if (GameCenterManager.WasInit)
                GameCenterManager.Instance.OpenDefBoard();
        }

        public static void OpenAchievements()
        {
            if (GameCenterManager.WasInit)
                GameCenterManager.Instance.OpenAchievements();
        }
    }
}
