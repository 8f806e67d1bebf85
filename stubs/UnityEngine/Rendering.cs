// Stand-in for Unity's renderers and materials (UnityEngine.Renderer, MeshRenderer, Material): values only, nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Vector2 mainTextureOffset;

        public Material() { }
        public Material(Material source) { color = source.color; mainTextureOffset = source.mainTextureOffset; name = source.name; }
    }

    public class Renderer : Component
    {
        Material material_;

        public bool enabled = true;

        // As in Unity, a renderer always has a material to return.
        public Material material
        {
            get { return material_ ?? (material_ = new Material()); }
            set { material_ = value; }
        }
    }

    public class MeshRenderer : Renderer { }
}
