/*
 * Holds the tunable values of a buff part: the list of part categories it affects and a float
 * effect strength. It also holds scene references to a gas particle system and a roller transform.
 * UpgradeSpecialProperties raises the effect linearly with part level through the struct's + and *
 * operators, and BuffForSpecialProperties then scales it by a percentage. WasCalculate is a plain
 * flag kept for callers.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.DataItem;

namespace RC.CarElement
{
    public class PartSPrBuff : PartSpecialProperties
    {
        [SerializeField]
        private ParticleSystem gasParticle;
        /// <summary>
        /// Gets or sets the gas particle.
        /// </summary>
        /// <value>The gas particle.</value>
        public ParticleSystem GasParticle
        {
            get { return this.gasParticle; }
            set { this.gasParticle = value; }
        }

        [SerializeField]
        private Transform roller;
        /// <summary>
        /// Gets or sets the roller.
        /// </summary>
        /// <value>The roller.</value>
        public Transform Roller
        {
            get { return this.roller; }
            set { this.roller = value; }
        }

        [SerializeField]
        private BuffSpecialProperties properties;

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public BuffSpecialProperties Properties
        {
            get { return this.properties; }
        }

        [SerializeField]
        private BuffSpecialProperties upgradeCoeff;

        private bool wasCalculate;

        public bool WasCalculate
        {
            get { return this.wasCalculate; }
            set { this.wasCalculate = value; }
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Adds upgradeCoeff scaled by level to the current values, so each call stacks on what
            // is already there. Example: effect 10, coefficient 2 and level 3 give 16; a second
            // call with level 3 gives 22. The category list stays that of properties, since both
            // operators keep their left operand's list.
            properties = properties + upgradeCoeff * partLevel;
        }

        public override void BuffForSpecialProperties(float buffCoeff)
        {
            // buffCoeff is a percentage. Example: 20 gives buff 0.2, so an effect of 16 becomes
            // 19.2; a negative value lowers it.
            float buff = 0.01f * buffCoeff;
            properties.BuffEffect += properties.BuffEffect * buff;
        }

        [System.Serializable]
        public struct BuffSpecialProperties
        {
            [SerializeField]
            private List<CoreDataShop.PartCategory> partCategories;
            public List<CoreDataShop.PartCategory> PartCategories
            {
                get
                {
                    // Creates an empty list on first read, so callers and the operators below
                    // never receive null.
                    if (partCategories == null) partCategories = new List<CoreDataShop.PartCategory>();
                    return this.partCategories;
                }
                set
                {
                    this.partCategories = value;
                }
            }

            [SerializeField]
            private float buffEffect;
            public float BuffEffect
            {
                get
                {
                    return this.buffEffect;
                }
                set
                {
                    this.buffEffect = value;
                }
            }


            public BuffSpecialProperties(List<CoreDataShop.PartCategory> partCategories, float buffEffect)
            {
                this.partCategories = partCategories;
                this.buffEffect = buffEffect;
            }

            public override string ToString()
            {
                return "BuffSpecialProperties (PartCategories: " + partCategories + "BuffEffect: " + buffEffect + ")";
            }

            public static BuffSpecialProperties operator +(BuffSpecialProperties v1, BuffSpecialProperties v2)
            {
                // Only the effects add; the categories come from v1 alone.
                return new BuffSpecialProperties(v1.PartCategories, v1.BuffEffect + v2.BuffEffect);
            }

            public static BuffSpecialProperties operator *(BuffSpecialProperties v1, int v2)
            {
                // Scales only the effect; v1's category list is passed through unchanged.
                return new BuffSpecialProperties(v1.PartCategories, v1.BuffEffect * v2);
            }
        }
    }
}
