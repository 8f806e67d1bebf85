/*
 * Stores power and fuel consumption for the thrust parts, plus the fire particle they emit, and
 * raises the values through per-level upgrades and percentage buffs. PartSPhJet and PartSPhTurbo
 * read Power for force, Consumption for fuel spending and reported power, and FireParticle for the
 * exhaust.
 */
using UnityEngine;


namespace RC.CarElement
{
    public class PartSPrTurbo : PartSpecialProperties
    {
        #region PowerTurbo

        /// <summary>
        /// Value type, so Properties returns a copy and edits to that copy are not stored.
        /// </summary>
        [System.Serializable]
        public struct TurboSpecialProperties
        {

            [SerializeField]
            private float power;

            [SerializeField]
            private float consumption;

            public TurboSpecialProperties(float power, float consumption)
            {
                this.power = power;
                this.consumption = consumption;
            }

            public float Power
            {
                get
                {
                    return power;
                }
                set
                {
                    power = value;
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
                return "TurboSpecialProperties (Power: " + power + "Consumption: " + consumption + ")";
            }

            /// <summary>
            /// Component-wise sum used by upgrades.
            /// </summary>
            public static TurboSpecialProperties operator +(TurboSpecialProperties v1, TurboSpecialProperties v2)
            {
                return new TurboSpecialProperties(v1.Power + v2.Power, v1.Consumption + v2.Consumption);
            }

            public static TurboSpecialProperties operator *(TurboSpecialProperties v1, int v2)
            {
                return new TurboSpecialProperties(v1.Power * v2, v1.Consumption * v2);
            }
        }

        [SerializeField]
        private TurboSpecialProperties properties;

        [SerializeField]
        private TurboSpecialProperties upgradeCoeff;

        #endregion

        #region Child

        /// <summary>
        /// The physics parts emit one particle from this per firing and call it without a null
        /// check, so it must be assigned.
        /// </summary>
        [SerializeField]
        private ParticleSystem fireParticle;

        public ParticleSystem FireParticle
        {
            get
            {
                return fireParticle;
            }
            set
            {
                fireParticle = value;
            }
        }
        #endregion

        public TurboSpecialProperties Properties
        {
            get
            {
                return properties;
            }
        }

        /// <summary>
        /// Plain flag with no logic of its own; callers set and clear it.
        /// </summary>
        private bool wasCalculate;
        public bool WasCalculate
        {
            get
            {
                return wasCalculate;
            }
            set
            {
                wasCalculate = value;
            }
        }


        /// <summary>
        /// Stacks upgradeCoeff × level on the current values. For example, power 10 and consumption
        /// 1 with coeff (2, 0.5) at level 2 become (14, 2).
        /// </summary>
        public override void UpgradeSpecialProperties (int partLevel)
        {
            properties += upgradeCoeff * partLevel;
        }

        /// <summary>
        /// Percentage buff on Power only, leaving Consumption unchanged; buffCoeff 10 turns power
        /// 14 into 15.4.
        /// </summary>
        public override void BuffForSpecialProperties (float buffCoeff)
        {
            float buff = 0.01f * buffCoeff;
            properties.Power += properties.Power * buff;
        }
    }
}
