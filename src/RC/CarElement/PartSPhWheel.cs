/*
 * Drives one wheel part through a WheelJoint2D motor and shapes its suspension each physics step.
 * FixedUpdate first recomputes the spring frequency from how far the wheel sits from its
 * background transform, then, when neither forward nor back is active, reports zero power and
 * turns the motor off. The forward and back actions spend fuel, start a coroutine that turns the
 * motor on for one fixed step, and broadcast a power figure through the static WheelPowerActive
 * event keyed by this object's instance ID. LateUpdate snaps the anchor and engine transforms
 * after physics has moved the wheel.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhWheel : PartSpecialPhysics
    {
        private const int ACCELERATION_COEFF = 1000; // коэффициент ускорения
        private const float POWER_COEFF = 0.01f; // коэффициент мощности

        [SerializeField]
        private PartSPrWheel partSPrWheel;
        [SerializeField]
        private Transform wheelBgTransform;
        [SerializeField]
        private Transform wheelTransform;
        [SerializeField]
        private WheelJoint2D wheelSpring;
        /// <summary>
        /// Shown in the inspector; holds the absolute joint speed after a drive action and the
        /// signed joint speed while idle.
        /// </summary>
        [SerializeField]
        private float CurrentWheelPower;

        private Rigidbody2D CachedRigidbody2D;


        /// <summary>
        /// -1 marks the ID as not yet fetched; the first read caches GetInstanceID.
        /// </summary>
        private int instanceIDCache = -1;
        private int instanceID
        {
            get
            {
                if (instanceIDCache == -1)
                {
                    instanceIDCache = gameObject.GetInstanceID();
                }
                return instanceIDCache;
            }
        }


        /// <summary>
        /// Listeners get the wheel's instance ID and its power; the empty default lambda allows
        /// invoking with no subscribers.
        /// </summary>
        public static Action<int,float> WheelPowerActive = (instanceID,power) => { };

        protected override void Awake()
        {
            base.Awake();

            // The drive coroutines read angular velocity from this cached wheel body.
            CachedRigidbody2D = partSPrWheel.WheelTransform.GetComponent<Rigidbody2D>();
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void LateUpdate()
        {
            #region attempt to fix wheels in the body

            // Keeps the anchor on the wheel's x and y with its own depth and no rotation, so it
            // does not turn with the wheel.
            if (partSPrWheel.AnchorWheelTransform != null)
            {
                var pos = new Vector3(partSPrWheel.WheelTransform.position.x,
                                      partSPrWheel.WheelTransform.position.y,
                                      partSPrWheel.AnchorWheelTransform.position.z);
                partSPrWheel.AnchorWheelTransform.position = pos;
                partSPrWheel.AnchorWheelTransform.rotation = Quaternion.Euler(0,0,0); 
            }

            #endregion

            #region fix engine transform

            // The engine takes the body transform's rotation and y, with a random horizontal
            // offset added to its x every frame.
            if (partSPrWheel.EngineTransform != null)
            {
                var pos = new Vector3(partSPrWheel.BgTransform.position.x + UnityEngine.Random.Range(-0.1f, SpendFuelTime),
                                      partSPrWheel.BgTransform.position.y,
                                      partSPrWheel.EngineTransform.position.z);
                partSPrWheel.EngineTransform.rotation = partSPrWheel.BgTransform.rotation;
                partSPrWheel.EngineTransform.position = pos;
            }

            #endregion
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            springProgressiveCharactersCalculating();
            // With no drive input the motor is released so the wheel rolls freely, and listeners
            // are told this wheel gives zero power.
            if ((!ActiveForward) & (!ActiveBack))
            {
                WheelPowerActive(instanceID, 0);
                if (wheelSpring != null)
                {
                    CurrentWheelPower = wheelSpring.jointSpeed;
                    wheelSpring.useMotor = false;
                }
            }
        }

        protected override void SpecialForwardAction()
        {
            // A MaxRPM near zero means the wheel has no drive: no fuel is spent and no power is
            // reported.
            if (Math.Abs(partSPrWheel.Properties.MaxRPM) < 0.01f)
            {
                return;
            }
            
                float consumption = partSPrWheel.Properties.Consumption;

            StartCoroutine(IEForwardAction());
            SpendFuel(consumption);

            CurrentWheelPower = Math.Abs(wheelSpring.jointSpeed); //  Сила вращения колеса берется в модуле.
            float speed = Math.Abs(CarBlackBox.exactSpeed);
            // Example: consumption 2, speed 10 and joint speed 300 give 2 * 10 * 300 * 0.01 = 60.
            float finalWheelPower = consumption * speed * CurrentWheelPower * POWER_COEFF;

            WheelPowerActive(instanceID, finalWheelPower);
        }

        private IEnumerator IEForwardAction()
        {
            float oZAngularVelocity = CachedRigidbody2D.angularVelocity;
            // JointMotor2D is a struct, so this is a copy that has to be assigned back to the
            // joint to take effect.
            JointMotor2D motor = wheelSpring.motor;

            // Forward spin is negative angular velocity, so the motor engages only while velocity
            // is above -MaxRPM; the target goes one step further, e.g. -200 with Acceleration 0.5
            // and deltaTime 0.02 gives -200 - 0.5 * 1000 * 0.02 = -210.
            if (oZAngularVelocity > -partSPrWheel.Properties.MaxRPM)
            {
                wheelSpring.useMotor = true;
                float AVR = oZAngularVelocity - partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF * Time.deltaTime;

                motor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
                motor.motorSpeed = AVR;
                wheelSpring.motor = motor;
            }

            // The motor stays on for one physics step only, so continued drive needs the action to
            // run again.
            yield return new WaitForFixedUpdate();

            wheelSpring.useMotor = false;
        }

        protected override void SpecialBackAction()
        {
            if (Math.Abs(partSPrWheel.Properties.MaxRPM) < 0.01f)
            {
                return;
            }
            
                float consumption = partSPrWheel.Properties.Consumption;

            StartCoroutine(IEBackwardAction());
            SpendFuel(consumption);

            CurrentWheelPower = Math.Abs(wheelSpring.jointSpeed); //  Сила вращения колеса берется в модуле.
            float speed = Math.Abs(CarBlackBox.exactSpeed);
            float finalWheelPower = consumption * speed * CurrentWheelPower * POWER_COEFF;

            WheelPowerActive(instanceID, finalWheelPower);
        }

        private IEnumerator IEBackwardAction()
        {
            float oZAngularVelocity = CachedRigidbody2D.angularVelocity;
            JointMotor2D motor = wheelSpring.motor;

            // Mirror of the forward case: positive velocity up to MaxRPM, with the target raised
            // by Acceleration * 1000 * deltaTime.
            if (oZAngularVelocity < partSPrWheel.Properties.MaxRPM)
            {
                wheelSpring.useMotor = true;
                float AVR = oZAngularVelocity + partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF * Time.deltaTime;

                motor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
                motor.motorSpeed = AVR;
                wheelSpring.motor = motor;
            }

            yield return new WaitForFixedUpdate();

            wheelSpring.useMotor = false;
        }

        #region suspension
        /// <summary>
        /// Defaults only; springProgressiveCharactersCalculating overwrites all six from the part's
        /// suspension properties on each call.
        /// </summary>
        private float MAX_SPRING = 4.5f;
        private float MAX_DAMPER = 1f;

        // Позиции оси колеса, когда нужно добавлять пружину(~плавно)
        private float FREE_WHEEL_ZONE_TOP = 0.1f;
        private float FREE_WHEEL_ZONE_BOTTOM = -0.1f;
        private float TOP_WHEEL_POSITION = 0.5f;
        private float BOTTOM_WHEEL_POSITION = -0.3f;
        
        /// <summary>
        /// Spring frequency grows with how far the wheel leaves a free zone around its rest offset:
        /// inside the zone the previous frequency is kept, beyond it InverseLerp maps the offset to
        /// 0..1 up to the top or bottom position and scales MAX_SPRING.
        /// </summary>
        private void springProgressiveCharactersCalculating()
        {
            // Данные поставляемые Partmanager.
			MAX_SPRING = partSPrWheel.SuspensionProperties.MAX_SPRING;
			MAX_DAMPER = partSPrWheel.SuspensionProperties.MAX_DAMPER;
            FREE_WHEEL_ZONE_TOP = partSPrWheel.SuspensionProperties.FREE_WHEEL_ZONE_TOP;
            FREE_WHEEL_ZONE_BOTTOM = partSPrWheel.SuspensionProperties.FREE_WHEEL_ZONE_BOTTOM;
            TOP_WHEEL_POSITION = partSPrWheel.SuspensionProperties.TOP_WHEEL_POSITION;
            BOTTOM_WHEEL_POSITION = partSPrWheel.SuspensionProperties.BOTTOM_WHEEL_POSITION;
            if (wheelTransform == null || wheelSpring == null || wheelBgTransform == null)
            {
                return;
            }
            JointSuspension2D jointSuspension2D = wheelSpring.suspension;
            
            float temp = 0;
            float wheelVerticalOffset = wheelTransform.localPosition.y - wheelBgTransform.localPosition.y;
            if (wheelVerticalOffset > FREE_WHEEL_ZONE_TOP)
            {
                // Example with the defaults: offset 0.3 gives (0.3 - 0.1) / (0.5 - 0.1) = 0.5, so
                // frequency 2.25; offsets past 0.5 clamp to 1.
                temp = Mathf.InverseLerp(FREE_WHEEL_ZONE_TOP, TOP_WHEEL_POSITION, wheelVerticalOffset);
            }
            else if (wheelVerticalOffset < FREE_WHEEL_ZONE_BOTTOM)
            {
                // The reversed bounds make deeper compression count up: offset -0.2 gives 0.5
                // between -0.1 and -0.3.
                temp = Mathf.InverseLerp(FREE_WHEEL_ZONE_BOTTOM, BOTTOM_WHEEL_POSITION, wheelVerticalOffset);
            }

            float springValue = temp*MAX_SPRING;
            float damperValue = MAX_DAMPER;

            // Inside the free zone temp stays 0, so the frequency already on the joint is left
            // unchanged.
            if (springValue != 0)
            {
                jointSuspension2D.frequency = springValue;  
            }
            
            // Negative damping from the properties is clamped to 0.
            jointSuspension2D.dampingRatio = damperValue < 0 ? 0 : damperValue;

            jointSuspension2D.angle = 90;

            // The suspension is a struct copy and only takes effect once written back to the
            // joint.
            wheelSpring.suspension = jointSuspension2D;
        }
	
        #endregion
    }
}
