/*
 * Completes a trophy task when the smoothed CarBlackBox.speed, in km/h, reaches TargetSpeed while
 * the game is running. The handler listens to speedWasChanged, which fires every physics step; the
 * connected checks keep subscribing and unsubscribing from repeating, and a reversing rover's
 * negative speed never meets a positive target.
 */
using UnityEngine;
using DG.Tweening;

namespace RC.DataItem
{
    public class TrTskSetSpeed : BaseTrophyTask
    {
        [SerializeField]
        private float TargetSpeed;

        public override void ConnectToEvents()
        {
            if (connected)
                return;

            base.ConnectToEvents();
            CarBlackBox.speedWasChanged += speedWasChangedReaction;
        }

        public override void DisconnectEvents()
        {
            if (!connected)
                return;

            base.DisconnectEvents();
            CarBlackBox.speedWasChanged -= speedWasChangedReaction;
        }
        private void speedWasChangedReaction()
        {
            if(CoreData.gameState == CoreData.GameState.gameRuning && 
                CarBlackBox.speed >= TargetSpeed)
            {
                completeTask();
            }
        }

    }
}
