/*
 * Connects to every trophy and trophy task once game assets are loaded, listens for their state
 * changes and queues completed tasks for an on-screen notification. A single persistent instance
 * is created by Init. Update shows one queued task at a time, only outside active gameplay and
 * while no task notification box is visible. ReloadData disconnects and reconnects everything, and
 * OnDisable detaches all handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RC;
using RC.DataItem;
using UnityEngine;

namespace RC
{
    public class TrophyActivityManager : BaseSDKManager
    {
        private static TrophyActivityManager instanceCache;

        private System.Action<CoreDataShop.TrophyTask> SomeTrophyTaskCompleted =
            id =>
            {
            };

        private System.Action<int> SomeTrophyCompleted =
            id =>
            {
            };
        
        /// <summary>
        /// Completed tasks awaiting display, oldest first; a task is added only once.
        /// </summary>
        private List<CoreDataShop.TrophyTask> completedTask = new List<CoreDataShop.TrophyTask>();

        private TrophyActivityManager()
        {
        }

        public static TrophyActivityManager Instance
        {
            get
            {
                return instanceCache;
            }
        }

        /// <summary>
        /// True only when an instance exists and its initialisation completed; OnDisable clears it.
        /// </summary>
        public static bool WasInit
        {
            get
            {
                if (Instance != null && Instance.InitWasSuccess)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only the first call clones the template and initialises it; later calls are ignored.
        /// </summary>
        public static void Init(TrophyActivityManager trophyActivityManager)
        {
            if (instanceCache == null)
            {
                var trophyManager = Instantiate(trophyActivityManager);
                instanceCache = trophyManager;
                Instance.InitTrophyActivityManager();
            }
        }

        private void Update()
        {
            // Notifications wait while a run, car build, checkpoint restart or pause is in
            // progress, or when nothing is queued.
            if (CoreData.gameState == CoreData.GameState.gameRuning
                || CoreData.gameState == CoreData.GameState.carBuild
                || CoreData.gameState == CoreData.GameState.restartFromCheckpoint
                || CoreData.gameState == CoreData.GameState.pause
                || completedTask.Count <= 0)
            {
                return;
            }
            if (SplashController.Instance == null)
            {
                return;
            }
            // Returns at once while a box is showing, so only one box appears at a time.
            while(SplashController.Instance.trophyTskNotification.isActiveAndEnabled)
            {
                return;
            }
            var trTask = completedTask[0];
            var tData = CoreDataShop.GetTrophyDataGyTask(trTask);
            if (tData == null)
            {
                return;
            }
            var trophTaskObj = CoreDataShop.AllTrophyTask.ContainsKey(trTask) ? CoreDataShop.AllTrophyTask[trTask] : null;
            if (trophTaskObj == null)
            {
                return;
            }
            SplashController.Instance.trophyTskNotification.ShowNotificationBox(tData, trophTaskObj);
            // A task leaves the queue only once its box has been shown.
            completedTask.Remove(trTask);
        }

        private void OnDisable()
        {
            InitWasSuccess = false;
            disconnectAllTrophy();
            disconnectAllTrophyTask();
            CoreDataLoader.AllAssetWasLoadedAction -= AllAssetWasLoadedReaction;
        }

        public void InitTrophyActivityManager()
        {
            Debug.Log("InitTrophyActivityManager init");
            // If assets are already loaded, it connects now; the AllAssetWasLoadedAction
            // subscription below connects again whenever assets load later.
            if (CoreDataLoader.AllAssetWasLoaded)
            {
                connectToAllTrophyTask();
                connectToAllTrophy();
            }
            DontDestroyOnLoad(this.gameObject);
            InitWasSuccess = true;
            CoreDataLoader.AllAssetWasLoadedAction += AllAssetWasLoadedReaction;
        }

        public void ReloadData()
        {
            // Reloads only after initialisation and asset loading; before that, nothing is
            // connected to refresh.
            if(InitWasSuccess && CoreDataLoader.AllAssetWasLoaded)
            {
                reloadData();
            }
        }
        
        private void AllAssetWasLoadedReaction()
        {
            connectToAllTrophyTask();
            connectToAllTrophy();
        }

        private void reloadData()
        {
            // Disconnecting first keeps each handler from being attached twice.
            disconnectAllTrophy();
            disconnectAllTrophyTask();
            connectToAllTrophyTask();
            connectToAllTrophy();
        }

        #region TrophyTask
        private void connectToAllTrophyTask()
        {
            foreach (var trTask in CoreDataShop.AllTrophyTask)
            {
                // The handler is attached before loading data and connecting events, so state
                // changes raised during loading are caught.
                trTask.Value.StateChangeAction += trophyTaskStateChangereaction;
                trTask.Value.LoadTrophyTaskData();
                trTask.Value.ConnectToEvents();
            }
        }

        private void disconnectAllTrophyTask()
        {
            foreach (var trTask in CoreDataShop.AllTrophyTask)
            {
                trTask.Value.DisconnectEvents();
                trTask.Value.StateChangeAction -= trophyTaskStateChangereaction;
            }
        }
        #endregion
        #region Trophy
        private void connectToAllTrophy()
        {
            foreach (var trophy in CoreDataShop.AllTrophies)
            {
                trophy.Value.StateChangeAction += trophyStateChangereaction;
                trophy.Value.LoadTrophyData();
                trophy.Value.ConnectToTaskEvents();
                // CheckState after connecting lets a trophy whose tasks are already done report
                // its state at once.
                trophy.Value.CheckState();
            }
        }

        private void disconnectAllTrophy()
        {
            foreach (var trophy in CoreDataShop.AllTrophies)
            {
                trophy.Value.DisconnectTaskEvents();
                trophy.Value.StateChangeAction -= trophyStateChangereaction;
            }
        }

        #endregion

        private void trophyTaskStateChangereaction(CoreDataShop.TrophyTask id, BaseTrophyTask.TrophyTaskState state)
        {
            switch (state)
            {
                case BaseTrophyTask.TrophyTaskState.COMPLETE:
                    SomeTrophyTaskCompleted(id);
                    if (!completedTask.Contains(id))
                    {
                        completedTask.Add(id);
                    }
                    break;
            }
        }
        private void trophyStateChangereaction(int id, TrophyData.TrophyState state)
        {
            switch (state)
            {
                // Only completion matters; other states fall through the switch with no effect.
                case TrophyData.TrophyState.COMPLETE:
                    SomeTrophyCompleted(id);
                    if (id == 561)
                    {
                        SyncManager.SendBigfootEvent();
                    }
                    break;
            }
        }
    }
}
