/*
 * Stores a gyro part's integer Max and Power values and adjusts them for part level and for buffs.
 * The struct's operators combine both values component by component.
 */
using UnityEngine;


namespace RC.CarElement
{
    public class PartSPrGyro : PartSpecialProperties
    {
        [System.Serializable]
        public struct GyroSpecialProperties
        {
            [SerializeField] int max;
            [SerializeField] int power;

            public GyroSpecialProperties(int max, int power)
            {
                this.max   = max;
                this.power = power;
            }

            public int Max
            {
                get
                {
                    return max;
                }

                set
                {
                    max = value;
                }
            }

            public int Power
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

            public override string ToString()
            {
                return "GyroSpecialProperties (Max: " + max + " power" + power +")";
            }

            public static GyroSpecialProperties operator +(GyroSpecialProperties v1, GyroSpecialProperties v2)
            {
                return new GyroSpecialProperties(v1.Max + v2.Max, v1.Power + v2.Power);
            }

            public static GyroSpecialProperties operator *(GyroSpecialProperties v1, int v2)
            {
                return new GyroSpecialProperties(v1.Max * v2, v1.Power * v2);
            }
        }

        [SerializeField] GyroSpecialProperties properties;
        [SerializeField] GyroSpecialProperties upgradeCoeff;

        public GyroSpecialProperties Properties
        {
            get
            {
                return properties;
            }
        }

        /// <summary>
        /// Adds upgradeCoeff × partLevel to the current values, so each call stacks on the last.
        /// Example: Max 10 and Power 5 with coefficients 2 and 1 at level 3 give Max 16 and Power
        /// 8.
        /// </summary>
        public override void UpgradeSpecialProperties(int partLevel)
        {
            properties += upgradeCoeff * partLevel;
        }

        /// <summary>
        /// buffCoeff is a percentage: 20 becomes 0.2, so Max 50 gains 10. The increase is cast to
        /// int, which drops fractions; for example, Max 7 gains (int)1.4 = 1. A negative buffCoeff
        /// lowers the values.
        /// </summary>
        public override void BuffForSpecialProperties(float buffCoeff)
        {
            float additiveCoeff = 0.01f * buffCoeff;
            properties.Max += (int)(properties.Max * additiveCoeff);
            properties.Power += (int)(properties.Power * additiveCoeff);
        }
    }
}
