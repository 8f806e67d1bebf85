/*
 * Completes a trophy task once the mileage reported by CarBlackBox.MileageChangeAction reaches
 * targetMileage on the level named by levelNameForFinish. ConnectToEvents returns early when
 * already connected so the handler is not added twice.
 */
using UnityEngine;
using DG.Tweening;

namespace RC.DataItem
{
    public class TrTskSetMeterOnPlanet : BaseTrophyTask
    {
        [SerializeField]
        private float targetMileage;
        [SerializeField]
        private Level.Level.LevelName levelNameForFinish;

        public override void ConnectToEvents()
        {
            if (connected) 
                return;

            base.ConnectToEvents();
            CarBlackBox.MileageChangeAction += mileageChangeReaction;
        }

        public override void DisconnectEvents()
        {
            base.DisconnectEvents();
            CarBlackBox.MileageChangeAction -= mileageChangeReaction;
        }

        private void mileageChangeReaction(float mileage)
        {
            // With no current level, or on another level, the report is ignored.
            if(CoreData.CurrentLevel != null && (Level.Level.LevelName)CoreData.CurrentLevel.levelID == levelNameForFinish)
            {
                if (mileage >= targetMileage)
                {
                    completeTask();
                }
            }
        }
    }
}
