using System.Collections.Generic;
using UnityEngine;
using RC.SDK;

namespace RC.GumblerGame
{
    /// <summary>
    /// Starts the cash game: takes the match the Gumbler SDK holds (opening the Gumbler app for one first), keeps whether it may be replayed and at what
    /// stake, and opens the game scene on its level (7001) in the GumblerGame mode. Without a match the game
    /// returns to the Normal mode. The match hands no rover, so RoverConstruction stays empty and the mode
    /// builds the preset rover.
    /// </summary>
    public class GumblerGameController : MonoBehaviour
    {
        public const int GUMBLER_LEVEL_ID = (int)Level.Level.LevelName.GumblerGame1;

        public static string RoverConstruction = string.Empty;
        public static bool ReplayButtonAvalible;
        public static string ReplayPrice = string.Empty;

        private static GumblerGameController instance;

        public static void StartGumblerGame()
        {
            GumblerMatch match = GumblerSDK.GetMatch();
            // From the menu tile the Gumbler app is opened and hands a match (GumblerSDK starts it); back in the
            // menu after a match only a match still open (a replay) starts again.
            if (match == null && CoreData.gameMode != CoreData.GameModes.GumblerGame && GumblerSDK.IsGumblerEnabled())
            {
                Gumbler.startOrInstallGumbler(new Dictionary<string, string>());
                return;
            }
            if (match == null)
            {
                Debug.Log("GumblerGameController.StartGumblerGame: no match");
                if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
                    CoreData.gameMode = CoreData.GameModes.Normal;
                return;
            }

            ReplayButtonAvalible = match.getReplayable();
            GumblerReplaySettings settings = match.getReplaySettings();
            ReplayPrice = settings != null ? settings.getFormattedCurrentStake() : string.Empty;
            RoverConstruction = string.Empty;

            if (instance == null)
            {
                instance = new GameObject("GumblerGameController").AddComponent<GumblerGameController>();
                DontDestroyOnLoad(instance.gameObject);
            }

            CoreData.gameMode = CoreData.GameModes.GumblerGame;
            TORDATOR.RC2Utill.SetCurrentLevelByMissionId(GUMBLER_LEVEL_ID);
            SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, instance);
        }
    }
}
