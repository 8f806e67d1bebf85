/*
 * Turns the spin of a wheel body into stored charge, shows the charge level on a row of indicator
 * objects, and tunes a spring-loaded dynamo joint. FixedUpdate reads the wheel's angular velocity:
 * while charging and spinning past a threshold it tops up Tank and brakes the wheel. When Tank
 * reaches Capacity, the setter pays the whole tank into the level's energy and switches to a
 * blink-then-drain phase that empties it before charging resumes. RechargeFuel and Discharge share
 * one timer, so Tank changes at most once per 0.1 s. Update draws the indicators from Tank,
 * isRecharge and blink, and LateUpdate keeps the anchor and engine visuals on the wheel and body.
 */
using UnityEngine;
using RC.UI;


namespace RC.CarElement {
    public class PartSPhGenerator : PartSpecialPhysics {

        [SerializeField]
        private PartSPrGenerator partSProperties;

        [SerializeField]
        private Transform dynamoBgTransform;
        [SerializeField]
        private Transform dynamoTransform;
        [SerializeField]
        private WheelJoint2D dynamoSpring;

        /// <summary>
        /// Working copies of the suspension tuning. springProgressiveCharactersCalculating
        /// overwrites all six from partSProperties.SuspensionProperties on every fixed step, so
        /// these starting values only matter before the first step.
        /// </summary>
        private float MAX_SPRING = 4.5f;

        private float MAX_DAMPER = 1f;

        private float TOP_WHEEL_POSITION = 0.5f;
        private float BOTTOM_WHEEL_POSITION = -0.3f;

        private float FREE_WHEEL_ZONE_TOP = 0.1f;
        private float FREE_WHEEL_ZONE_BOTTOM = -0.1f;

        /// <summary>
        /// Charging lights these from index 0 upward; when the tank is full, the last index is the
        /// one that blinks.
        /// </summary>
        [SerializeField]
        private Transform[] levelsOfRechargeTransform;

        /// <summary>
        /// Rate in the 1 - e^(-LAMBDA·|ω|) charging curve used in FixedUpdate.
        /// </summary>
        [SerializeField]
        private float LAMBDA = 1.5f;

        [SerializeField]
        private float MIN_ANGULAR_VELOCITY = 5f;

        [SerializeField]
        private float ANGULAR_FRICTION_COEFFICIENT = 0.05f;

        /// <summary>
        /// Shared by RechargeFuel and Discharge, and reset whenever either one applies a change.
        /// </summary>
        protected float RechargeFuelTimer;

        protected const float RechargeFuelTime = 0.1f;

        protected bool isRecharge = true;
        /// <summary>
        /// Countdown of 0.1 s ticks after the tank fills. Discharge lowers it from 4 to -1 before
        /// draining starts, and Update lights the last indicator only on even values, giving
        /// on-off-on-off-on.
        /// </summary>
        protected int blink;

        protected float Tank {
            get {
                return tankCashe;
            }
            // Clamps to 0..Capacity. Reaching Capacity adds the full tank to
            // CoreData.CurrentLevel.energy and flips to the discharge phase; reaching 0 flips back
            // to charging.
            set {
                tankCashe = value;
                if (tankCashe >= partSProperties.Properties.Capacity) {
                    tankCashe = partSProperties.Properties.Capacity;
                    CoreData.CurrentLevel.energy += tankCashe;
                    blink = 4;
                    isRecharge = false;
                } else if (tankCashe <= 0) {
                    tankCashe = 0;
                    isRecharge = true;
                }
            }
        }

        protected float tankCashe;

        private Rigidbody2D thisRigidbody;

        protected override void Awake() {
            base.Awake();
            // Angular velocity is read from the wheel's body, not from this object, so
            // WheelTransform must carry a Rigidbody2D.
            thisRigidbody = partSProperties.WheelTransform.GetComponent<Rigidbody2D>();
        }

