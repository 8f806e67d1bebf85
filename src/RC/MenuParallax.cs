/*
 * Builds a horizontally tiling parallax background that follows a motion object. Start places the
 * root, clones each layer's sprite into a row of tiles and records each layer's starting local
 * position. Update then calls moveSprites, which offsets every layer against the motion object's
 * position by that layer's speed coefficients. For layers with a sprite, the horizontal offset
 * wraps so the tiled row keeps covering the view; layers without a sprite are offset but never
 * wrapped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC {
    public class MenuParallax : MonoBehaviour {
        [SerializeField]
        private Layer[] layers;
        [SerializeField]
        private Vector3 positionOnScene = new Vector3(0f, 0f, 20f);
        private Vector2 lastMotionObjectPozition;
        public Transform MotionObjectTransform;

        /// <summary>
        /// The original sprite stays in the list as tile 0, and the clones share its parent, so
        /// moving the layer transform moves the whole row.
        /// </summary>
        private void generateLRSprite()
        {
            List<tk2dBaseSprite> list = new List<tk2dBaseSprite>();
            foreach (Layer layer in this.layers)
            {
                if (layer.Sprite != null)
                {
                    tk2dBaseSprite sprite = layer.Sprite;
                    float num = sprite.GetBounds().extents.x * 2f;
                    Vector3 position = sprite.transform.position;
                    list.Clear();
                    list.Add(sprite);
                    // Covers the screen plus spare tiles for wrapping: with a 4-unit sprite and a
                    // 10-unit screen, 10 > 8 gives ceil(2.5)+1 = 4 tiles, while a 6-unit screen
                    // falls back to 3.
                    layer.numberOfSprites = (CameraConfig.ScreenWidthPerUnits > 2f * num) ? (int)Mathf.Ceil(CameraConfig.ScreenWidthPerUnits / num) + 1 : 3;
                    for (int i = 0; i < layer.numberOfSprites - 1; i++)
                    {
                        tk2dBaseSprite component = UnityEngine.Object.Instantiate<tk2dBaseSprite>(sprite);
                        component.transform.parent = sprite.transform.parent;
                        list.Add(component);
                    }
                    for (int j = 0; j < list.Count; j++)
                    {
                        tk2dBaseSprite sprite2 = list[j];
                        // Tile j sits j widths to the right of a point one width left of the
                        // original spot, so 3 tiles of width 4 from x=0 land at -4, 0 and 4.
                        sprite2.transform.position = new Vector3(position.x + (j * num) - num, position.y, position.z);
                    }
                }
            }
        }
        private void moveSprites()
        {
            foreach (Layer layer in this.layers)
            {
                var spriteWidth = 0f;
                Vector2 speedCoeff = layer.SpeedCoeff;
                Vector3 vector2 = new Vector3(-speedCoeff.x * this.MotionObjectTransform.position.x, -speedCoeff.y * this.MotionObjectTransform.position.y);
                if (layer.Sprite != null)
                {
                    // extents.x is half the sprite width, so the modulus below wraps by one full
                    // tile width.
                    spriteWidth = layer.Sprite.GetBounds().extents.x;
                    // A C# remainder keeps the dividend's sign, so each branch shifts by half a
                    // width to keep x inside one tile: with half width 2, x=-5 gives -1+2=1 and
                    // x=5 gives 1-2=-1.
                    if (vector2.x < 0f)
                    {
                        vector2.x = (vector2.x % (2f * spriteWidth)) + spriteWidth;
                    }
                    else
                    {
                        vector2.x = (vector2.x % (2f * spriteWidth)) - spriteWidth;
                    }
                }
                layer.LayerTransform.localPosition = layer.DefaultPosition + vector2;
            }
            // Stored as a Vector2, so only the x and y of the motion object are kept for Update's
            // comparison.
            this.lastMotionObjectPozition = this.MotionObjectTransform.position;
        }

        private void saveDefaultPositionBg()
        {
            foreach (Layer layer in this.layers)
            {
                layer.DefaultPosition = layer.LayerTransform.localPosition;
            }
        }

        private void Start()
        {
            base.transform.localPosition = this.positionOnScene;
            this.generateLRSprite();
            // Captured once, so later offsets are always added to these values rather than piling
            // up.
            this.saveDefaultPositionBg();
        }

        private void Update()
        {
            if (!this.lastMotionObjectPozition.Equals(this.MotionObjectTransform.position))
            {
                this.moveSprites();
            }
        }

        [Serializable]
        private class Layer
        {
            [HideInInspector]
            public Vector3 DefaultPosition;
            [SerializeField]
            public Transform LayerTransform;

            [HideInInspector]
            public int numberOfSprites;
            [SerializeField]
            public Vector2 SpeedCoeff;
            [SerializeField]
            public tk2dBaseSprite Sprite;
        }
    }
}
