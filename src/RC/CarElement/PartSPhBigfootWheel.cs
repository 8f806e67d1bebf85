/*
 * Drives one wheel through a WheelJoint2D motor and keeps its attached visuals in place. Forward
 * and back actions run only when the linked PartSPrWheel has a nonzero MaxRPM. Each spends fuel,
 * starts a coroutine that engages the motor for a single physics step, and broadcasts a power
 * figure through the static WheelPowerActive callback, keyed by this object's instance ID.
 * FixedUpdate reapplies suspension settings each step and, when neither direction is active,
 * reports zero power and releases the motor. Update and LateUpdate move the attach point, anchor
 * and engine transforms to follow the wheel body.
 */
using System.Collections;
using UnityEngine;
using System;

namespace RC.CarElement
{
    public class PartSPhBigfootWheel : PartSpecialPhysics
    {
        [System.Serializable]
        public class BigfootFrontwheelData
        {
            public Transform bigfootWheelAttachTranform;
            /// <summary>
            /// Filled in Awake as attach position minus wheel position; Update adds it back to the
            /// wheel position each frame, so the transform tracks the wheel without being parented
            /// to it.
            /// </summary>
            [HideInInspector]
            public Vector3 bigfootWheelAttachTranformDeltaPos;
        }

        [System.Serializable]
        public class BigfootBackwheelData
        {
        }
        
        /// <summary>
        /// Multiplies Properties.Acceleration when the coroutines compute the next motor speed.
        /// </summary>
        private const int ACCELERATION_COEFF = 1000;
        /// <summary>
        /// Scales the consumption × speed × joint speed product sent through WheelPowerActive.
        /// </summary>
        private const float POWER_COEFF = 0.01f;

        [SerializeField] private PartSPrWheel partSPrWheel;
        [SerializeField] private Transform  wheelBgTransform;
        [SerializeField] private Transform  wheelTransform;
        [SerializeField] private WheelJoint2D wheelSpring;
        [SerializeField] private float CurrentWheelPower;
        /// <summary>
        /// Stays -1 until instanceID is first read, then holds the GetInstanceID result so later
        /// reads skip the call.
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
        public BigfootFrontwheelData bigfootFrontwheelData;
        public BigfootBackwheelData bigfootBackwheelData;

        private Rigidbody2D CachedRigidbody2D;

        /// <summary>
        /// Overwritten from the suspension properties on every FixedUpdate, so the 4.5 initializer
        /// only holds until the first physics step.
        /// </summary>
        private float MAX_SPRING = 4.5f;
        /// <summary>
        /// Receives this wheel's instance ID and a power value; the empty default lambda lets it be
        /// invoked with no subscribers.
        /// </summary>
        public static System.Action<int, float>      WheelPowerActive = (int instanceID, float power) => { }; 

        protected override void Awake()
        {
            base.Awake();

            // Awake needs partSPrWheel.WheelTransform to be set; the Rigidbody2D found there
            // supplies the angular velocity both coroutines read.
            CachedRigidbody2D = partSPrWheel.WheelTransform.GetComponent<Rigidbody2D>();
            
            if(bigfootFrontwheelData.bigfootWheelAttachTranform != null)
            {
                bigfootFrontwheelData.bigfootWheelAttachTranformDeltaPos = bigfootFrontwheelData.bigfootWheelAttachTranform.position - partSPrWheel.WheelTransform.position;
            }
        }

        protected override void Update()
        {
            base.Update();
            
            if(bigfootFrontwheelData.bigfootWheelAttachTranform != null)
            {
                bigfootFrontwheelData.bigfootWheelAttachTranform.position = partSPrWheel.WheelTransform.position + bigfootFrontwheelData.bigfootWheelAttachTranformDeltaPos;
            }
        }

