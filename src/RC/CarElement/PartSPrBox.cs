/*
 * Holds the destroyable flag for a box part, plus a WasCalculate flag that starts false and has a
 * public getter and setter.
 */
using UnityEngine;


namespace RC.CarElement
{
    public class PartSPrBox : PartSpecialProperties
    {
        [System.Serializable]
        public struct BoxSpecialProperties
        {
            /// <summary>
            /// Private, but serialized so it can be set in the inspector; read and written through
            /// Destroyable.
            /// </summary>
            [SerializeField] bool destroyable;

            public BoxSpecialProperties(bool destroyable)
            {
                this.destroyable = destroyable;
            }

            public bool Destroyable
            {
                get
                {
                    return destroyable;
                }

                set
                {
                    destroyable = value;
                }
            }

            public override string ToString()
            {
                return "GyroSpecialProperties (Max: )";
            }

            /// <summary>
            /// Addition keeps only the left operand's flag and multiplication ignores its factor,
            /// so UpgradeSpecialProperties leaves properties unchanged whatever the level or
            /// coefficient.
            /// </summary>
            public static BoxSpecialProperties operator +(BoxSpecialProperties v1, BoxSpecialProperties v2)
            {
                return new BoxSpecialProperties(v1.destroyable);
            }

            public static BoxSpecialProperties operator *(BoxSpecialProperties v1, int v2)
            {
                return new BoxSpecialProperties(v1.destroyable);
            }
        }
        
        [SerializeField] BoxSpecialProperties properties;
        [SerializeField] BoxSpecialProperties upgradeCoeff;
        bool wasCalculate = false;

        public BoxSpecialProperties Properties
        {
            get
            {
                return properties;
            }
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            properties += upgradeCoeff * partLevel;
        }

        public bool WasCalculate
        {
            get => wasCalculate;
            set => wasCalculate = value;
        }
    }
}
