/*
 * Reskins the layered game background once a level map is initialised. The loader listens to
 * LevelInitial.LevelMapWasInit only while enabled; on the event it points the sky, sky object and
 * three md sliced and plain sprites at the level config's background collection, sets each to its
 * configured id and rebuilds it, then asks the parallax to instantiate its sprites. The parallax
 * step runs even when no level config is set, and then the sprites keep what they had.
 */
using UnityEngine;
using RC;
using RC.Level;

namespace RC
{
	public class BackgroundLoader : MonoBehaviour
	{
		[SerializeField]
		BackgroundParallax bgParallax = null;
		[SerializeField]
		tk2dSlicedSprite skySlicedSprite = null;
		[SerializeField]
		tk2dSprite skyObjectSprite = null;
		[SerializeField]
		tk2dSlicedSprite md1SlicedSprite = null;
		[SerializeField]
		tk2dSprite md1Sprite = null;
		[SerializeField]
		tk2dSlicedSprite md2SlicedSprite = null;
		[SerializeField]
		tk2dSprite md2Sprite = null;
		[SerializeField]
		tk2dSlicedSprite md3SlicedSprite = null;
		[SerializeField]
		tk2dSprite md3Sprite = null;

		private void OnEnable()
		{
            Debug.Log("connect to LevelInitial.LevelMapWasInit");
			// Subscribed here and removed in OnDisable, so a disabled loader ignores level loads
			// and leaves no handler behind.
			LevelInitial.LevelMapWasInit += levelMapLoadedAction;
		}

		private void OnDisable()
		{
			Debug.Log("disconnect from LevelInitial.LevelMapWasInit");
			LevelInitial.LevelMapWasInit -= levelMapLoadedAction;
		}

		private void levelMapLoadedAction(LevelInitial lvl)
		{
			Debug.Log("recive levelMapLoadedAction");
			loadGameBackround();
		}

		void loadGameBackround()
		{
            Debug.Log("loadGameBackround");
			if (CoreDataShop.LevelConfig != null)
			{
				Debug.Log("CoreDataShop.LevelConfig not null");
				// Collections are set before SetSprite so each id is looked up in the level's
				// background collection; Build afterwards applies the changes.
				skySlicedSprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;
				skyObjectSprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;
				md1SlicedSprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;
				md1Sprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;
				md2SlicedSprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;
				md2Sprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;
				md3SlicedSprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;
				md3Sprite.Collection = CoreDataShop.LevelConfig.BgSpriteCollectionData;

				skySlicedSprite.SetSprite(CoreDataShop.LevelConfig.IdSkySlicedSprite);
				skyObjectSprite.SetSprite(CoreDataShop.LevelConfig.IdSkyObjectSprite);
				md1SlicedSprite.SetSprite(CoreDataShop.LevelConfig.IdMd1SlicedSprite);
				md1Sprite.SetSprite(CoreDataShop.LevelConfig.IdMd1Sprite);
				md2SlicedSprite.SetSprite(CoreDataShop.LevelConfig.IdMd2SlicedSprite);
				md2Sprite.SetSprite(CoreDataShop.LevelConfig.IdMd2Sprite);
				md3SlicedSprite.SetSprite(CoreDataShop.LevelConfig.IdMd3SlicedSprite);
				md3Sprite.SetSprite(CoreDataShop.LevelConfig.IdMd3Sprite);

				skySlicedSprite.Build();
				skyObjectSprite.Build();
				md1SlicedSprite.Build();
				md1Sprite.Build();
				md2SlicedSprite.Build();
				md2Sprite.Build();
				md3SlicedSprite.Build();
				md3Sprite.Build();
			}

			Debug.Log("init bgParallax");
			bgParallax.InstanseBackgroundSprites();
		}
	}
}
