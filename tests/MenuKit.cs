using System;
using RC;
using RC.Currency;
using UnityEngine;

namespace Tests {
    // Menu tests: a returning player (one race done) starts as a new process would and lands on the main menu.
    public abstract class MenuTest : GameTest {
        protected void StartMenu(Action before = null) {
            FreshProcess.Forget();
            PlayerPrefs.SetInt("totalCountOfRace", 1);
            CoreData.MainData.TotalRaceCount = 1;
            if (before != null) before();
            StartGame(10);
        }

        protected static void Do(params string[] commands) { foreach (var c in commands) Host.Program.Command(c); }
        protected static string Screen { get { return Host.Program.Screen(); } }
        protected static string Top { get { var s = SplashController.Instance.GetTopSplash(); return s == null ? null : s.GetType().Name; } }
        protected static int Coins {
            get { return CurrencyManager.GetCurrency(CurrencyType.COINS).Balance; }
            set { CurrencyManager.SetMoney(value, CurrencyType.COINS); }
        }
    }
}
