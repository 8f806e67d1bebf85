/*
 * Stores the spoiler's lift coefficient, which PartSPhSpoiler multiplies into its downforce, and
 * raises it through per-level upgrades and percentage buffs.
 */
using UnityEngine;


namespace RC.CarElement {
    public class PartSPrSpoiler : PartSpecialProperties {

        /// <summary>
        /// Value type with + and integer *, so an upgrade is a single expression and Properties
        /// returns a copy.
        /// </summary>
        [System.Serializable]
        public struct SpoilerSpecialProperties {
            [SerializeField]
            private float liftCoefficient;

            public float LiftCoefficient {
                get {
                    return liftCoefficient;
                }
                set {
                    liftCoefficient = value;
                }
            }

            public SpoilerSpecialProperties(float power) {
                this.liftCoefficient = power;
            }

            public override string ToString() {
                return "SpoilerSpecialProperties (power: " + liftCoefficient + ")";
            }

            public static SpoilerSpecialProperties operator +(SpoilerSpecialProperties v1, SpoilerSpecialProperties v2) {
                return new SpoilerSpecialProperties(v1.liftCoefficient + v2.liftCoefficient);
            }

            public static SpoilerSpecialProperties operator *(SpoilerSpecialProperties v1, int v2) {
                return new SpoilerSpecialProperties(v1.liftCoefficient * v2);
            }

        }

        [SerializeField]
        private SpoilerSpecialProperties properties;

        [SerializeField]
        private SpoilerSpecialProperties upgradeCoeff;

        public SpoilerSpecialProperties Properties {
            get {
                return properties;
            }
        }

        /// <summary>
        /// Stacks on the current value with each call. For example, 2 with coeff 0.5 at level 2
        /// becomes 3.
        /// </summary>
        public override void UpgradeSpecialProperties (int partLevel) {
            properties += upgradeCoeff * partLevel;
        }

        /// <summary>
        /// buffCoeff is a percentage: 20 raises the coefficient by 20%, so 3 becomes 3.6. Repeated
        /// buffs compound.
        /// </summary>
        public override void BuffForSpecialProperties (float buffCoeff) {
            float buff = 0.01f * buffCoeff;
            properties.LiftCoefficient += properties.LiftCoefficient * buff;
        }
    }
}
