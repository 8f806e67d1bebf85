/*
 * Completes its trophy task when the Moon challenge data reports that the completed-level count
 * for the target tier has reached targetCompletedLevel.
 */
using UnityEngine;

namespace RC.DataItem
{
public class TrTskCompleteLvlInTier : BaseTrophyTask
{  
   [SerializeField] int targetCompletedLevel;
   [SerializeField] int targetTier = -1;

   public override void ConnectToEvents () {
      if (connected) {
         return;
      }
      base.ConnectToEvents();
      CoreData.GameModes.Moon.ChallengeData.CountOfCompletedLevelChangedAction += countOfCompletedLevelChangedReaction;
   }

   public override void DisconnectEvents () {
      if (!connected) {
      return;
      }
      base.DisconnectEvents();
      CoreData.GameModes.Moon.ChallengeData.CountOfCompletedLevelChangedAction -= countOfCompletedLevelChangedReaction;
   }

   void countOfCompletedLevelChangedReaction (int tier, int count) {
      // A targetTier of -1 accepts any tier. For example, a target of 5 in tier 2 ignores (2, 4)
      // and (1, 9) and completes on (2, 5).
      if(tier == targetTier || targetTier == -1) {
         if(count >= targetCompletedLevel) {
            completeTask();
         }
      }
   }
}
}
