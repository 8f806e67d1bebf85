// Stand-in for Unity's cameras and textures (UnityEngine.Camera, Texture, Texture2D, RenderTexture and their format
// enums): values only. Rendering draws nothing; screen mapping is a plain orthographic projection onto Screen.
namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
        }

        // Nothing is ever rendered, so there are no pixels to copy.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture { get; set; }

        // The enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                // Unity's Camera.main returns null when no enabled camera is tagged MainCamera.
                // This stub falls back to the first enabled camera instead.
                foreach (var go in EngineHost.AllObjects)
                {
                    if (go == null || !go.activeInHierarchy) continue;
                    var c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        float PixelsPerUnit { get { return pixelHeight / (2f * orthographicSize); } }

        /// <summary>
        /// This is always an orthographic mapping from the camera's position, with its rotation
        /// ignored. Unity also applies the camera's rotation and its perspective projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - pixelWidth / 2f) / PixelsPerUnit + c.x, (p.y - pixelHeight / 2f) / PixelsPerUnit + c.y, p.z + c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + pixelWidth / 2f, (p.y - c.y) * PixelsPerUnit + pixelHeight / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var w = ScreenToWorldPoint(new Vector3(p.x, p.y, 0f));
            return new Ray(new Vector3(w.x, w.y, transform.position.z), new Vector3(0f, 0f, 1f));
        }

        /// <summary>
        /// Draws nothing; Unity renders the camera's view into its target texture or the screen.
        /// </summary>
        public void Render() { }
    }
}
