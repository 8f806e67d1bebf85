/*
 * Unity component that exposes a level's serialized LevelInfo and declares the level type and
 * level name enums. LevelName values also serve as numeric level IDs: LevelInitial casts the
 * current level ID to this enum and uses it as a key into LevelsConfig.
 */
using UnityEngine;

namespace RC.Level
{
    public class Level : MonoBehaviour
    {
        [SerializeField]
        private LevelInfo info;

        public LevelInfo Info
        {
            get
            {
                return info;
            }
            
            set
            {
                info = value;
            }
        }

        public enum LevelType
        {
            None = 0,

            Simple = 1,

            SpecialEvent = 2,

            Moons = 3,

            Comets = 4,

            Asteroids = 5,

            /// <summary>
            /// No member has the value 6, so Tournament is 7.
            /// </summary>
            Tournament = 7,


        }

        /// <summary>
        /// Story levels use 1 to 17, and special modes sit at 1000, 7001, 8000 and 9000. Casting an
        /// ID outside these still succeeds but yields an unnamed value.
        /// </summary>
        public enum LevelName : int
        {
            Polygon = 1000,

            SpecialEvent = 9000, 

            Tournament = 8000,

            GumblerGame1 = 7001,

            Earth = 1,

            Mars = 2,

            PSO318 = 3,

            Charon = 4,

            Cyber931 = 5,

            Mercury = 6,

            Pandora = 7,

            Venus = 8,

            Moon = 9,

            Uranus = 10,

            Neptune = 11,

            Polaris = 12,

            Steamcraft = 13,

            Titan = 14,

            Enceladus = 15,

            Comet = 16,

            Halloween = 17,
        }
    }
}
