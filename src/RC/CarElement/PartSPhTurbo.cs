/*
 * Pushes this part's Rigidbody2D forward along its local x axis each time the turbo action runs
 * while the level has energy. Every call spends fuel and reports power through the static
 * TurboPowerActive event, keyed by instance ID.
 */
using UnityEngine;
using RC.UI;
using System;


namespace RC.CarElement {
    public class PartSPhTurbo : PartSpecialPhysics {
        public static Action<int, float> TurboPowerActive = delegate(int instanceID, float power) { };

        [SerializeField]
        private PartSPrTurbo partSPrTurbo;

        private const float MIN_FORCE_SPEED = 2f;
        private const float MIN_ENERGY = 0f;
        private const int FIRE_PARTICLE_EMIT = 1;

        private int instanceID
        {
            get
            {
                if(instanceIDCache == -1)
                {
                    instanceIDCache = gameObject.GetInstanceID();
                }

                return instanceIDCache;
            }
        }
        private int instanceIDCache = -1;

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // Sends zero power while ActiveTurbo is false, so listeners see the turbo switch off.
            if (!ActiveTurbo)
            {
                TurboPowerActive(instanceID, 0f);
            }
        }

        protected override void SpecialTurboAction() {
            var secondaryRigidBody = GetComponent<Rigidbody2D>();
            if (CoreData.CurrentLevel.energy > MIN_ENERGY)
            {
                partSPrTurbo.FireParticle.Emit(FIRE_PARTICLE_EMIT);
                var power = partSPrTurbo.Properties.Power;

                // Absolute speed is floored at 2. For example, power 10, fixed step 0.02 and speed
                // 20 give 60·10·0.02/(20/5) = 3; at speed 2 or below, the divisor is 0.4.
                var carSpeed = Mathf.Abs(CarBlackBox.speed) < MIN_FORCE_SPEED ? MIN_FORCE_SPEED : Mathf.Abs(CarBlackBox.speed);
                var force = 60 * Vector2.right * power * Time.fixedDeltaTime / (carSpeed / 5f);
                secondaryRigidBody.AddRelativeForce(force);
            }

            // Fuel is spent even when energy was too low to push.
            SpendFuel(partSPrTurbo.Properties.Consumption);
            TurboPowerActive(instanceID, partSPrTurbo.Properties.Consumption * 50); // 100/2
        }
    }
}
