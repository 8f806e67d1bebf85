using UnityEngine;

namespace RC
{
    /// <summary>
    /// Shows the lives (attempts) left in the current game mode: one icon per life, the first
    /// Attempts icons lit. It follows the mode's LivesWasChanged while enabled.
    /// </summary>
    public class LivesBar : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] lifeIcons;

        private GameMode.DataOfGameMode data;

        private void OnEnable()
        {
            data = CoreData.gameMode.Data;
            data.LivesWasChanged += updateView;
            updateView();
        }

        private void OnDisable()
        {
            data.LivesWasChanged -= updateView;
        }

        private void updateView()
        {
            for (int i = 0; i < lifeIcons.Length; i++)
            {
                lifeIcons[i].SetActive(i < data.Attempts);
            }
        }
    }
}
