/*
 * Holds the generator part's tunable data: charge rate and capacity, the child transforms its
 * physics moves, and the dynamo suspension settings. PartSPhGenerator reads these on every step,
 * so changes at runtime take effect at once. Upgrades add a per-level coefficient to the charge
 * values.
 */
using UnityEngine;


namespace RC.CarElement {
    public class PartSPrGenerator : PartSpecialProperties {

        #region Dynamo

        /// <summary>
        /// Value type, so Properties returns a copy and setting fields on the result leaves the
        /// stored values unchanged.
        /// </summary>
        [System.Serializable]
        public struct DynamoSpecialProperties {

            /// <summary>
            /// Charge added per 0.1 s tick, scaled by the spin curve; the generator drains at ten
            /// times this rate.
            /// </summary>
            [SerializeField]
            private float reconsumption;

            /// <summary>
            /// Whole-unit tank size; the generator divides by it when choosing which indicators to
            /// light.
            /// </summary>
            [SerializeField]
            private int capacity;

            public float Reconsumption {
                get {
                    return reconsumption;
                }
                set {
                    reconsumption = value;
                }
            }

            public int Capacity {
                get {
                    return capacity;
                }
                set {
                    capacity = value;
                }
            }

            public DynamoSpecialProperties(float reconsumption, int capacity) {
                this.reconsumption = reconsumption;
                this.capacity = capacity;
            }

            public override string ToString() {
                return "GeneratorSpecialProperties (Reconsumption: " + reconsumption + " Capacity" + capacity + ")";
            }

            /// <summary>
            /// Component-wise sum, used together with * to apply upgrades.
            /// </summary>
            public static DynamoSpecialProperties operator +(DynamoSpecialProperties v1, DynamoSpecialProperties v2) {
                return new DynamoSpecialProperties(v1.Reconsumption + v2.Reconsumption, v1.Capacity + v2.Capacity);
            }

            /// <summary>
            /// Scales both fields by an integer level, so Capacity stays whole.
            /// </summary>
            public static DynamoSpecialProperties operator *(DynamoSpecialProperties v1, int v2) {
                return new DynamoSpecialProperties(v1.Reconsumption * v2, v1.Capacity * v2);
            }
        }


        [SerializeField]
        private DynamoSpecialProperties properties;

        /// <summary>
        /// Per-level increment applied by UpgradeSpecialProperties.
        /// </summary>
        [SerializeField]
        private DynamoSpecialProperties upgradeCoeff;

        #endregion

        #region Child

        /// <summary>
        /// Body whose Rigidbody2D angular velocity drives charging, and the position the anchor
        /// follows.
        /// </summary>
        [SerializeField]
        private Transform wheelTransform;

        /// <summary>
        /// Engine visual, moved onto bgTransform with jitter each frame; may be null.
        /// </summary>
        [SerializeField]
        private Transform engineTransform;

        [SerializeField]
        private Transform bgTransform;

        /// <summary>
        /// Optional; when set, it is moved to the wheel's x and y each frame.
        /// </summary>
        [SerializeField]
        private Transform anchorWheelTransform;

        public Transform WheelTransform {
            get {
                return wheelTransform;
            }
            set {
                wheelTransform = value;
            }
        }

        public Transform EngineTransform {
            get {
                return engineTransform;
            }
            set {
                engineTransform = value;
            }
        }

        public Transform BgTransform {
            get {
                return bgTransform;
            }
            set {
                bgTransform = value;
            }
        }

        public Transform AnchorWheelTransform {
            get {
                return anchorWheelTransform;
            }
            set {
                anchorWheelTransform = value;
            }
        }

        #endregion



        /// <summary>
        /// A class rather than a struct, so SuspensionProperties hands out the shared instance and
        /// edits through it reach the generator on its next step.
        /// </summary>
        [System.Serializable]
        public class WheelSuspensionProperties {
            [SerializeField]
            private float top_wheel_position;
            [SerializeField]
            private float bottom_wheel_position;

            [SerializeField]
            private float free_wheel_zone_top;
            [SerializeField]
            private float free_wheel_zone_bottom;

            [SerializeField]
            private float max_spring;

            [SerializeField]
            private float max_damper;

            #region Properties
            public float TOP_WHEEL_POSITION {
                get {
                    return top_wheel_position;
                }
                set {
                    top_wheel_position = value;
                }
            }
            public float BOTTOM_WHEEL_POSITION {
                get {
                    return bottom_wheel_position;
                }
                set {
                    bottom_wheel_position = value;
                }
            }
            public float FREE_WHEEL_ZONE_TOP {
                get {
                    return free_wheel_zone_top;
                }
                set {
                    free_wheel_zone_top = value;
                }
            }
            public float FREE_WHEEL_ZONE_BOTTOM {
                get {
                    return free_wheel_zone_bottom;
                }
                set {
                    free_wheel_zone_bottom = value;
                }
            }
            public float MAX_SPRING {
                get {
                    return max_spring;
                }
                set {
                    max_spring = value;
                }
            }
            public float MAX_DAMPER {
                get {
                    return max_damper;
                }
                set {
                    max_damper = value;
                }
            }
            #endregion

            #region Constructors
            /// <summary>
            /// Defaults match the generator's own field defaults: free zone ±0.1, travel from -0.3
            /// to 0.5, spring 4.5, damper 1.
            /// </summary>
            public WheelSuspensionProperties() {
                TOP_WHEEL_POSITION = 0.5f;
                BOTTOM_WHEEL_POSITION = -0.3f;

                FREE_WHEEL_ZONE_TOP = 0.1f;
                FREE_WHEEL_ZONE_BOTTOM = -0.1f;

                MAX_SPRING = 4.5f;
                MAX_DAMPER = 1f;
            }
            #endregion
        }

        [SerializeField]
        private WheelSuspensionProperties suspensionProperties;

        #region Properties

        public DynamoSpecialProperties Properties {
            get {
                return properties;
            }
        }


        public WheelSuspensionProperties SuspensionProperties {
            get {
                return suspensionProperties;
            }
        }

        #endregion





        /// <summary>
        /// Adds upgradeCoeff × level to the current values, so calls stack. For example, (1, 10)
        /// with coeff (0.5, 2) at level 3 becomes (2.5, 16).
        /// </summary>
        public override void UpgradeSpecialProperties(int partLevel) {
            properties += upgradeCoeff * partLevel;
        }
    }
}
