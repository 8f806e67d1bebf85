/*
 * Sets up a level scene when it wakes. It publishes a LevelConfigurations built from this
 * component to CoreDataShop and copies the scene's altitude limits to CarBlackBox. It then chooses
 * and applies 2D gravity, raises LevelMapWasInit, and starts or skips the scene fade. LevelConfig
 * is the per-scene component that holds sprite IDs, object containers, altitude limits, gravity
 * and timer settings, and it can hide gameplay containers for challenge mode.
 */
using UnityEngine;
using System;
using RC.DataItem;
using RC.Currency;

namespace RC.Level
{
	public class LevelInitial : MonoBehaviour
	{
		[SerializeField]
		private LevelConfig config;
		public LevelConfig Config { get {return config;} }

		/// <summary>
		/// The event is static and starts as an empty delegate, so it can be invoked with no
		/// subscribers. Subscribers stay attached across scene loads until they remove themselves.
		/// </summary>
		public static Action<LevelInitial> LevelMapWasInit = delegate( LevelInitial obj) {};

        private void Awake()
		{
			Debug.Log("LevelInitial.Awake: id " + CoreData.CurrentLevel.levelID);

			// Must run before the sprite ID logs below, which read from the new object.
			CoreDataShop.LevelConfig = new LevelConfigurations(this);
			Debug.Log("LevelInitial.Awake: IdMd1SlicedSprite: id " + CoreDataShop.LevelConfig.IdMd1SlicedSprite);
			Debug.Log("LevelInitial.Awake: IdMd1Sprite: id " + CoreDataShop.LevelConfig.IdMd1Sprite);
			Debug.Log("LevelInitial.Awake: IdMd2SlicedSprite: id " + CoreDataShop.LevelConfig.IdMd2SlicedSprite);
			Debug.Log("LevelInitial.Awake: IdMd2Sprite: id " + CoreDataShop.LevelConfig.IdMd2Sprite);
			Debug.Log("LevelInitial.Awake: IdMd3SlicedSprite: id " + CoreDataShop.LevelConfig.IdMd3SlicedSprite);
			Debug.Log("LevelInitial.Awake: IdMd3Sprite: id " + CoreDataShop.LevelConfig.IdMd3Sprite);
			Debug.Log("LevelInitial.Awake: IdSkyObjectSprite: id " + CoreDataShop.LevelConfig.IdSkyObjectSprite);
			Debug.Log("LevelInitial.Awake: IdSkySlicedSprite: id " + CoreDataShop.LevelConfig.IdSkySlicedSprite);

			// An ID with no matching member still casts, is still used for the LevelsConfig
			// lookup, and logs as a bare number.
			Level.LevelName name = (Level.LevelName)CoreData.CurrentLevel.levelID;
			Debug.Log("LevelInitial.Awake: name " + name);

			Debug.Log("LevelInitial.Awake: LevelTopPosition " + Config.LevelTopPosition);
			Debug.Log("LevelInitial.Awake: LevelBottomPosition " + Config.LevelBottomPosition);

			// These are static values, overwritten each time a level scene wakes.
			CarBlackBox.TopCriticalAltitude = Config.LevelTopPosition;
			CarBlackBox.BottomCriticalAltitude = Config.LevelBottomPosition;
			// Gravity precedence: scene value, then the LevelsConfig entry for this level, then
			// tournament gravity for the tournament level. Example: 9.8 gives Physics2D.gravity (0, -9.8).
			float gravity = Config.GravityForce;
			if (CoreDataShop.LevelsConfig.ContainsKey( name))
				gravity = CoreDataShop.LevelsConfig[name].GravityForce;
			if (name == Level.LevelName.Tournament)
				gravity = CoreDataSocial.Tournament.Gravity;
			Debug.Log("LevelInitial.Awake: gravity " + gravity);
			Physics2D.gravity = new Vector2(0f, -1f * gravity);
			
			Debug.Log("LevelInitial.Awake: send event LevelMapWasInit(this);");
			// Fired after gravity is applied, so listeners see the level's final physics settings.
			LevelMapWasInit( this);

			// On the first race the cross-fade element is switched off; on every other race the
			// fade-in animation plays.
			if( CoreData.MainData.TotalRaceCount == 1)
				SceneSwitcher.TurnOffCrossFadeElement();
			else
				SceneSwitcher.StartFadeInAnimation();
		}
	}

	[Serializable]
	public class LevelConfig : MonoBehaviour
	{
		public tk2dSpriteCollectionData BgSpriteCollectrion;
		public GameObject ObstaclesGoCont;
		public GameObject PlanesGoCont;
		public GameObject ShotLinesGoCont;
		public GameObject FinishFlagGoCont;
		public GameObject LootsGoCont;
		public GameObject ArtGoCont;
		public int IdSkySlicedSprite;
		public int IdSkyObjectSprite;
		public int IdMd1Sprite;
		public int IdMd1SlicedSprite;
		public int IdMd2Sprite;
		public int IdMd2SlicedSprite;
		public int IdMd3Sprite;
		public int IdMd3SlicedSprite;
		/// <summary>
		/// Defaults of 30 and -20 apply unless the scene overrides them. Awake copies them to
		/// CarBlackBox as critical altitudes.
		/// </summary>
		public float LevelTopPosition = 30f;
		public float LevelBottomPosition = -20f;
		[SerializeField]
		private float gravityForce;
		public float GravityForce { get { return gravityForce; } set { gravityForce = value; } }
		public bool UseTimer;
		public float Timer;
		public bool DontBroken = false;

		/// <summary>
		/// Deactivates the gameplay and art containers. Unassigned ones are skipped, and nothing
		/// here re-enables them.
		/// </summary>
		public void SetChallengeMode()
		{
			turnOffObject(ObstaclesGoCont);
			turnOffObject(PlanesGoCont);
			turnOffObject(ShotLinesGoCont);
			turnOffObject(FinishFlagGoCont);
			turnOffObject(LootsGoCont);
			turnOffObject(ArtGoCont);
		}

		private void turnOffObject(GameObject obj)
		{
			if( obj != null)
				obj.SetActive( false);
		}
	}
}
