using UnityEngine;

/// <summary>
/// A text drawn twice: the main mesh and a shadow mesh behind it. Both always hold the same text.
/// </summary>
public class ShadowTextMesh : MonoBehaviour
{
    public tk2dTextMesh MainMesh;
    public tk2dTextMesh ShadowMesh;

    public string text
    {
        get { return MainMesh.text; }
    }

    public void setText(string text)
    {
        MainMesh.text = text;
        MainMesh.Commit();
        ShadowMesh.text = text;
        ShadowMesh.Commit();
    }

    /// <summary>
    /// Colours the text itself; the shadow keeps its own colour.
    /// </summary>
    public void setText(string text, Color color)
    {
        MainMesh.color = color;
        setText(text);
    }

    public void setText(int number)
    {
        setText(number.ToString());
    }

    /// <summary>
    /// Width of the current text in the main mesh's units, before the object's own scale.
    /// </summary>
    public float getTextLenght()
    {
        return MainMesh.GetEstimatedMeshBoundsForString(MainMesh.text).size.x;
    }
}
