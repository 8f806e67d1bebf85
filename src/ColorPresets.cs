using UnityEngine;

// Shared tint colours for sprites and text meshes.
public static class ColorPresets
{
    public static readonly Color NORMAL = new Color(1f, 1f, 1f, 1f);
    public static readonly Color TRANSPARENT = new Color(1f, 1f, 1f, 0f);
    public static readonly Color TRANSPARENT_0_5 = new Color(1f, 1f, 1f, 0.5f);
    public static readonly Color LIGHT_GREEN = HexColor(0x7CFC00);
    public static readonly Color MAGENTA = new Color(1f, 0f, 1f, 1f);

    // An RGB int such as 0xA60600 becomes an opaque colour.
    public static Color HexColor(int rgb)
    {
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }
}
