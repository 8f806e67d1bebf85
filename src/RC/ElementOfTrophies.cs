using UnityEngine;

namespace RC
{
    /// <summary>
    /// One task row of the trophy popup: a done or not-done mark and the wrapped task text.
    /// </summary>
    public class ElementOfTrophies : MonoBehaviour
    {
        [SerializeField]
        private tk2dSprite completeIcon;
        [SerializeField]
        private tk2dSprite notCompleteIcon;
        [SerializeField]
        private tk2dTextMesh taskText;

        /// <summary>
        /// Height of the wrapped text as laid out, used to stack the rows.
        /// </summary>
        public float HeightOfText
        {
            get { return taskText.GetEstimatedMeshBoundsForString(taskText.text).size.y; }
        }

        /// <summary>
        /// Rows hidden when the popup closed are shown again here.
        /// </summary>
        public void SetContent(bool isComplete, string text)
        {
            gameObject.SetActive(true);
            completeIcon.gameObject.SetActive(isComplete);
            notCompleteIcon.gameObject.SetActive(!isComplete);
            taskText.text = text;
            taskText.Commit();
        }
    }
}
