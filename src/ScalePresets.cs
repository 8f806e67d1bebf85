/*
 * Read-only scale vectors: unit size and half size on every axis.
 */
using UnityEngine;

// Shared local scales.
public static class ScalePresets
{
    public static readonly Vector3 NORMAL = new Vector3(1f, 1f, 1f);
    public static readonly Vector3 ZOOM_0_5 = new Vector3(0.5f, 0.5f, 0.5f);
}
