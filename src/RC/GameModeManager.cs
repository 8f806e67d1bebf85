/*
 * Keeps inspector-assigned references for the rover build screen, the challenge mission panel and
 * the end-of-level panels. Awake gathers the seven per-mode object arrays from ChallengeMission
 * into one jagged array whose slots are the OBJECT_FOR_* indices. SwitchObjectsTo then uses that
 * table to show exactly one group. Because the table is built in Awake, SwitchObjectsTo cannot
 * work before Awake has run. The two nested structs are serializable so their fields can be filled
 * in the Unity inspector.
 */
using UnityEngine;

namespace RC
{
    public class GameModeManager : MonoBehaviour
    {
        public GameObject RoverDataModel;
        public GameObject BuildAreaUIView;

        public UIProgressBar RoverMassIndicator;
        public MessageBooble NewRecordMessageBooble;
        public MessageBooble ContructorMessageBooble;

        public ChallengeMissionStruct ChallengeMission;
        public EndLevelStruct EndLevel;

        /// <summary>
        /// These constants are the slot indices of objectsToHide, so their values 0 to 6 must stay
        /// in step with the assignments in Awake and with the array size of 7 created there.
        /// </summary>
        public const int OBJECT_FOR_TURN_OFF = 0;
        public const int OBJECT_FOR_SPECIAL_EVENT = 1;
        public const int OBJECT_FOR_TOURNAMENT = 2;
        public const int OBJECT_FOR_DAILY = 3;
        public const int OBJECT_FOR_COMETS = 4;
        public const int OBJECT_FOR_ASTEROIDS = 5;
        public const int OBJECT_FOR_GTOURNAMENT = 6;

        /// <summary>
        /// Each slot holds the same array reference as the matching ChallengeMission field at Awake
        /// time, so assigning a new array to that field later does not change this table.
        /// </summary>
        private GameObject[][] objectsToHide;

        private void Awake()
        {
            objectsToHide = new GameObject[7][];
            objectsToHide[OBJECT_FOR_TURN_OFF] = ChallengeMission.ObjectForTurnOff;
            objectsToHide[OBJECT_FOR_SPECIAL_EVENT] = ChallengeMission.ObjectForSpecialEvent;
            objectsToHide[OBJECT_FOR_TOURNAMENT] = ChallengeMission.ObjectForTournament;
            objectsToHide[OBJECT_FOR_DAILY] = ChallengeMission.ObjectForDaily;
            objectsToHide[OBJECT_FOR_COMETS] = ChallengeMission.ObjectForComets;
            objectsToHide[OBJECT_FOR_ASTEROIDS] = ChallengeMission.ObjectForAsteroids;
            objectsToHide[OBJECT_FOR_GTOURNAMENT] = ChallengeMission.ObjectForGTournament;
        }

        /// <summary>
        /// Turns every object in every group off first and only then turns the requested group on.
        /// An object listed in both the requested group and another one therefore ends up active.
        /// For example, SwitchObjectsTo(OBJECT_FOR_DAILY) leaves only the ObjectForDaily entries
        /// active. An index outside 0 to 6 throws only after all groups are already off. A null
        /// entry in any array stops the loop with a NullReferenceException.
        /// </summary>
        public void SwitchObjectsTo(int objectForSomething)
        {
            foreach (GameObject[] gameObjects in objectsToHide)
            {
                foreach (GameObject go in gameObjects)
                {
                    go.SetActive(false);
                }
            }

            foreach (GameObject go in objectsToHide[objectForSomething])
            {
                go.SetActive(true);
            }
        }

        [System.Serializable]
        public struct ChallengeMissionStruct
        {
            public GameObject[] ObjectForTurnOff;
            public GameObject[] ObjectForSpecialEvent;
            public GameObject[] ObjectForTournament;
            public GameObject[] ObjectForDaily;
            public GameObject[] ObjectForComets;
            public GameObject[] ObjectForAsteroids;
            public GameObject[] ObjectForGTournament;
            public ShadowTextMesh RewardMesh;
            public ShadowTextMesh TaskMesh;
            public ShadowTextMesh DayMesh;
            public BoxCollider LockConstructZoneCollider;
            public LivesBar LivesBarOfUICarControls;
            public LivesBar LivesBarOfUIElement;
        }

        [System.Serializable]
        public struct EndLevelStruct
        {
            public Transform FinishRecordTimeTr;
            public tk2dTextMesh FinishCompleteHint;
            public ShadowTextMesh FinishBigTimeFrame;
            public ShadowTextMesh FinishSmallTimeFrame;
            public tk2dSprite FinishNewTimeRecord;
            public Transform FailRecordTimeTr;
            public tk2dTextMesh FailCompleteHint;
            public ShadowTextMesh FailBigTimeFrame;
            public ShadowTextMesh FailSmallTimeFrame;
            public tk2dSprite FailNewTimeRecord;
        }
    }
}
