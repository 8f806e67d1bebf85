/*
 * Plays one hosted match from the main menu: joins it, checks the ongoing-result report in the
 * log, drives to the finish, leaves through the finish screen, then checks the final report and
 * the return to the menu.
 */
using RC;
using RC.GumblerGame;
using UnityEngine;
using Xunit;
using static Host.Program;

namespace Tests {
    // Job 13: a hosted match (Gumbler) started from the main menu, raced to the finish, its result reported.
    public class CashGameTests : RaceTest {
        [Fact]
        public void HostedMatchIsPlayedAndItsResultReported() {
            // Both values are set before StartGame so they are already stored when the game
            // starts.
            PlayerPrefs.SetInt("totalCountOfRace", 1);
            PlayerPrefs.SetInt("BigFootOfferIterator", 5);
            StartGame(12);
            Assert.Equal("MenuNew", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Join(GumblerGameController.StartGumblerGame);
            Assert.Equal(CoreData.GameModes.GumblerGame, CoreData.gameMode);
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            // The ongoing report is already logged right after joining, before any driving.
            Assert.Contains(Log, l => l.Contains("reportOngoingMatchResultJson"));
            Drive(40, 60, 100); CloseNotices(); Command("wait 3");
            Assert.True(Open("splashFinish"));
            // The final report and the scene change are checked only after this three-second wait.
            Command("tap splashFinish/menuUIItem"); Command("wait 3");
            // a finish counts as the whole course: 50 m
            Assert.Contains(Log, l => l.Contains("reportMatchResultJson") && l.Contains("\"scoreValue\":\"50000\"") && l.Contains("local-match"));
            Assert.Equal("MenuNew", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(Errors);
        }
    }
}
