/*
 * Scrolls background layers in response to the car's speed and altitude events from CarBlackBox,
 * which are subscribed in Start and released in OnDestroy. InstanseBackgroundSprites must run once
 * after setup: it widens the last sliced sprite to the screen, surrounds each tiled sprite with
 * clones and records each layer's starting local position. Speed events shift every layer sideways
 * and snap it back to zero after one tile width. Altitude events set each layer's height from its
 * recorded start. layersTransform, both coefficient arrays and TiledSprites are read with the same
 * index, so they must line up entry for entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundParallax : MonoBehaviour
{
    public tk2dSprite[] TiledSprites;
    public tk2dSlicedSprite[] SlicedSprites;
    public Transform[] layersTransform;
    public float[] layersSpeedCoeff;
    public float[] layersAltitudeCoeff;
    private List<List<Transform>> parallaxTiles = new List<List<Transform>>();
    private List<Vector3> defaultPositionBg = new List<Vector3>();

    private void OnDestroy()
    {
        CarBlackBox.exactSpeedWasChanged -= moveSpritesX;
        CarBlackBox.altitudeWasChanged -= moveSpritesY;
    }

    private void Start()
    {
        CarBlackBox.exactSpeedWasChanged += moveSpritesX;
        CarBlackBox.altitudeWasChanged += moveSpritesY;
    }

    public void InstanseBackgroundSprites()
    {
        Debug.Log("RC BackgroundParallax: InstanseBackgroundSprites");
        // Width becomes the screen width in world units, rounded up; for example 1920 at zoom 2
        // gives 960. The current height is kept.
        SlicedSprites[SlicedSprites.Length - 1].dimensions = new Vector2(
            Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor), SlicedSprites[SlicedSprites.Length - 1].dimensions.y);
        generateLRSprite();
        // Defaults are stored in layersTransform order, so index i here matches index i in
        // moveSpritesY.
        saveDefaultPositionBg();
    }

    private void saveDefaultPositionBg()
    {
        Debug.Log("RC BackgroundParallax: saveDefaultPositionBg");
        foreach (var currentLayerTransform in layersTransform)
        {
            defaultPositionBg.Add(currentLayerTransform.localPosition);
        }
    }

    private void setDimentionsForBg()
    {
        foreach (var currentSlicedSprite in SlicedSprites)
        {
            currentSlicedSprite.dimensions = new Vector2(
                Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor), currentSlicedSprite.dimensions.y);
        }
    }

    private void generateLRSprite()
    {
        Debug.Log("RC BackgroundParallax: generateLRSprite");
        foreach (var currentSprite in TiledSprites)
        {
            var tempTileSpritesList = new List<Transform>();

            // Each sprite gets nine entries: the original at i = 0 and four clones on each side.
            // The offset i * extents.x is a whole number of tile widths, since the width is twice
            // the extents; with extents 5, the clones sit at -40, -30 … +40 from the original.
            for (int i = -8; i <= 8; i += 2)
            {
                if (i == 0)
                {
                    tempTileSpritesList.Add(currentSprite.transform);
                }
                else
                {
                    var cloneSprite = Instantiate(currentSprite) as tk2dSprite;
                    cloneSprite.transform.parent = currentSprite.transform.parent;
                    cloneSprite.transform.position = new Vector3(currentSprite.transform.position.x + i * currentSprite.GetBounds().extents.x,
                                                                 currentSprite.transform.position.y, currentSprite.transform.position.z);
                    tempTileSpritesList.Add(cloneSprite.transform);
                }
            }
            parallaxTiles.Add(tempTileSpritesList);
        }
    }

    private void moveSpritesX()
    {
        for (int i = 0; i < layersTransform.Length; i++)
        {
            // The shift is speed times coefficient over 100, so coefficient 2 at speed 50 moves
            // the layer 1 unit left per event; a negative speed moves it right.
            layersTransform[i].localPosition += new Vector3(-layersSpeedCoeff[i] * CarBlackBox.exactSpeed / 100f, 0, 0);
            // Snapping back by one full tile width does not show on screen, because the clones
            // repeat every width. Both directions wrap the same way.
            if (layersTransform[i].localPosition.x <= -(TiledSprites[i].GetBounds().extents.x * 2))
            {
                layersTransform[i].localPosition = new Vector3(0, layersTransform[i].localPosition.y, layersTransform[i].localPosition.z);
            }
            if (layersTransform[i].localPosition.x >= (TiledSprites[i].GetBounds().extents.x * 2))
            {
                layersTransform[i].localPosition = new Vector3(0, layersTransform[i].localPosition.y, layersTransform[i].localPosition.z);
            }
        }
    }

    private void moveSpritesY()
    {
        // If an altitude event arrives before InstanseBackgroundSprites has recorded the defaults,
        // indexing defaultPositionBg throws, and the message is only logged.
        try
        {
            for (int i = 0; i < layersTransform.Length; i++)
            {
                // The position is absolute, not cumulative: the default y plus delta. For example,
                // coefficient 0.5 at altitude 200 places the layer 1 unit below its default.
                float delta = -layersAltitudeCoeff[i] * CarBlackBox.altitude / 100f;
                layersTransform[i].localPosition = new Vector3(layersTransform[i].localPosition.x, defaultPositionBg[i].y + delta, defaultPositionBg[i].z);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("RC Background parallax: " + ex.Message);
        }
    }
}
