/*
 * Completes its trophy task once the user owns at least two exhaust parts and the exhaust level
 * equals GamePartData.MaxLvlUpdate, and checks again on part load, change and upgrade events.
 */
using UnityEngine;
using RC.RoverPart;

namespace RC.DataItem
{
public class TrTskBuy2ExhaustEndUpgradeMax : BaseTrophyTask
{
   public override void ConnectToEvents () {
      if (connected) {
         return;
      }
      base.ConnectToEvents();
      GamePartData.UserPartsWasLoaded += userPartsWasLoadedReaction;
      GamePartData.UserPartsChanged += userPartChanged;
      GamePartData.UserPartsUpgraded += userPartUpgraded;
      // Checks right away so that conditions already met before connecting still complete the task
      // without waiting for an event.
      tryFinishing();
   }

   public override void DisconnectEvents () {
      if (!connected) {
         return;
      }
      base.DisconnectEvents();
      GamePartData.UserPartsWasLoaded -= userPartsWasLoadedReaction;
      GamePartData.UserPartsChanged -= userPartChanged;
      GamePartData.UserPartsUpgraded -= userPartUpgraded;
   }

   void userPartChanged (CoreDataShop.PartType partType) {
      tryFinishing();
   }

   void userPartUpgraded (CoreDataShop.PartType partType) {
      tryFinishing();
   }

   void userPartsWasLoadedReaction () {
      tryFinishing();
   }

   void tryFinishing () {
      int exhaustCount = GamePartData.GetCountOfPart(CoreDataShop.PartType.exhaust);
      if(exhaustCount < 2) {return;}
      int exhaustLevel = GamePartData.GetPartLevel(CoreDataShop.PartType.exhaust);
      // For example, three exhausts at one level below MaxLvlUpdate stop here, and the next
      // upgrade event that reaches max level passes both checks.
      if(exhaustLevel != GamePartData.MaxLvlUpdate) {return;}
      completeTask();
   }
}
}
