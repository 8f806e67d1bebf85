/*
 * Cabin part that burns fuel every frame and tilts a rudder hinge according to the current drive
 * input. When the gyro is enabled and the pilot is not down, it also adds torque to the cabin
 * body. Update resets the state to None after checking it, so limits set by an action last only
 * until an Update finds that no action ran. Turbo, once set in a frame, keeps forward and back
 * from overwriting its limits.
 */
using UnityEngine;


namespace RC.CarElement
{
    public class PartSPhCabin : PartSpecialPhysics
    {
        enum CarCompState
        {
            None,
            Back,
            Forvard,
            Turbo
        }

        /// <summary>
        /// Hinge limit pairs in degrees for each state; None holds the rudder at 0.
        /// </summary>
        const int STATE_COM_NORMAL_MIN = 0;
        const int STATE_COM_NORMAL_MAX = 0;
        const int STATE_COM_TURBO_MIN = -12;
        const int STATE_COM_TURBO_MAX = -16;
        const int STATE_COM_FORVARD_MIN = -10;
        const int STATE_COM_FORVARD_MAX = -6;
        const int STATE_COM_BACK_MIN = 10;
        const int STATE_COM_BACK_MAX = 6;

        [SerializeField] PartSPrCabin partSPrCabin;

        CarCompState stateCom = CarCompState.None;
        Rigidbody2D rigidbody2d;

        protected override void Awake()
        {
            base.Awake();

            rigidbody2d = GetComponent<Rigidbody2D>();
        }

        protected override void Update()
        {
            base.Update();
            SpendFuel(partSPrCabin.Properties.Consumption);
            // stateCom is None here only if no action ran since the previous Update, in which case
            // the rudder is recentred.
            if (stateCom == CarCompState.None)
            {
                JointAngleLimits2D limits = partSPrCabin.RudderHingtJoint.limits;

                limits.min = STATE_COM_NORMAL_MIN;
                limits.max = STATE_COM_NORMAL_MAX;

                partSPrCabin.RudderHingtJoint.limits = limits;
            }

            stateCom = CarCompState.None;
        }

        protected override void SpecialForwardAction()
        {
            if (stateCom != CarCompState.Turbo)
            {
                stateCom = CarCompState.Forvard;

                JointAngleLimits2D limits = partSPrCabin.RudderHingtJoint.limits;

                limits.min = STATE_COM_FORVARD_MIN;
                limits.max = STATE_COM_FORVARD_MAX;

                partSPrCabin.RudderHingtJoint.limits = limits;
            }

            if (!partSPrCabin.EnableSPhGiro||
                CoreData.gameState == CoreData.GameState.pilotDown)
            {
                return;
            }
            // Torque is added only while angular velocity is below the gyro Max, capping the spin
            // rate; the back action mirrors this with -Max and negative torque.
            if (rigidbody2d.angularVelocity < partSPrCabin.GyroProperties.Max)
            {
                rigidbody2d.AddTorque(partSPrCabin.GyroProperties.Power);
            }
        }

        protected override void SpecialBackAction()
        {
            if (stateCom != CarCompState.Turbo)
            {
                stateCom = CarCompState.Back;

                JointAngleLimits2D limits = partSPrCabin.RudderHingtJoint.limits;

                limits.min = STATE_COM_BACK_MIN;
                limits.max = STATE_COM_BACK_MAX;

                partSPrCabin.RudderHingtJoint.limits = limits;
            }

            if (!partSPrCabin.EnableSPhGiro ||
                CoreData.gameState == CoreData.GameState.pilotDown)
            {
                return;
            }
            if (rigidbody2d.angularVelocity > -partSPrCabin.GyroProperties.Max)
            {
                rigidbody2d.AddTorque(-partSPrCabin.GyroProperties.Power);
            }
        }

        protected override void SpecialTurboAction()
        {
            // Turbo sets its limits unconditionally and marks the state, so later forward or back
            // calls in the same frame leave them alone.
            stateCom = CarCompState.Turbo;

            JointAngleLimits2D limits = partSPrCabin.RudderHingtJoint.limits;

            limits.min = STATE_COM_TURBO_MIN;
            limits.max = STATE_COM_TURBO_MAX;

            partSPrCabin.RudderHingtJoint.limits = limits;
        }
    }
}
