/*
 * Copies a level's background sprite ids and its background sprite collection from
 * LevelInitial.Config when constructed. The ids are copied as ints, so later changes to the config
 * do not reach them. BgSpriteCollectionData refers to the same collection object as the config.
 */
using UnityEngine;
using RC.Level;
using RC;

namespace RC.DataItem
{
    public class LevelConfigurations
    {
        //--------------------
        // BACKGROUND DATA
        //--------------------

        public int IdSkySlicedSprite;

        public int IdSkyObjectSprite;

        public int IdMd1Sprite;

        public int IdMd1SlicedSprite;

        public int IdMd2Sprite;

        public int IdMd2SlicedSprite;

        public int IdMd3Sprite;

        public int IdMd3SlicedSprite;

        public tk2dSpriteCollectionData BgSpriteCollectionData = null;

        //--------------------
        // BACKGROUND DATA
        //--------------------
        public LevelConfigurations(LevelInitial lvl)
        {
            // lvl and lvl.Config must be non-null here, because SetSpriteConfig reads lvl.Config
            // directly.
            SetSpriteConfig(lvl);
        }

        private void SetSpriteConfig(RC.Level.LevelInitial lvl)
        { 
            IdSkySlicedSprite = lvl.Config.IdSkySlicedSprite;
            IdSkyObjectSprite = lvl.Config.IdSkyObjectSprite;
            IdMd1Sprite = lvl.Config.IdMd1Sprite;
            IdMd1SlicedSprite = lvl.Config.IdMd1SlicedSprite;
            IdMd2Sprite = lvl.Config.IdMd2Sprite;
            IdMd2SlicedSprite = lvl.Config.IdMd2SlicedSprite;
            IdMd3Sprite = lvl.Config.IdMd3Sprite;
            IdMd3SlicedSprite = lvl.Config.IdMd3SlicedSprite;
            BgSpriteCollectionData = lvl.Config.BgSpriteCollectrion;
        }

    }
}