        protected override void Update() {
            base.Update();

            var recharge = levelsOfRechargeTransform.Length - 1;

            if (isRecharge) {
                // Charging spreads over Length - 1 slots, so the last indicator stays dark until
                // the tank is full. For example, 5 indicators, Capacity 10 and Tank 6 give
                // (int)(4·0.6) = 2, lighting indices 0 and 1.
                var numberOfRecharge = (int)((levelsOfRechargeTransform.Length - 1) * Tank / partSProperties.Properties.Capacity);

                for (var i = 0; i < numberOfRecharge; i++) {
                    levelsOfRechargeTransform[i].gameObject.SetActive(true);
                }
                for (var i = numberOfRecharge; i <= recharge; i++) {
                    levelsOfRechargeTransform[i].gameObject.SetActive(false);
                }
            } else {
                // Full-tank blink: every indicator but the last is lit, and the last one follows
                // blink parity.
                if (blink >= 0) {
                    levelsOfRechargeTransform[recharge].gameObject.SetActive(blink % 2 == 0);
                    for (var i = 0; i < recharge; i++) {
                        levelsOfRechargeTransform[i].gameObject.SetActive(true);
                    }
                } else {
                    // Draining uses all Length slots and lights them from the last index down. For
                    // example, 5 indicators, Capacity 10 and Tank 6 give 3, lighting 4, 3 and 2
                    // and darkening 1 and 0.
                    var numberOfRecharge = (int)(levelsOfRechargeTransform.Length * Tank / partSProperties.Properties.Capacity);
                    for (var i = recharge; i >= recharge - numberOfRecharge + 1; i--) {
                        levelsOfRechargeTransform[i].gameObject.SetActive(true);
                    }
                    for (var i = recharge - numberOfRecharge; i >= 0; i--) {
                        levelsOfRechargeTransform[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        #region IPartPhysics implementation

        protected override void LateUpdate() {
            {
                // The anchor follows the wheel's x and y, keeps its own z, and is held unrotated
                // so it doesn't spin with the wheel.
                if (partSProperties.AnchorWheelTransform != null) {
                    var pos = new Vector3(partSProperties.WheelTransform.position.x, partSProperties.WheelTransform.position.y, partSProperties.AnchorWheelTransform.position.z);
                    partSProperties.AnchorWheelTransform.position = pos;
                    partSProperties.AnchorWheelTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }

                if (partSProperties.EngineTransform != null) {
                    // Up to ±0.1 of random x offset is added every frame, so the engine visual
                    // shakes around the body position.
                    var pos = new Vector3(partSProperties.BgTransform.position.x + Random.Range(-0.1f, 0.1f), partSProperties.BgTransform.position.y, partSProperties.EngineTransform.position.z);

                    partSProperties.EngineTransform.rotation = partSProperties.BgTransform.rotation;
                    partSProperties.EngineTransform.position = pos;

                }
            }
        }

        protected override void FixedUpdate() {
            base.FixedUpdate();

            // Runs first so the joint uses this step's tuning.
            springProgressiveCharactersCalculating();

            float carAngularVelocity = thisRigidbody.angularVelocity;
            float absCarAngularVelocity = Mathf.Abs(carAngularVelocity);

            // While draining, no torque is applied, and Discharge removes ten times the charge
            // rate per tick.
            if (!isRecharge) {
                Discharge(partSProperties.Properties.Reconsumption * 10f);
            } else if (absCarAngularVelocity > MIN_ANGULAR_VELOCITY) {
                // With LAMBDA 1.5 at |ω| = 6, this gives 1 - e^-9 ≈ 0.9999, so above the threshold
                // charging is close to the full Reconsumption per tick. The clamp only matters for
                // a negative LAMBDA.
                float piroCoeff = (1 - Mathf.Exp(-LAMBDA * absCarAngularVelocity));
                if (piroCoeff < 0) {
                    piroCoeff = 0;
                }
                RechargeFuel(partSProperties.Properties.Reconsumption * piroCoeff);
                // Above the threshold the brake is a constant 0.05·5 = 0.25 against the spin.
                // Below it the brake is proportional, 0.05·ω, so the two agree at |ω| = 5.
                thisRigidbody.AddTorque(-ANGULAR_FRICTION_COEFFICIENT * MIN_ANGULAR_VELOCITY * System.Math.Sign(carAngularVelocity));
            } else {
                thisRigidbody.AddTorque(-ANGULAR_FRICTION_COEFFICIENT * carAngularVelocity);
            }
        }


        private void springProgressiveCharactersCalculating() {
            MAX_SPRING = partSProperties.SuspensionProperties.MAX_SPRING;
            MAX_DAMPER = partSProperties.SuspensionProperties.MAX_DAMPER;
            FREE_WHEEL_ZONE_TOP = partSProperties.SuspensionProperties.FREE_WHEEL_ZONE_TOP;
            FREE_WHEEL_ZONE_BOTTOM = partSProperties.SuspensionProperties.FREE_WHEEL_ZONE_BOTTOM;
            TOP_WHEEL_POSITION = partSProperties.SuspensionProperties.TOP_WHEEL_POSITION;
            BOTTOM_WHEEL_POSITION = partSProperties.SuspensionProperties.BOTTOM_WHEEL_POSITION;

            if (dynamoTransform == null || dynamoSpring == null || dynamoBgTransform == null) {
                return;
            }

            JointSuspension2D spring = dynamoSpring.suspension;

            var lerp = 0f;
            // delta is the dynamo's height above its background; between the free-zone bounds,
            // lerp stays 0.
            var delta = dynamoTransform.localPosition.y - dynamoBgTransform.localPosition.y;


            if (delta > FREE_WHEEL_ZONE_TOP) {
                // InverseLerp clamps to 0..1. For example, zone top 0.1, top position 0.5 and
                // delta 0.3 give 0.5, so the frequency is 0.5·4.5 = 2.25.
                lerp = Mathf.InverseLerp(FREE_WHEEL_ZONE_TOP, TOP_WHEEL_POSITION, delta);
            } else if (delta < FREE_WHEEL_ZONE_BOTTOM) {
                lerp = Mathf.InverseLerp(FREE_WHEEL_ZONE_BOTTOM, BOTTOM_WHEEL_POSITION, delta);
            }

            float localFrequency = lerp * MAX_SPRING;
            float localDamper = MAX_DAMPER;

            // A zero frequency is skipped, so inside the free zone the joint keeps the frequency
            // it had last.
            if (localFrequency != 0)
                spring.frequency = localFrequency;
            spring.dampingRatio = localDamper < 0f ? 0f : localDamper;


            spring.angle = 90f;

            // suspension is a struct copy, so the edits only take effect once it is written back.
            dynamoSpring.suspension = spring;
        }

        protected virtual void RechargeFuel(float reconsumption = 0f) {
            // Applies the whole amount on the first call after at least 0.1 s has built up; that
            // call adds no time. Inside FixedUpdate, Time.deltaTime equals the fixed step.
            if (RechargeFuelTimer >= RechargeFuelTime) {
                Tank += reconsumption;
                RechargeFuelTimer = 0f;
            } else {
                RechargeFuelTimer += Time.deltaTime;
            }
        }

        protected virtual void Discharge(float consumption = 0f) {
            if (RechargeFuelTimer >= RechargeFuelTime) {
                // While blink is non-negative, each tick goes to the blink countdown instead of
                // draining.
                if (blink < 0) {
                    Tank -= consumption;
                } else {
                    blink--;
                }
                RechargeFuelTimer = 0f;
            } else {
                RechargeFuelTimer += Time.deltaTime;
            }
        }

        #endregion
    }
}
