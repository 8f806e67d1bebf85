/*
 * Exposes public speed, offsetY and offset values and caches its own Transform the first time
 * transformLayer is read.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    private Transform transformLayerCache;

    private Transform transformLayer
    {
        get
        {
            if (transformLayerCache == null)
            {
                transformLayerCache = transform;
            }

            return transformLayerCache;
        }
        set
        {
            transformLayerCache = value;
        }
    }

    public float speed = 1f;
    public float offsetY = 1f;
    public float offset = 3f;

    void Update()
    {
    }
}
