/*
 * Applies a fixed torque to the rover body on forward or back input, up to a maximum angular
 * velocity, and does nothing once the pilot is down.
 */
using UnityEngine;


namespace RC.CarElement {
    public class PartSPhGyro : PartSpecialPhysics {

        [SerializeField]
        private PartSPrGyro partSPrGyro;

        protected override void Awake() {
            base.Awake();
        }

        protected override void SpecialForwardAction() {
            if (CoreData.gameState==CoreData.GameState.pilotDown) {
                return;
            }

            if (CarBlackBox.roverRigidbody2D != null && partSPrGyro != null) {
                // Positive torque is added only while angular velocity is below Max, so at the cap
                // it stops pushing rather than braking.
                if (CarBlackBox.roverRigidbody2D.angularVelocity < partSPrGyro.Properties.Max) {
                    CarBlackBox.roverRigidbody2D.AddTorque(partSPrGyro.Properties.Power);
                }
            }
        }

        protected override void SpecialBackAction() {
            if (CoreData.gameState==CoreData.GameState.pilotDown) {
                return;
            }
            
            // Mirror of the forward action: negative torque until angular velocity falls to -Max,
            // and at the cap the current value is logged instead.
            if (CarBlackBox.roverRigidbody2D.angularVelocity > -partSPrGyro.Properties.Max) {
                CarBlackBox.roverRigidbody2D.AddTorque(-partSPrGyro.Properties.Power);
            } else {
                Debug.Log(CarBlackBox.roverRigidbody2D.angularVelocity);
            }
        }
    }
}
