using RC;
using RC.Currency;
using UnityEngine;
using static Host.Program;

namespace Tests {
    // Base of the game-scene tests: a new player's statics, and the typed commands a player would give.
    public abstract class RaceTest : FreshGameTest {
        readonly string player = System.Environment.GetEnvironmentVariable("GAME_PLAYER_ID");

        protected RaceTest() {
            // a new account on the sync server each test, so no earlier profile is merged in
            System.Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "g" + System.Guid.NewGuid().ToString("N"));
            CoreDataSocial.AdVideoCheckpointProb = 50;
        }

        public override void Dispose() {
            System.Environment.SetEnvironmentVariable("GAME_PLAYER_ID", player);
            base.Dispose();
        }

        protected static long Coins { get { return CurrencyManager.GetCurrency(CurrencyType.COINS).Balance; } }
        protected static bool Open(string name) { return EngineHost.Find(name) != null; }

        // moves the rover's cabin along the ground, a second at each place
        protected static void Drive(params int[] xs) {
            foreach (var x in xs) { Command("move cabin(Clone) " + x + " 2"); Command("wait 1"); }
        }

        protected static void CloseNotices() {
            for (int i = 0; i < 3 && Open("trophyTskNotification/btnClose"); i++) { Command("tap trophyTskNotification/btnClose"); Command("wait 1"); }
        }

        // joins a game mode as its menu does (from the first race's Game scene) and starts its race
        protected static void Join(System.Action join) {
            EngineHost.Run(12);
            join();
            Command("wait 3");
            CloseTutorials();
            Command("tap BtnPlay"); Command("wait 1");
            CloseTutorials();
        }

        protected static void CloseTutorials() {
            for (int i = 1; i <= 4; i++) if (Open("splashTutorial_" + i)) Command("tap splashTutorial_" + i + "/menuUIItem");
        }

        // ends the run: the cabin spends its last energy, the pilot's head goes into the ground, or the rover falls below the level
        protected static void End(CoreData.GameState ending) {
            var cabin = EngineHost.Find("cabin(Clone)").transform;
            if (ending == CoreData.GameState.fuelEmpty) CoreData.CurrentLevel.energy = 0.1f;
            else if (ending == CoreData.GameState.criticalAltitude) Command("move cabin(Clone) " + cabin.position.x + " -50");
            else Command("move cabin(Clone) " + cabin.position.x + " -1");
            Command("wait 2.5");
            CloseNotices();
        }
    }
}
