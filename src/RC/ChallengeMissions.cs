using UnityEngine;

namespace RC
{
    /// <summary>
    /// The class is used to connect the components missions of the main game.
    /// </summary>
    public class ChallengeMissions : MonoBehaviour
    {
        void OnEnable()
        {
            CoreData.gameMode.ChallengeMissionOnEnable();
        }
        void OnDisable()
        {
            CoreData.gameMode.ChallengeMissionOnDisable();
        }

        void Update()
        {
            CoreData.gameMode.ChallengeMissionUpdate();
        }
    }
}
