// Stand-in for 2D Toolkit's tk2dTextMesh: text, colours, scale and anchor kept as values; the estimated bounds come
// from the text length times a fixed glyph size (0.5 x 1 units per character before scale).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    const float GlyphWidth = 0.5f, LineHeight = 1f;

    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;
    [SerializeField] Color _color2 = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;
    [SerializeField] TextAnchor _anchor = TextAnchor.LowerLeft;
    [SerializeField] bool _inlineStyling;
    [SerializeField] int _wordWrapWidth;

    public string text { get { return _text; } set { _text = value ?? ""; } }
    public Color color { get { return _color; } set { _color = value; } }
    // The gradient's second colour.
    public Color color2 { get { return _color2; } set { _color2 = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public TextAnchor anchor { get { return _anchor; } set { _anchor = value; } }
    public bool inlineStyling { get { return _inlineStyling; } set { _inlineStyling = value; } }
    public int wordWrapWidth { get { return _wordWrapWidth; } set { _wordWrapWidth = value; } }

    // Builds the mesh from the values set; nothing is drawn here.
    public void Commit() { }

    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (var l in lines) if (l.Length > longest) longest = l.Length;
        float w = longest * GlyphWidth * _scale.x, h = lines.Length * LineHeight * _scale.y;
        float cx = 0f, cy = 0f;
        switch (_anchor)
        {
            case TextAnchor.UpperLeft: case TextAnchor.MiddleLeft: case TextAnchor.LowerLeft: cx = w / 2f; break;
            case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight: cx = -w / 2f; break;
        }
        switch (_anchor)
        {
            case TextAnchor.UpperLeft: case TextAnchor.UpperCenter: case TextAnchor.UpperRight: cy = -h / 2f; break;
            case TextAnchor.LowerLeft: case TextAnchor.LowerCenter: case TextAnchor.LowerRight: cy = h / 2f; break;
        }
        return new Bounds(new Vector3(cx, cy, 0f), new Vector3(w, h, 0f));
    }
}
