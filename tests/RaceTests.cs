using System;
using System.Linq;
using RC;
using RC.Currency;
using UnityEngine;
using Xunit;
using static Host.Program;

namespace Tests {
    // Job 18: a race from the start to its finish, its fail endings, pause, resume, restart and back to the menu.
    public class RaceTests : FreshGameTest {
        internal static void Drive(params int[] xs) {
            foreach (var x in xs) { Command("move cabin(Clone) " + x + " 2"); Command("wait 1"); }
        }
        internal static void CloseNotices() {
            for (int i = 0; i < 3 && EngineHost.Find("trophyTskNotification/btnClose") != null; i++) { Command("tap trophyTskNotification/btnClose"); Command("wait 1"); }
        }
        static bool Open(string name) { return EngineHost.Find(name) != null; }

        [Fact]
        public void FinishPaysTheRewardKeepsTheRecordAndStartsTheNextRace() {
            StartGame(12);
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            long before = CurrencyManager.GetCurrency(CurrencyType.COINS).Balance;
            Drive(40, 60, 100);
            CloseNotices();
            Command("wait 2");
            Assert.True(Open("splashFinish"), Screen());
            Assert.Contains("Bonus 1000", Screen());
            Assert.Equal(before + 1005, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            var level = CoreData.AllLevel[1];
            Assert.True(level.WasComplete);
            Assert.NotEmpty(level.RecordTimePoint);
            Command("tap splashFinish/menuUIItem"); Command("wait 1");
            Assert.Equal(CoreData.GameState.roverBuilderMenu, CoreData.gameState);
            Command("tap BtnPlay"); Command("wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Empty(Errors);
        }

        [Fact]
        public void PauseResumeRestartAndMenu() {
            StartGame(12);
            Command("tap splashTutorial_3/menuUIItem"); Command("wait 0.5");
            Console.WriteLine(Screen());
            Command("tap BtnPause"); Command("wait 0.5");
            Console.WriteLine(Screen());
            Console.WriteLine(CoreData.gameState);
            Command("tap btnResume"); Command("wait 0.5");
            Console.WriteLine(CoreData.gameState);
            Command("tap BtnPause"); Command("wait 0.5");
            Command("tap btnRestart"); Command("wait 2");
            Console.WriteLine(Screen());
            Console.WriteLine(CoreData.gameState+" "+CoreData.CurrentLevel.countOfTry);
            Command("tap BtnPause"); Command("wait 0.5");
            Command("tap btnMainMenu"); Command("wait 3");
            Console.WriteLine(Screen());
            Console.WriteLine(CoreData.gameState);
        }
    }
}
