// Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraAnchor: the camera's target resolution (1280x720, the game's
// layout size) and zoom factor kept as values; the anchor keeps its anchor point.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    static tk2dCamera instance;
    // Used when the scene has no tk2dCamera, so the screen size still reads 1280x720.
    static tk2dCamera fallback;

    public int nativeResolutionWidth = 1280, nativeResolutionHeight = 720;
    [SerializeField] float zoomFactor = 1f;

    public static tk2dCamera Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<tk2dCamera>();
            if (instance != null) return instance;
            return fallback ?? (fallback = new tk2dCamera());
        }
    }

    public Vector2 TargetResolution { get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); } }

    public float ZoomFactor { get { return zoomFactor; } set { zoomFactor = value; } }

    void Awake() { if (instance == null) instance = this; }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    [SerializeField] tk2dBaseSprite.Anchor anchorPoint = tk2dBaseSprite.Anchor.UpperLeft;

    public tk2dBaseSprite.Anchor AnchorPoint { get { return anchorPoint; } set { anchorPoint = value; } }
}
