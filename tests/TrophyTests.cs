/*
 * Drives the trophy screens through scripted taps and direct data changes. Completing Moon
 * challenge levels raises a task-completed notice, a trophy whose tasks are all complete can be
 * claimed for equipment, and a Titan run completes a distance task. A second test reloads the
 * trophy data first, to show that task completions still reach a trophy afterwards.
 */
using System.Linq;
using RC;
using RC.DataItem;
using Xunit;

namespace Tests {
    public class TrophyTests : MenuTest {
        // Job 9: the list and its states, a task-completed notice, a trophy's tasks, claiming its outfits.
        [Fact]
        public void ListNoticeAndClaim() {
            StartMenu();
            Do("key Escape", "tap Trophies", "wait 1");
            // At the start, three trophies on the list show zero progress.
            Assert.Equal(3, Count(Screen, "[MainMesh] Progress: 0/"));
            var moon = CoreData.GameModes.Moon.ChallengeData;
            // Completing Moon levels 0 to 9 completes a challenge-tier task, which raises the
            // notice while the list is open.
            for (int i = 0; i < 10; i++) moon.SetStatusOfLevel(i, ChallengeData.ChallengeStatus.COMPLETED);
            Do("wait 1");
            Assert.Equal("TrophyTskNotification", Top);
            Assert.Contains("[completedText] Task completed", Screen);
            CloseSplashes();
            Do("tap Dino", "wait 1");
            Assert.Equal("SplashTrophies", Top);
            Assert.Contains("[taskText] Complete challenge tier 1", Screen);
            var dino = CoreDataShop.AllTrophies[559];
            foreach (var t in dino.TaskList) CoreDataShop.AllTrophyTask[t].State = BaseTrophyTask.TrophyTaskState.COMPLETE;
            // CheckState runs after the task states are set directly, so the trophy's state
            // reflects them before the list is reopened and claimed.
            dino.CheckState();
            CloseSplashes();
            Do("key Escape", "wait 1", "tap Trophies", "wait 1", "tap claimBtn", "wait 2");
            Assert.Equal(TrophyData.TrophyState.EMPTY, dino.State);
            Assert.Contains(717, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Contains(733, CoreDataShop.ListPurchasedEquipmentId);
            // a distance task: Titan's course is long enough for 600 m
            Coins = 21000;
            // The 21000 coins set just before let the buy tap on Titan succeed, and moving the
            // cabin 1250 units along the course reaches the 600 m task.
            Do("key Escape", "wait 1", "tap Planets", "wait 1", "tap Titan/buyButton", "wait 1", "tap Titan", "wait 2", "tap BtnPlay", "wait 1", "move cabin(Clone) 1250 2", "wait 1");
            Assert.Equal(BaseTrophyTask.TrophyTaskState.COMPLETE, CoreDataShop.AllTrophyTask[CoreDataShop.TrophyTask.SET_M_600_TITAN].State);
            Assert.Empty(Errors);
        }

        // after a reload (as an applied sync does) a trophy still hears its tasks complete: its last one, tier 1
        [Fact]
        public void TasksAreHeardAfterAReload() {
            StartMenu();
            TrophyActivityManager.Instance.ReloadData();
            var dino = CoreDataShop.AllTrophies[559];
            // Skip(1) leaves the first task open, so only the Moon completions below can finish
            // it. With no CheckState call, the COMPLETE state must come from the trophy reacting
            // to the task by itself.
            foreach (var t in dino.TaskList.Skip(1)) CoreDataShop.AllTrophyTask[t].State = BaseTrophyTask.TrophyTaskState.COMPLETE;
            var moon = CoreData.GameModes.Moon.ChallengeData;
            for (int i = 0; i < 10; i++) moon.SetStatusOfLevel(i, ChallengeData.ChallengeStatus.COMPLETED);
            Assert.Equal(TrophyData.TrophyState.COMPLETE, dino.State);
            Assert.Empty(Errors);
        }
    }
}
