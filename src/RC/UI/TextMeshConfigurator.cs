using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Sets the size of the text mesh on this object from a preset. None keeps the size the mesh
    /// was given in the scene.
    /// </summary>
    [RequireComponent(typeof(tk2dTextMesh))]
    public class TextMeshConfigurator : MonoBehaviour
    {
        public enum TextSize
        {
            None,
            Small,
            Normal,
            Big
        }

        private const float SMALL = 0.8f;
        private const float BIG = 1.25f;

        private Vector3 baseScale;
        private bool baseScaleTaken;
        private TextSize textSizeCache = TextSize.None;

        public TextSize textSize
        {
            get { return textSizeCache; }
            set
            {
                tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
                // The scene scale is taken on first use, so every preset is relative to it.
                if (!baseScaleTaken)
                {
                    baseScale = mesh.scale;
                    baseScaleTaken = true;
                }
                textSizeCache = value;
                float factor = value == TextSize.Small ? SMALL : value == TextSize.Big ? BIG : 1f;
                mesh.scale = baseScale * factor;
                mesh.Commit();
            }
        }
    }
}
