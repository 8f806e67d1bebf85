using System;
using System.Reflection;
using RC;
using RC.Currency;
using UnityEngine;

namespace Tests {
    // Menu tests: a returning player (one race done) starts as a new process would and lands on the main menu.
    public abstract class MenuTest : GameTest {
        // a player of its own: the server stand-in keeps profiles and results for the whole test run
        protected readonly string PlayerId = "menu-" + Guid.NewGuid().ToString("N");
        protected MenuTest() { Environment.SetEnvironmentVariable("GAME_PLAYER_ID", PlayerId); }
        public override void Dispose() { Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null); base.Dispose(); }

        protected void StartMenu(Action before = null) {
            FreshProcess.Forget();
            // the menu's place is static (kept across scene loads): a new process starts on no page
            typeof(TORDATOR.PageController).GetField("currentPageCache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, TORDATOR.Pages.Id.None);
            TORDATOR.PageController.ClearStack();
            // and with no store connection yet (the store asks for its prices again)
            typeof(NativeStoreAndroidGPlay).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            CoreData.CompletedSpecialEvents.Clear();   // (the Halloween event ends in one of these tests)
            CoreData.ActiveSpecialEvents = null;
            PlayerPrefs.SetInt("totalCountOfRace", 1);
            CoreData.MainData.TotalRaceCount = 1;
            PlayerPrefs.SetInt("BigFootOfferIterator", 5);   // no Bigfoot offer on this start (it shows at 2 and 12)
            if (before != null) before();
            StartGame(10);
        }

        protected static void Do(params string[] commands) { foreach (var c in commands) Host.Program.Command(c); }
        // taps the first active UI item under c (with that object name, if given): the clones share their names
        protected static void TapIn(Component c, string name = null) {
            foreach (var item in c.GetComponentsInChildren<tk2dUIItem>())
                if (item.gameObject.activeInHierarchy && (name == null || item.gameObject.name == name)) { item.SimulateTap(); EngineHost.Run(0.5f); return; }
            throw new InvalidOperationException("no active UI item " + name + " in " + c.name);
        }
        protected static T Active<T>(Func<T, bool> which) where T : Component {
            foreach (var o in UnityEngine.Object.FindObjectsOfType<T>()) if (o.gameObject.activeInHierarchy && which(o)) return o;
            return null;
        }
        protected static void CloseSplashes() { for (int i = 0; i < 10 && Top != null; i++) Do("key Escape", "wait 0.5"); }
        protected static string Screen { get { return Host.Program.Screen(); } }
        protected static string Top { get { var s = SplashController.Instance.GetTopSplash(); return s == null ? null : s.GetType().Name; } }
        protected static int Count(string text, string part) { return (text.Length - text.Replace(part, "").Length) / part.Length; }
        protected static int Coins {
            get { return CurrencyManager.GetCurrency(CurrencyType.COINS).Balance; }
            set { CurrencyManager.SetMoney(value, CurrencyType.COINS); }
        }
    }
}
