/*
 * Holds a wheel part's drive values, its suspension settings and the transforms the wheel physics
 * moves. Drive values are upgraded by adding upgradeCoeff scaled by level, and buffed by a
 * fraction of buffCoeff. Suspension values are only stored here; the physics component reads them.
 */
using UnityEngine;


namespace RC.CarElement
{
    public class PartSPrWheel : PartSpecialProperties
    {
        [System.Serializable]
        public struct WheelSpecialProperties
        {
            [SerializeField] float maxRPM;
            [SerializeField] float acceleration;
            [SerializeField] float maxTorque;
            [SerializeField] float consumption;

            /// <summary>
            /// Parameter order is maxRPM, acceleration, consumption, maxTorque, which differs from
            /// the field order; the operators pass arguments in this order.
            /// </summary>
            public WheelSpecialProperties(float maxRPM, float acceleration, float consumption, float maxTorque)
            {
                this.maxRPM = maxRPM;
                this.acceleration = acceleration;
                this.consumption = consumption;
                this.maxTorque = maxTorque;
            }

            /// <summary>
            /// PartSPhBigfootWheel treats an absolute MaxRPM under 0.01 as no drive at all and
            /// compares angular velocity against it.
            /// </summary>
            public float MaxRPM
            {
                get
                {
                    return maxRPM;
                }

                set
                {
                    maxRPM = value;
                }
            }

            public float Acceleration
            {
                get
                {
                    return acceleration;
                }

                set
                {
                    acceleration = value;
                }
            }

            public float MaxTorque
            {
                get
                {
                    return maxTorque;
                }

                set
                {
                    maxTorque = value;
                }
            }
            public float Consumption
            {
                get
                {
                    return consumption;
                }

                set
                {
                    consumption = value;
                }
            }

            public override string ToString()
            {
                return "WheelSpecialProperties (MaxRPM: " + maxRPM + " Acceleration: " + acceleration + "Consumption: " + consumption + "MaxTorque: " + MaxTorque + ")";
            }

            /// <summary>
            /// Every field is summed, consumption included; * likewise multiplies every field by
            /// the integer.
            /// </summary>
            public static WheelSpecialProperties operator +(WheelSpecialProperties v1, WheelSpecialProperties v2)
            {
                return new WheelSpecialProperties(v1.MaxRPM + v2.MaxRPM, v1.Acceleration + v2.Acceleration, v1.Consumption + v2.Consumption, v1.maxTorque + v2.maxTorque);
            }

            public static WheelSpecialProperties operator *(WheelSpecialProperties v1, int v2)
            {
                return new WheelSpecialProperties(v1.MaxRPM * v2, v1.Acceleration * v2, v1.Consumption * v2, v1.maxTorque * v2);
            }
        }

        /// <summary>
        /// A class rather than a struct, so SuspensionProperties hands out the stored instance and
        /// edits made through it persist.
        /// </summary>
        [System.Serializable]
        public class WheelSuspensionProperties
        {
            /// <summary>
            /// PartSPhBigfootWheel reads only MAX_SPRING of these values, using it as the
            /// suspension frequency.
            /// </summary>
            [SerializeField] float top_wheel_position = 0.5f;
            [SerializeField] float bottom_wheel_position = -0.3f;

            [SerializeField] float free_wheel_zone_top = 0.1f;
            [SerializeField] float free_wheel_zone_bottom = -0.1f;

            [SerializeField] float max_spring = 4.5f;
            [SerializeField] float max_damper = 1f;

            public float TOP_WHEEL_POSITION
            {
                get
                {
                    return top_wheel_position;
                }

                set
                {
                    top_wheel_position = value;
                }
            }

            public float BOTTOM_WHEEL_POSITION
            {
                get
                {
                    return bottom_wheel_position;
                }

                set
                {
                    bottom_wheel_position = value;
                }
            }

            public float FREE_WHEEL_ZONE_TOP
            {
                get
                {
                    return free_wheel_zone_top;
                }

                set
                {
                    free_wheel_zone_top = value;
                }
            }

            public float FREE_WHEEL_ZONE_BOTTOM
            {
                get
                {
                    return free_wheel_zone_bottom;
                }

                set
                {
                    free_wheel_zone_bottom = value;
                }
            }

            public float MAX_SPRING
            {
                get
                {
                    return max_spring;
                }

                set
                {
                    max_spring = value;
                }
            }

            public float MAX_DAMPER
            {
                get
                {
                    return max_damper;
                }

                set
                {
                    max_damper = value;
                }
            }
        }

        /// <summary>
        /// PartSPhBigfootWheel needs wheelTransform to carry a Rigidbody2D. It null-checks the
        /// anchor and engine transforms and uses bgTransform to place the engine.
        /// </summary>
        [SerializeField] Transform wheelTransform;
        [SerializeField] Transform engineTransform;
        [SerializeField] Transform bgTransform;
        [SerializeField] Transform anchorWheelTransform;
        /// <summary>
        /// Properties returns a copy of this struct, so edits must go through the field itself, as
        /// the upgrade and buff methods do.
        /// </summary>
        [SerializeField] WheelSpecialProperties properties;
        [SerializeField] WheelSuspensionProperties suspensionProperties;
        [SerializeField] WheelSpecialProperties upgradeCoeff;

        public Transform WheelTransform
        {
            get
            {
                return wheelTransform;
            }

            set
            {
                wheelTransform = value;
            }
        }

        public Transform EngineTransform
        {
            get
            {
                return engineTransform;
            }

            set
            {
                engineTransform = value;
            }
        }

        public Transform BgTransform
        {
            get
            {
                return bgTransform;
            }

            set
            {
                bgTransform = value;
            }
        }

        public Transform AnchorWheelTransform
        {
            get
            {
                return anchorWheelTransform;
            }

            set
            {
                anchorWheelTransform = value;
            }
        }

        public WheelSpecialProperties Properties
        {
            get
            {
                return properties;
            }
        }

        public WheelSuspensionProperties SuspensionProperties
        {
            get
            {
                return suspensionProperties;
            }
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Each call adds upgradeCoeff × partLevel on top of the current values. Example:
            // MaxRPM 300 with coefficient 20 at level 2 becomes 340.
            properties += upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            // The factor is a tenth of buffCoeff: buffCoeff 2 gives 0.2, so MaxRPM 500 becomes
            // 600. Acceleration and MaxTorque scale the same way; consumption is left unchanged.
            float additiveCoeff = 0.1f * buffCoeff;
            properties.MaxRPM += properties.MaxRPM * additiveCoeff;
            properties.Acceleration += properties.Acceleration * additiveCoeff;
            properties.MaxTorque += properties.MaxTorque * additiveCoeff;
        }
    }
}
