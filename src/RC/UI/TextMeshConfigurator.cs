using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// The text size preset of the text mesh on this object. The only preset is None, which keeps the size
    /// the mesh was given in the scene.
    /// </summary>
    [RequireComponent(typeof(tk2dTextMesh))]
    public class TextMeshConfigurator : MonoBehaviour
    {
        public enum TextSize
        {
            None
        }

        public TextSize textSize;
    }
}
