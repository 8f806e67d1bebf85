/*
 * Fires a jet that, once triggered, keeps pushing this part's Rigidbody2D along its right axis
 * every physics step until level energy runs out or the button state changes. Each firing spends
 * fuel and reports power through the static JetPowerActive event, keyed by the game object's
 * instance ID. A Drop state destroys the part instead.
 */
using UnityEngine;
using RC.UI;
using System;


namespace RC.CarElement
{
    public class PartSPhJet : PartSpecialPhysics
    {
        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a subscriber check.
        /// </summary>
        public static Action<int, float> JetPowerActive = delegate (int instanceID, float power) { };

        [SerializeField]
        private PartSPrTurbo partSPrTurbo;

        private const float MIN_FORCE_SPEED = 2f;
        private const float MIN_ENERGY = 0f;
        private const int FIRE_PARTICLE_EMIT = 1;

        /// <summary>
        /// Set by the first Normal firing that has energy; FixedUpdate then repeats that firing on
        /// every step.
        /// </summary>
        bool activeOnce;

        private int instanceID
        {
            get
            {
                // -1 marks the ID as not yet fetched.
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

            if (!ActiveJet)
            {
                // Reports zero power whenever ActiveJet is false, even while activeOnce keeps
                // firing below.
                JetPowerActive(instanceID, 0f);
            }

            if (activeOnce)
            {
                SpecialJetAction(CarController.BtnJetState.Normal);
            }
        }

        protected override void SpecialJetAction(CarController.BtnJetState jetState) {
            if (jetState == CarController.BtnJetState.Normal)
            {
                var secondaryRigidBody = GetComponent<Rigidbody2D>();
                if (CoreData.CurrentLevel.energy > MIN_ENERGY)
                {
                    partSPrTurbo.FireParticle.Emit(FIRE_PARTICLE_EMIT);
                    var power = partSPrTurbo.Properties.Power;

                    // Speed is floored at 2, so force grows as the car slows but tops out at five
                    // times its value at speed 10. For example, power 10, fixed step 0.02 and
                    // speed 20 give 60·10·0.02/2 = 6.
                    var carSpeed = CarBlackBox.speed < MIN_FORCE_SPEED ? MIN_FORCE_SPEED : CarBlackBox.speed;
                    var force = 60 * transform.right * power * Time.fixedDeltaTime / (carSpeed / 10f);
                    secondaryRigidBody.AddForce(force);
                    activeOnce = true;
                    if (CoreData.CurrentLevel.energy > 0)
                    {
                        AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                    }
                }
                else
                {
                    activeOnce = false;
                    AudioManager.StopSpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                }

                // Fuel is spent and power reported on every Normal call, including when energy is
                // too low to push.
                SpendFuel(partSPrTurbo.Properties.Consumption);
                JetPowerActive(instanceID, partSPrTurbo.Properties.Consumption * 200);
            }
            else if (jetState == CarController.BtnJetState.Drop)
            {
                activeOnce = false;
                Part part = GetComponent<Part>();
                if (part != null)
                {
                    // Drop ends the jet by raising the part's destroy event with a collision
                    // reason.
                    part.OnPartDestroy.Invoke(Part.DestroyReason.Collision);
                }
                AudioManager.StopSpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                AudioManager.PlayFx(AudioManager.ClipNameID.Part_crash);
            }
            else
            {
                activeOnce = false;
            }
        }
    }
}
