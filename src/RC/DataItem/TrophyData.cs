/*
 * Describes one trophy as an asset: its list of task IDs, the rewards it grants, and a state that
 * only moves forward. ConnectToTaskEvents looks up each listed task in CoreDataShop.AllTrophyTask,
 * caches it in currentTasks and subscribes to its StateChangeAction. When any task reports
 * COMPLETE, the trophy checks all cached tasks; if every one is complete, it saves itself as
 * COMPLETE and raises its own StateChangeAction. GetAllPartsAndEquips then grants the listed parts
 * and equipment and moves the trophy to EMPTY, so a second call returns at the EMPTY check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RC.DataItem
{
public class TrophyData : ScriptableObject
{
   [SerializeField] int _id;
   [SerializeField] string _name = string.Empty;
   [SerializeField] TrophyState _state;
   [SerializeField] string _localizationCodeName = string.Empty;
   [SerializeField] string _localizationCodeAnnotation = string.Empty;
   [SerializeField] List<CoreDataShop.TrophyTask> _taskList = new List<CoreDataShop.TrophyTask> ();
   [SerializeField] List<int> _equipsID = new List<int>();
   [SerializeField] List<CoreDataShop.PartType> _equipPartsID = new List<CoreDataShop.PartType>();
   [SerializeField] SplashController.SplashNames _subWin = SplashController.SplashNames.Null;
   [SerializeField] int _position;


   public enum TrophyDataType {ID, State, none}

   public enum TrophyState {none, NOT_COMPLETE, COMPLETE, BLOCKED, EMPTY}

   static Action<int, TrophyState> OnStateChanged;
   public Action<int, TrophyState> StateChangeAction = (id, state) => {};
   /// <summary>
   /// Holds only the tasks found and subscribed by ConnectToTaskEvents; allTaskIsTrue checks these,
   /// not TaskList.
   /// </summary>
   Dictionary<CoreDataShop.TrophyTask, BaseTrophyTask> currentTasks = new Dictionary<CoreDataShop.TrophyTask, BaseTrophyTask>();

   #region Accesa

   public int ID{
      get{ return _id;}
      set{ _id = value;}
   }

   public string Name{
      get{ return _name;}
      set{ _name = value;}
   }

   public string LocalizationCodeName{
      get{ return _localizationCodeName;}
      set{ _localizationCodeName = value;}
   }

   public string LocalizationCodeAnnotation{
      get{ return _localizationCodeAnnotation;}
      set{ _localizationCodeAnnotation = value;}
   }

   public List<CoreDataShop.TrophyTask> TaskList{
      get{ return _taskList;}
      set{ _taskList = value;}
   }

   public List<int> EquipsID{
      get{ return _equipsID;}
      set{ _equipsID = value;}
   }

   public List<CoreDataShop.PartType> PartsID{
      get{ return _equipPartsID;}
      set{ _equipPartsID = value;}
   }

   public TrophyState State{
      get{ return _state;}
      set{
         // Ignores writes once the trophy is finished: from COMPLETE only EMPTY is accepted, and
         // from EMPTY nothing is. For example, COMPLETE then NOT_COMPLETE stays COMPLETE, while
         // COMPLETE then EMPTY becomes EMPTY, after which COMPLETE is ignored.
         if( (_state == TrophyState.COMPLETE && (value == TrophyState.BLOCKED || value == TrophyState.COMPLETE || value == TrophyState.none || value == TrophyState.NOT_COMPLETE)) || 
            (_state == TrophyState.EMPTY && (value == TrophyState.BLOCKED || value == TrophyState.EMPTY || value == TrophyState.none || value == TrophyState.COMPLETE || value == TrophyState.NOT_COMPLETE))){
            return;
         }
      _state = value;}
   }

   public SplashController.SplashNames SubWin{
      get{ return _subWin;}
      set{ _subWin = value;}
   }

   public int Position{
      get{ return _position;}
      set{ _position = value;}
   }
   #endregion

   public virtual int GetCountCompletedTask(){
      int count = 0;
      foreach (CoreDataShop.TrophyTask taskType in TaskList) {
         if(CoreDataShop.AllTrophyTask[taskType].State == BaseTrophyTask.TrophyTaskState.COMPLETE) {
            ++count;
         }
      }
      return count;
   }

   /// <summary>
   /// Writes the field directly and skips the State guard, so it can move a trophy out of COMPLETE
   /// or EMPTY.
   /// </summary>
   public virtual void SetState (TrophyState state) {
      _state = state;
   }

   public virtual void LoadTrophyData(){
      CoreDataLoader.GetTrophyData (this.ID);
   }

   public virtual void ConnectToTaskEvents(){
      Debug.Log("Connecting to task trophy events: " + ID + " name: " + Name);
      foreach (CoreDataShop.TrophyTask taskType in TaskList) {
         // Task IDs missing from AllTrophyTask are skipped, and the currentTasks check stops a
         // repeated call from subscribing a task twice.
         if(CoreDataShop.AllTrophyTask.ContainsKey(taskType) && !currentTasks.ContainsKey(taskType)) {
         currentTasks.Add(taskType, CoreDataShop.AllTrophyTask[taskType]);
         currentTasks[taskType].StateChangeAction += taskStateChangeReaction;
         }
      }
   }

   public virtual void DisconnectTaskEvents () {
      Debug.Log("Disconnecting task trophy events: " + ID + " name: " + Name);
      // Unsubscribes and empties currentTasks, so a later ConnectToTaskEvents subscribes those
      // tasks again.
      foreach (KeyValuePair<CoreDataShop.TrophyTask, BaseTrophyTask> taskPair in currentTasks) {
         taskPair.Value.StateChangeAction -= taskStateChangeReaction;
      }
      currentTasks.Clear();
   }

   public virtual void GetAllPartsAndEquips () {
      // For none, NOT_COMPLETE and COMPLETE the rewards are granted; this method does not itself
      // require COMPLETE.
      if(State == TrophyState.EMPTY || State == TrophyState.BLOCKED){ return;}
      Debug.Log("Trophy GetAllPartsAndEquips: " + ID + " name: " + Name);
      foreach (CoreDataShop.PartType EquipType in this.PartsID) {
         RoverPart.GamePartData.AddNewPart(EquipType);
      }
      foreach (int id in this.EquipsID) {
         CoreDataShop.PurchaseEquipment(id);
      }
      // Every state that reaches this line accepts EMPTY, and the early return above then stops a
      // second grant.
      this.State = TrophyState.EMPTY;
      CoreDataSaver.SetTrophyData(this);
      StateChangeAction(ID, State);
   }

   protected virtual void completeTrophy () {
      // EMPTY is included because the trophy has already paid out, so saving and notifying happen
      // only on a real transition.
      if(this.State == TrophyState.COMPLETE || this.State == TrophyState.BLOCKED || this.State == TrophyState.EMPTY) {return;}
      Debug.Log("Trophy completed: " + ID + " name: " + Name);
      this.State = TrophyState.COMPLETE;
      CoreDataSaver.SetTrophyData(this);
      StateChangeAction(ID, State);
   }

   public virtual void CheckState () {
      // Lets callers complete a trophy whose tasks were already complete before subscribing, since
      // no COMPLETE event would arrive in that case.
      if(allTaskIsTrue ()) { completeTrophy ();}
   }

   protected virtual void taskStateChangeReaction (CoreDataShop.TrophyTask id, BaseTrophyTask.TrophyTaskState state) {
      switch (state) {
         case BaseTrophyTask.TrophyTaskState.COMPLETE:
         if(allTaskIsTrue()) {
            completeTrophy();
         }
         break;
      default:
         break;
      }
   }

   /// <summary>
   /// Returns true when currentTasks is empty, as before ConnectToTaskEvents or when no listed task
   /// was found, so CheckState then completes the trophy.
   /// </summary>
   bool allTaskIsTrue () {
      foreach (KeyValuePair<CoreDataShop.TrophyTask, BaseTrophyTask> taskPair in currentTasks) {
         if(taskPair.Value.State != BaseTrophyTask.TrophyTaskState.COMPLETE) {return false;}
      }
      return true;
   }
   }
}