        protected override void LateUpdate()
        {
            if (partSPrWheel.AnchorWheelTransform != null)
            {
                // The anchor takes the wheel's x and y but keeps its own depth, and its rotation
                // is reset to identity so it does not turn with the wheel.
                var pos = new Vector3(partSPrWheel.WheelTransform.position.x, partSPrWheel.WheelTransform.position.y,
                    partSPrWheel.AnchorWheelTransform.position.z);
                partSPrWheel.AnchorWheelTransform.position = pos;
                partSPrWheel.AnchorWheelTransform.rotation = Quaternion.Euler(0, 0, 0);

            }

            if (partSPrWheel.EngineTransform != null)
            {
                // The engine sits at the background's x plus a random offset between -0.1 and
                // SpendFuelTime, at the background's y and its own depth, and copies the
                // background's rotation, so it shakes horizontally from frame to frame.
                var newPos = new Vector3(partSPrWheel.BgTransform.position.x +
                                         UnityEngine.Random.Range(-0.1f, SpendFuelTime),
                    partSPrWheel.BgTransform.position.y, partSPrWheel.EngineTransform.position.z);
                partSPrWheel.EngineTransform.rotation = partSPrWheel.BgTransform.rotation;
                partSPrWheel.EngineTransform.position = newPos;
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            springProgressiveCharactersCalculating();

            // With no direction held, the power report drops to zero and the motor is switched
            // off, recording the joint's current speed before release.
            if (!ActiveForward && !ActiveBack)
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
            // A MaxRPM within 0.01 of zero turns the action into a no-op: no motor, no fuel spent,
            // no power report.
            if (System.Math.Abs(partSPrWheel.Properties.MaxRPM) < 0.01f)
            {
                return;
            }
            
            float consumption = partSPrWheel.Properties.Consumption;
            StartCoroutine(IEForwardAction());
            SpendFuel(consumption);
            CurrentWheelPower = System.Math.Abs(wheelSpring.jointSpeed);

            float speedKM = System.Math.Abs(CarBlackBox.exactSpeed);

            // Example: consumption 2, speed 30 and joint speed 50 give 2 × 30 × 50 × 0.01 = 30.
            float power = (consumption * speedKM * CurrentWheelPower) * POWER_COEFF;
            WheelPowerActive(instanceID, power);
        }

        IEnumerator IEForwardAction()
        {
                // Forward means more negative angular velocity. The motor engages only while the
                // angular velocity is still above -MaxRPM, and it targets the current velocity
                // minus Acceleration × 1000 × deltaTime. For example, -100 - 0.5 × 1000 × 0.02 =
                // -110.
                float oZAngularVelocity = CachedRigidbody2D.angularVelocity;
            // JointMotor2D is a struct, so it is edited as a copy and written back to the joint.
            JointMotor2D motor = wheelSpring.motor;

            if (oZAngularVelocity > -partSPrWheel.Properties.MaxRPM)
            {
                wheelSpring.useMotor = true;
                float AVR = oZAngularVelocity - (partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF) * Time.deltaTime;

                motor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
                motor.motorSpeed = AVR;

                wheelSpring.motor = motor;
            }

            // The motor stays on until after the next physics step, then goes off, so continuous
            // drive needs the action to run again every frame.
            yield return new WaitForFixedUpdate();
            wheelSpring.useMotor = false;
        }

        protected override void SpecialBackAction()
        {
            if (System.Math.Abs(partSPrWheel.Properties.MaxRPM) < 0.01f)
            {
                return;
            }
            
            float consumption = partSPrWheel.Properties.Consumption;
            StartCoroutine(IEBackwardAction());
            SpendFuel(consumption);
            CurrentWheelPower = System.Math.Abs(wheelSpring.jointSpeed);

            float speedKM = System.Math.Abs(CarBlackBox.exactSpeed);

            float power = (consumption * speedKM * CurrentWheelPower) * POWER_COEFF;
            WheelPowerActive(instanceID, power);
        }

        IEnumerator IEBackwardAction()
        {
                float oZAngularVelocity = CachedRigidbody2D.angularVelocity;
            JointMotor2D motor = wheelSpring.motor;

            // Mirrors the forward case: engages while angular velocity is below MaxRPM and raises
            // the target speed by the same acceleration step.
            if (oZAngularVelocity < partSPrWheel.Properties.MaxRPM)
            {
                wheelSpring.useMotor = true;
                float AVR = oZAngularVelocity + (partSPrWheel.Properties.Acceleration * ACCELERATION_COEFF) * Time.deltaTime;

                motor.maxMotorTorque = partSPrWheel.Properties.MaxTorque;
                motor.motorSpeed = AVR;

                wheelSpring.motor = motor;
            }
            
            yield return new WaitForFixedUpdate();
            wheelSpring.useMotor = false;
        }

        void springProgressiveCharactersCalculating()
        {
            MAX_SPRING = partSPrWheel.SuspensionProperties.MAX_SPRING;
            if (wheelTransform == null || wheelSpring == null || wheelBgTransform == null)
            {
                return;
            }
            var susp = wheelSpring.suspension; // we can't modify Suspension variable directly so save it temporary

            float freq = MAX_SPRING;
            float ratio = 1;

            // A spring value within 0.01 of zero leaves the joint's existing frequency in place.
            if (Math.Abs(freq) > 0.01f)
            {
                susp.frequency = freq;
            }
            // ratio is fixed at 1, so every call sets the damping ratio to 1 and the suspension
            // axis to 90 degrees.
            susp.dampingRatio = ratio < 0 ? 0 : ratio;
            susp.angle = 90;
            wheelSpring.suspension = susp;
        }
    }
}
