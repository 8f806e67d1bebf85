using System;
using System.IO;
using System.Reflection;
using System.Threading;
using RC;
using RC.Currency;
using RC.RoverPart;
using UnityEngine;

namespace Tests {
    // Tests of loaded data: start as a new process would, and leave the statics as one would find them.
    public abstract class FreshGameTest : GameTest {
        protected FreshGameTest() { FreshProcess.Forget(); }

        public override void Dispose() {
            base.Dispose();
            FreshProcess.Forget();
        }
    }

    // The game keeps its loaded data in statics, which a new process starts empty: Forget empties the ones the
    // loaders fill (so the next load reads the save folder), Restart saves, drops the engine and forgets.
    static class FreshProcess {
        public static void Forget() {
            CoreDataLoader.ClearAllLoadedPointer();
            CoreData.AllLevel.Clear();
            CoreDataShop.LevelsConfig.Clear();
            GamePartData.UserParts.Clear();
            GamePartData.NewParts.Clear();
            GamePartData.PartsLevels.Clear();
            CoreDataShop.ListPurchasedEquipmentId.Clear();
            CoreDataShop.ActiveEquipmentPack.Clear();
            CurrencyManager.ClearAllCurrency();
            CoreData.CarConstructor.PreloadedRoverZoneIsClear = true;
            GlobalTimeCounter.ClearAllAlarms();
            GlobalTimeCounter.OnApplicationActive = state => { };   // (no listener of an earlier run hears the first show)
            CoreData.gameState = CoreData.GameState.mainMenu;
            Set(typeof(CoreData), "currentLevel", null);   // (the video bonus reads the last level's coins)
            // the mode a race left (tournament, daily: not savable) and the daily level count read from the scene table
            Set(typeof(CoreData), "gameModeCache", CoreData.GameModes.None);
            Set(typeof(GameModeDaily), "countOfLevels", -1);
            CoreDataConfigManager.ConfigWasLoaded = false;
            Set(typeof(NTP), "offset", null);   // no network time yet
            Set(typeof(NetworkTime), "request", null);
            NetworkTime.OnServerTimeHaveUpdated = () => { };
            Set(typeof(GlobalTimeCounter), "reloadWithValidationTimeCache", false);
            Set(typeof(CoreDataConfigManager), "currentSessionCounter", 0);
            foreach (FieldInfo f in typeof(CoreData.MainData).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                if (f.FieldType == typeof(int) && f.Name.EndsWith("Cache")) f.SetValue(null, 0);
        }

        static void Set(Type type, string field, object value) {
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        // frames until done() holds (server answers take wall-clock time)
        public static bool RunUntil(Func<bool> done, double seconds = 5) {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < end) { EngineHost.Frame(); Thread.Sleep(2); }
            return done();
        }

        public static void Restart() {
            string path = EngineHost.PersistentDataPath;
            PlayerPrefs.Save();
            EngineHost.Reset();
            EngineHost.PersistentDataPath = path;
            Forget();
        }
    }
}
