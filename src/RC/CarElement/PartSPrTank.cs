/*
 * Fuel tank part whose only tunable value is an integer capacity. Levels add upgradeCoeff times
 * level onto it, and buffs raise it by a percentage truncated to a whole number. WasCalculate is a
 * plain flag backed by the field declared after the struct.
 */
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPrTank : PartSpecialProperties
    {

        [SerializeField]
        private TankSpecialProperties properties;

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public TankSpecialProperties Properties
        {
            get { return this.properties; }
        }

        [SerializeField]
        private TankSpecialProperties upgradeCoeff;

        public bool WasCalculate
        {
            get { return this.wasCalculate; }
            set { this.wasCalculate = value; }
        }

        [System.Serializable]
        public struct TankSpecialProperties
        {
            [SerializeField]
            private int capacity;
            public int Capacity
            {
                get
                {
                    return this.capacity;
                }
                set
                {
                    this.capacity = value;
                }
            }

            public TankSpecialProperties(int capacity)
            {
                this.capacity = capacity;
            }

            public override string ToString()
            {
                return "TankSpecialProperties (Capacity: " + capacity + ")";
            }

            public static TankSpecialProperties operator +(TankSpecialProperties v1, TankSpecialProperties v2)
            {
                return new TankSpecialProperties(v1.Capacity + v2.Capacity);
            }

            public static TankSpecialProperties operator *(TankSpecialProperties v1, int v2)
            {
                return new TankSpecialProperties(v1.Capacity * v2);
            }
        }

        private bool wasCalculate;
        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Stacks on the current capacity. Example: capacity 100, coefficient 20 and level 2
            // give 140.
            properties = properties + upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            float buff = 0.01f * buffCoeff;
            // The gain is cut to an int before adding. Example: buffCoeff 15 on capacity 120 adds
            // 18 for 138, but on capacity 5 the 0.75 gain becomes 0 and nothing changes.
            properties.Capacity += (int)(properties.Capacity * buff);
        }
    }
}
