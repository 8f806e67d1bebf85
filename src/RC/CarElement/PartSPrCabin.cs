/*
 * Cabin part holding references to its head fire particles, rudder hinge joint and roof joint. It
 * also holds a consumption value that grows with part level and an optional gyro property set
 * switched by EnableSPhGiro. UpgradeSpecialProperties follows the same additive level scheme as
 * the other part property classes, while buffs leave the cabin untouched.
 */
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPrCabin : PartSpecialProperties
    {
        /// <summary>
        /// Gets or sets the head fire particles.
        /// </summary>
        /// <value>The head fire particles.</value>
        [SerializeField]
        private GameObject headFireParticles;
        public GameObject HeadFireParticles
        {
            get { return this.headFireParticles; }
            set { this.headFireParticles = value; }
        }

        [SerializeField]
        private HingeJoint2D rudderHingtJoint;
        public HingeJoint2D RudderHingtJoint
        {
            get { return this.rudderHingtJoint; }
            set { this.rudderHingtJoint = value; }
        }

        [SerializeField]
        private RoofJoint _roofJoint;
        public RoofJoint roofJoint
        {
            get { return _roofJoint; }
            set { _roofJoint = value; }
        }

        [SerializeField]
        private CabinSpecialProperties properties;
        public CabinSpecialProperties Properties
        {
            get { return this.properties; }
        }

        [SerializeField]
        private CabinSpecialProperties upgradeCoeff;
        /// <summary>
        /// Public flag kept next to gyroProperties, a PartSPrGyro property set stored on the cabin;
        /// this class only exposes both.
        /// </summary>
        public bool EnableSPhGiro;
        [SerializeField]
        private PartSPrGyro.GyroSpecialProperties gyroProperties;
        public PartSPrGyro.GyroSpecialProperties GyroProperties { get { return gyroProperties; } }
        
        [System.Serializable]
        public struct CabinSpecialProperties
        {
            [SerializeField]
            private float consumption;
            public float Consumption
            {
                get
                {
                    return this.consumption;
                }
                set
                {
                    this.consumption = value;
                }
            }

            public CabinSpecialProperties(float consumption)
            {
                this.consumption = consumption;
            }

            public override string ToString()
            {
                return "CabinSpecialProperties (Consumption: " + consumption + ")";
            }

            public static CabinSpecialProperties operator +(CabinSpecialProperties v1, CabinSpecialProperties v2)
            {
                // Sums both consumptions; the * operator below scales by an integer level.
                return new CabinSpecialProperties(v1.Consumption + v2.Consumption);
            }

            public static CabinSpecialProperties operator *(CabinSpecialProperties v1, int v2)
            {
                return new CabinSpecialProperties(v1.Consumption * v2);
            }
        }

        public override void UpgradeSpecialProperties(int partLevel)
        {
            // Adds upgradeCoeff times level onto the current consumption, so repeated calls
            // accumulate. Example: consumption 5, coefficient 1.5 and level 2 give 8.
            properties = properties + upgradeCoeff * partLevel;
        }

        /// <summary>
        /// Empty body: buffs do not change cabin consumption.
        /// </summary>
        public override void BuffForSpecialProperties(float buffCoeff)
        {
        }

        #region ROOF_JOINT_ROVERBREAK
        /// <summary>
        /// These handlers have empty bodies; OnRoofStateChanged has the bool signature of
        /// RoofJoint.RoofStateAction.
        /// </summary>
        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void OnRoofStateChanged(bool state)
        {
        }
        #endregion
    }
}
