/*
 * End-of-level screen. Awake hides the screen, so it only appears when something activates it.
 * Each activation registers the restart button and marks a splash as active, then lets the current
 * game mode fill the UI elements. It then saves a record air time and the current level, applies
 * the starting element states, and lays out optional photo-share and checkpoint panels before
 * starting the startAnimationPlay coroutine by name. Closing, from the menu item or the Android
 * back button, and sharing are ignored while buttonIsActive is false. Deactivation undoes the
 * restart subscription and destroys the photo objects made for this showing.
 */
using System.Collections.Generic;
using DG.Tweening;
using RC.GumblerGame;
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
    public class SplashLevelEnded : SplashBase
    {
        public enum HeaderType
        {
            pilotDown = 72,
            outOfEnergy = 73,
            timeIsUp = 69,
            levelComplete = 178,
            challengeComplete = 6,
            
        }

        [SerializeField]
        protected GameObject splashGiveGift;
        [SerializeField]
        protected  tk2dUIItem shareVideoBtn;
        [SerializeField]
        protected  Transform lowerCenterAnchor;
        [SerializeField]
        protected  Transform upperCenterAnchor;
        [SerializeField]
        protected  Transform shareVideoBtnTr;
        [SerializeField]
        protected  Transform photosZonePosition;
        [SerializeField]
        protected  tk2dSprite HeaderSprite;
        [SerializeField]
        protected  tk2dSlicedSprite bgShareVideoSlicedSprite;
        [SerializeField]
        protected  Transform checkPointContainer;
        [SerializeField]
        protected  SimpleBtn BtnRestart;
        [SerializeField]
        protected ShadowTextMesh RestartPriceMesh;
        [SerializeField]
        protected  tk2dTextMesh TouchTextMesh;
                
        [SerializeField]
        protected LevelEndedUIElements UiElements;

        protected int distanceWent;
        /// <summary>
        /// Cleared on every enable, so tryClose and shareVideoBtnClick do nothing until it is set
        /// true again.
        /// </summary>
        protected bool buttonIsActive;
        protected LevelEndedUIElements levelEndedUIElements;

        /// <summary>
        /// Local positions for one, two or three optional panels: centred for one, symmetric left
        /// and right for more. Each uses z -0.5.
        /// </summary>
        protected readonly List<Vector3> oneElementPosition = new List<Vector3>
        {
            new Vector3(0f, 0f, -0.5f)
        };

        protected readonly List<Vector3> twoElementPosition = new List<Vector3>
        {
            new Vector3(-3.7f, 0f, -0.5f), 
            new Vector3(3.7f, 0f, -0.5f)
        };

        protected readonly List<Vector3> treeElementPosition = new List<Vector3>
        {
            new Vector3(-6.3f, 0f, -0.5f), 
            new Vector3(0f, 0f, -0.5f), 
            new Vector3(6.3f, 0f, -0.5f)
        };

        protected List<tk2dSpriteFromTexture> spritesFromTexture = new List<tk2dSpriteFromTexture>();
        protected List<GameObject> allbtnPhotoSharingList = new List<GameObject>();

        protected Vector3 headerSpriteLocalPosition = Vector3.zero;

        /// <summary>
        /// DOTween.timeScale is set to 1 so tweens here run at normal speed. Deactivating the
        /// object at the end of Awake means OnEnable runs later, each time the screen is shown.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            DOTween.Init();
            DOTween.timeScale = 1;
            gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            shareVideoBtn.OnRelease -= shareVideoBtnClick;
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            shareVideoBtn.OnRelease += shareVideoBtnClick;
        }

        #region Enable/Disable

        // Called when the object is activated
        protected override void OnEnable()
        {
            resizeBgFade();
            // The restart handler is added here and removed in OnDisable, while the share button
            // is wired once in Start and OnDestroy. That keeps repeated showings from stacking
            // restart handlers.
            BtnRestart.OnButtonClick += restartBtnClick;
            buttonIsActive = false;
            CoreData.SomeSplashIsActive = true;
            
            CoreData.gameMode.SplashLevelEndedSetUI(UiElements);
            
            // The record air time is updated before SaveCurrentLevel, so the saved level already
            // carries a new record.
            saveAirTime();
            CoreDataSaver.SaveCurrentLevel();
            savePositionOfElement();
            setStartElementState();
            setSplashElement();
            StartCoroutine("startAnimationPlay");
        }

        // Called when the object is deactivated
        protected override void OnDisable()
        {
            BtnRestart.OnButtonClick -= restartBtnClick;
            CoreData.SomeSplashIsActive = false;
            // Photo objects and texture sprites created by setEveryplayButton are destroyed here,
            // so the next showing starts with none. Sprite entries are null-checked because they
            // may already be destroyed.
            foreach (GameObject photoBtn in allbtnPhotoSharingList)
            {
                Destroy(photoBtn);
            }
            allbtnPhotoSharingList.Clear();
            foreach (tk2dSpriteFromTexture spriteFromTexture in spritesFromTexture)
            {
                if (spriteFromTexture != null)
                    Destroy(spriteFromTexture.gameObject);
            }
            spritesFromTexture.Clear();
        }

        protected virtual void savePositionOfElement()
        {
        }
        
        /// <summary>
        /// Virtual hook that runs before setSplashElement. The base version hides the fades, lower
        /// anchor, coins, record and restart button, so setSplashElement can turn the restart
        /// button back on for the gumbler game.
        /// </summary>
        protected virtual void setStartElementState()
        {
            mdlfadeSlicedSprite.gameObject.SetActive(false);
            fadeSlicedSprite.gameObject.SetActive(false);
            lowerCenterAnchor.gameObject.SetActive(false);
            UiElements.CoinsTr.gameObject.SetActive(false);
            UiElements.RecordTr.gameObject.SetActive(false);
            BtnRestart.gameObject.SetActive(false);
        }

        /// <summary>
        /// The record is replaced only when the flight time beats it and the game did not end in
        /// criticalAltitude. For example, a flight time of 12.4 against a record of 10 stores 12.4.
        /// </summary>
        private void saveAirTime()
        {
            if (CoreData.CurrentLevel.flightTime > CoreData.CurrentLevel.recordFlightTime &&
                CoreData.gameState != CoreData.GameState.criticalAltitude)
            {
                CoreData.CurrentLevel.recordFlightTime =
                    CoreData.CurrentLevel.flightTime;
            }
        }

        /// <summary>
        /// Counts how many optional panels apply: the video photo when recording is on and more
        /// than one race has been played, and the checkpoint when one was taken and the level did
        /// not finish. The count then picks the layout. For example, with both panels, the photo
        /// goes to (-3.7, 0, -0.5) and the checkpoint to (3.7, 0, -0.5).
        /// </summary>
        private void setSplashElement()
        {
            TouchTextMesh.text = TextPresets.Get(TextPresets.TOUCH_TO_CONTINUE);
            if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
            {
                TouchTextMesh.text = TextPresets.Get(TextPresets.TOUCH_TO_SEE_RESULTS);
                if (GumblerGameController.ReplayButtonAvalible)
                {
                    BtnRestart.gameObject.SetActive(true);
                    RestartPriceMesh.gameObject.SetActive(true);
                    RestartPriceMesh.setText(GumblerGameController.ReplayPrice);
                }
            }
            
            // Both panels are hidden first, so only those placed by the switch below are shown.
            shareVideoBtnTr.gameObject.SetActive(false);
            if (checkPointContainer != null)
                checkPointContainer.gameObject.SetActive(false);

            int showScenes = 0;
            if (CoreDataOptions.EveryplayVideoRecordingActive && CoreData.MainData.TotalRaceCount > 1)
                showScenes++;

            if (CheckPoint.LastTakenCheckpoint != null && CoreData.gameState != CoreData.GameState.finish)
                showScenes++;
                    
            switch (showScenes)
            {
                case 1:
                    if (CoreDataOptions.EveryplayVideoRecordingActive && CoreData.MainData.TotalRaceCount > 1)
                    {
                        setEveryplayButton(oneElementPosition[0]);
                    }
                    else if (CheckPoint.LastTakenCheckpoint != null && CoreData.gameState != CoreData.GameState.finish)
                    {
                        setCheckpointButton(oneElementPosition[0]);
                    }
                    break;

                case 2:
                    if (CoreDataOptions.EveryplayVideoRecordingActive && CoreData.MainData.TotalRaceCount > 1)
                    {
                        setEveryplayButton(twoElementPosition[0]);
                        if (CheckPoint.LastTakenCheckpoint != null && CoreData.gameState != CoreData.GameState.finish)
                        {
                            setCheckpointButton(twoElementPosition[1]);
                        }
                    }
                    else if (CheckPoint.LastTakenCheckpoint != null && CoreData.gameState != CoreData.GameState.finish)
                    {
                        setCheckpointButton(twoElementPosition[1]);
                    }
                    break;

                case 3:
                    if (CoreDataOptions.EveryplayVideoRecordingActive && CoreData.MainData.TotalRaceCount > 1)
                    {
                        setEveryplayButton(treeElementPosition[0]);
                    }
                    if (CheckPoint.LastTakenCheckpoint != null && CoreData.gameState != CoreData.GameState.finish)
                    {
                        setCheckpointButton(treeElementPosition[1]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns early when there is no game photo, which leaves the share panel hidden. The
        /// frame size is half the screen divided by the zoom factor, plus 10. For example, a width
        /// of 1024 at zoom 2 gives 266. The new sprite is tracked in spritesFromTexture so
        /// OnDisable can destroy it.
        /// </summary>
        private void setEveryplayButton(Vector3 coords)
        {
            if (CoreData.CurrentLevel.GamePhoto == null)
                return;

            float sliceWidth = CameraConfig.ScreenWidth * (0.5f / CameraConfig.CameraZoomFactor) + 10;
            float sliceHeight = CameraConfig.ScreenHeight * (0.5f / CameraConfig.CameraZoomFactor) + 10;

            shareVideoBtnTr.gameObject.SetActive(true);
            GameObject go = new GameObject("photo_EveryplayVideo");
            tk2dSpriteFromTexture btnPhoto = go.AddComponent<tk2dSpriteFromTexture>();
            btnPhoto.Create(new tk2dSpriteCollectionSize(),
                convertRenderTextureToTexture2D(CoreData.CurrentLevel.GamePhoto), tk2dBaseSprite.Anchor.MiddleCenter);

            spritesFromTexture.Add(btnPhoto);

            go.transform.parent = shareVideoBtnTr;
            go.transform.localPosition = new Vector3(0, 0, 0);
            shareVideoBtnTr.localPosition = coords;
            bgShareVideoSlicedSprite.dimensions = new Vector2(sliceWidth, sliceHeight);
            // Copies the layer of photosZonePosition, so the photo is drawn by whichever cameras
            // render that layer.
            go.layer = photosZonePosition.gameObject.layer;
            go.transform.localScale = ScalePresets.ZOOM_0_5 / CameraConfig.CameraZoomFactor;
        }

        private void setCheckpointButton(Vector3 coord)
        {
            if (CheckPoint.LastTakenCheckpoint != null)
            {
                checkPointContainer.gameObject.SetActive(true);
                checkPointContainer.localPosition = coord;
            }
        }

        #endregion

        protected override void menuUIItemClick()
        {
            tryClose();
        }

        /// <summary>
        /// Shares the recording with the level id and the mileage truncated to an int, with an "m"
        /// suffix. For example, 1234.7 is passed as 1234 formatted plus "m".
        /// </summary>
        protected void shareVideoBtnClick()
        {
            if (!buttonIsActive)
            {
                return;
            }

            EveryplaySDK.ShareVideo(CoreData.CurrentLevel.levelID,
                TextFormatter.FormatNumber((int) CoreData.CurrentLevel.mileage) + "m");
        }

        protected void restartBtnClick(object sender)
        {
            // gameState is set to restart after TryRestartGame regardless of what that call did.
            CoreData.gameMode.TryRestartGame();
            CoreData.gameState = CoreData.GameState.restart;
        }

        /// <summary>
        /// Makes the render texture the active target, copies screen-size pixels from its
        /// bottom-left corner into a new RGB24 texture without mipmaps, and applies it. Afterwards
        /// RenderTexture.active is set to null rather than back to any earlier target.
        /// </summary>
        private Texture2D convertRenderTextureToTexture2D(RenderTexture texture)
        {
            RenderTexture.active = texture;
            Texture2D tex2d = new Texture2D((int) CameraConfig.ScreenWidth, (int) CameraConfig.ScreenHeight,
                TextureFormat.RGB24, false);
            tex2d.ReadPixels(new Rect(0, 0, CameraConfig.ScreenWidth, CameraConfig.ScreenHeight), 0, 0);
            tex2d.Apply();
            RenderTexture.active = null;
            return tex2d;
        }

        /// <summary>
        /// Returns false without side effects while buttons are inactive. Otherwise it tells the
        /// game mode about the click before closing and returns true. AndroindBackButtonPress
        /// passes this result on, so a back press counts as handled only when the screen actually
        /// closes.
        /// </summary>
        protected bool tryClose()
        {
            if (!buttonIsActive)
            {
                return false;
            }

            CoreData.gameMode.SplashLevelEndedClick();

            CloseSplash();
            return true;
        }

        public override bool AndroindBackButtonPress()
        {
            return tryClose();
        }
    }
}
