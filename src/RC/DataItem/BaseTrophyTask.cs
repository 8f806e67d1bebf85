/*
 * Holds one trophy task's identity, saved state and localization key, and gives subclasses a
 * shared completion path. ConnectToEvents subscribes to CoreData.GameStateChanged, and the
 * reaction sends the carBuild and restartFromCheckpoint states to refresh hooks that subclasses
 * can override. DisconnectEvents removes that subscription. Subclasses watch their own events and
 * call completeTask, which saves the task through CoreDataSaver and then raises StateChangeAction,
 * the hook a trophy listens on.
 */
using UnityEngine;
using System;

namespace RC.DataItem
{
public class BaseTrophyTask : MonoBehaviour
{   
   public enum TrophyTaskDataType {ID, State, none}

   public enum TrophyTaskState {none, NOT_COMPLETE, COMPLETE, BLOCKED}

   static Action<CoreDataShop.TrophyTask, TrophyTaskState> OnStateChanged;
   /// <summary>
   /// Starts as an empty lambda so completeTask can invoke it before anyone subscribes without a
   /// null check.
   /// </summary>
   public Action<CoreDataShop.TrophyTask, TrophyTaskState> StateChangeAction = (id, state) => {};


   [SerializeField] CoreDataShop.TrophyTask _id;
   [SerializeField] string _localizationCodePrefix = string.Empty;
   [SerializeField] TrophyTaskState _state;
   [SerializeField] SplashController.SplashNames _subWin = SplashController.SplashNames.Null;

   protected bool connected;

   #region Accesa

    public CoreDataShop.TrophyTask ID{
      get{ return _id;}
      set{ _id = value;}
   }

   string LocalizationCodePrefix {
    get{ return _localizationCodePrefix;}
    set{ _localizationCodePrefix = value;}
   }

   [SerializeField]
   public string LocalizationCodeDescription {
      // Builds the key from the prefix and the enum member name of ID; for example, prefix "task_"
      // with ID member Foo gives "task_Foo".
      get{ return _localizationCodePrefix + _id.ToString();}
   }

   public TrophyTaskState State{
      get{ return _state;}
      set{ _state = value;}
   }

   public SplashController.SplashNames SubWin{
      get{ return _subWin;}
      set{ _subWin = value;}
   }

   #endregion

   public virtual void gameStateChangedReaction (object sender, EventArgs e) {
      if(CoreData.gameState == CoreData.GameState.carBuild) {
         refreshValues();
      }

      if(CoreData.gameState == CoreData.GameState.restartFromCheckpoint) {
         refreshValuesCheckpoint();
      }
   }

   public virtual void LoadTrophyTaskData(){
      CoreDataLoader.GetTrophyTaskData (this.ID);
   }
   
   /// <summary>
   /// Sets connected, which subclasses test so that a repeated ConnectToEvents adds no second
   /// subscription.
   /// </summary>
   public virtual void ConnectToEvents() {
      Debug.Log("Task " + this.ID + " start connecting to events");
      CoreData.GameStateChanged += gameStateChangedReaction;
      connected = true;
   }

   public virtual void DisconnectEvents () {
      Debug.Log("Task " + this.ID + " disconnecting events");
      CoreData.GameStateChanged -= gameStateChangedReaction;
      connected = false;
   }
   
   protected virtual void completeTask() {
      // COMPLETE and BLOCKED are final here, so a second trigger neither saves again nor notifies
      // listeners again.
      if(this.State == TrophyTaskState.COMPLETE || this.State == TrophyTaskState.BLOCKED) {return;}
      Debug.Log("Trophy task completed: " + ID);
      this.State = TrophyTaskState.COMPLETE;
      CoreDataSaver.SetTrophyTaskData (this);
      StateChangeAction(ID, State);
   }

   protected virtual void refreshValues () {
      
   }

   protected virtual void refreshValuesCheckpoint () {
      
   }

   }
}
