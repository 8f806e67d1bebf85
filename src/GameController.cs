/*
 * Runs the rover build-and-race scene. It connects the screen's buttons and the global events for
 * speed, altitude, coin balance, mileage, game state, app pause and tutorial splashes in OnEnable,
 * and disconnects them in OnDisable. Most handlers only write CoreData.gameState. When
 * GameStateChanged fires, a coroutine waits for the end of the frame and passes the current state
 * to a per-state method. Each of those calls the matching CoreData.gameMode method and sets
 * controls, video recording and screen sleep. Update fades the reset button in after the car stays
 * slow, and handles the Escape and Menu keys.
 */
using RC.Currency;
using RC.UI;
using UnityEngine;
using RC;
using RC.SDK;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using RC.DataItem;

public class GameController : MonoBehaviour
{
    // Timer limiters and animation
    private const float guiActivateLimiter = 3f;
    /// <summary>
    /// Update compares the timers against these. The reset button fades in after 3 s of accumulated
    /// slow driving and fades out once 0.1 s of faster driving has passed.
    /// </summary>
    private const float guiDeactivateLimiter = 0.1f;
    /// <summary>
    /// Both the fade-in and the fade-out of the reset button's colour use this duration.
    /// </summary>
    private const float guiActivateAnimationTime = 0.8f;

    [SerializeField]
    GameObject LevelManager;
    [SerializeField]
    GameObject LevelManagerUIElement;

    [SerializeField]
    GameObject MainCamera;
    [SerializeField]
    GameObject BackgroundCamera;
    [SerializeField]
    GameObject UICarControls;
    [SerializeField]
    GameObject CarContainer;
    [SerializeField]
    GameObject CarContainerSavedCopy;
    [SerializeField]
    GameObject messageBoxObj;

    [Header("Dev")]
    [SerializeField]
    SimpleBtn btnDvelopMenu;
    [SerializeField]
    tk2dTextMesh versionText;

    [Header("Buttons")]
    [SerializeField]
    public SimpleBtn BtnPlay;
    [SerializeField]
    public SimpleBtn BtnMainMenu;
    [SerializeField]
    public SimpleBtn BtnReset;
    [SerializeField]
    public SimpleBtn BtnClear;
    [SerializeField]
    public SimpleBtn BtnGarage;
    [SerializeField]
    public SimpleBtn BtnShare;
    [SerializeField]
    public SimpleBtn BtnPause;
    [SerializeField]
    public SimpleBtn btnShop;
    [SerializeField]
    public SimpleBtn btnGetCoins;
    [SerializeField]
    public SimpleBtn btnWatchDailyReplays;
    [SerializeField]
    public BtnSpecialEventTimer btnSpecialEventTimer;
    [SerializeField]
    public BtnGameEventTimer btnGameEventTimer;

    [SerializeField]
    public tk2dTextMesh ShopAvalibleFlag;
    [SerializeField]
    public ShadowTextMesh OdometrMesh;
    [SerializeField]
    public ShadowTextMesh RestartPriceMesh;
    [SerializeField]
    public NewLevelBooble newLevelBooble;
    [SerializeField]
    public tk2dSprite criticalAltitudeBooble;
    [SerializeField]
    public MessageBooble messageBooble;
    [SerializeField]
    public RateMe rateMeSplash;

    [SerializeField]
    public RoverDataModel roverDataModel;
    [SerializeField]
    public BuildAreaUIView buildAreaUIView;
    [SerializeField]
    public PartManager partManager;

    [SerializeField]
    private CameraShot cameraShot;
    /// <summary>
    /// Set from CarContainer in Start, so other code can reach the container through the class
    /// without a scene reference.
    /// </summary>
    public static Transform carContainerTransform;

    private static GameController _instance;
    /// <summary>
    /// Each timer only grows while the reset button is in the opposite visibility state. It is
    /// reset to 0 when its fade fires.
    /// </summary>
    private float guiActivateTimer, guiDeactivateTimer;
    public float oldRecordMileage;

    /// <summary>
    /// guiTimerIsActive is true while CarBlackBox.exactSpeed is 5 or less, as written by
    /// carSpeedChanged. guiIsActive records which fade was started last.
    /// </summary>
    private bool guiTimerIsActive, guiIsActive;
    private float maxAltitudeTime = 2; //time in seconds when is active criticalAltitude sign
    public YesNoMessageBox yesNoMessageBox;

    /// <summary>
    /// Assigning through the property kills the previous tween first, so the looping yoyo blink
    /// never piles up when a new one is started.
    /// </summary>
    private Tweener criticalAltitudeTweenerCache;
    private Tweener criticalAltitudeTweener
    {
        get
        {
            return criticalAltitudeTweenerCache;
        }
        set
        {
            if (criticalAltitudeTweenerCache != null)
            {
                criticalAltitudeTweenerCache.Kill();
            }
            criticalAltitudeTweenerCache = value;
        }
    }

    /// <summary>
    /// showLevelEnd stores the shrink tween of the car controls here so gameStateGameRuning can
    /// kill it before restoring the controls.
    /// </summary>
    private Tweener uiCarControlsTweenerCache;
    private Tweener uiCarControlsTweener
    {
        get
        {
            return uiCarControlsTweenerCache;
        }
        set
        {
            if (uiCarControlsTweenerCache != null)
            {
                uiCarControlsTweenerCache.Kill();
            }
            uiCarControlsTweenerCache = value;
        }
    }

    /// <summary>
    /// Holds the current reset-button fade, so starting a fade-in or fade-out kills any fade still
    /// running the other way.
    /// </summary>
    private Tweener additionalUITweenerCache;
    private Tweener additionalUITweener
    {
        get
        {
            return additionalUITweenerCache;
        }
        set
        {
            if (additionalUITweenerCache != null)
            {
                additionalUITweenerCache.Kill();
            }
            additionalUITweenerCache = value;
        }
    }

    /// <summary>
    /// Lazily searches the scene on first access because _instance is never assigned elsewhere
    /// here. It returns null while no GameController exists.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Accumulates Time.deltaTime per altitude event while the car is outside the critical band. It
    /// is cleared when the car returns to the band or after triggering criticalAltitude.
    /// </summary>
    private float altitudeTimer;
    /// <summary>
    /// Handle of the pending end-of-frame dispatch, kept so that a newer state change can stop it
    /// before it runs.
    /// </summary>
    private Coroutine gameSateChangeCoroutine;
    /// <summary>
    /// Initialised with empty delegates so they can be invoked without a null check. Being static,
    /// their subscribers outlive this component.
    /// </summary>
    public static Action GameIsRunning = delegate { };
    public static Action ClearConstructorZone = delegate { };
    /// <summary>
    /// Only cleared in this class, by gamestateReturnToGame and showLevelEnd.
    /// </summary>
    public static bool needActiveSplashEnd = false;

    /// <summary>
    /// Opens the rate splash and activates the message box before DOTween is initialised. Both
    /// objects are optional.
    /// </summary>
    private void Awake()
    {
        instanceNeededGUIObjects();
        DOTween.Init();

    }

    /// <summary>
    /// Every subscription below has a matching removal in OnDisable. Keep the two lists in step,
    /// because static events would otherwise keep calling into a disabled controller.
    /// </summary>
    private void OnEnable()
    {
        BtnPlay.OnButtonClick += playBtnClick;
        BtnReset.OnButtonClick += restartBtnClick;
        BtnClear.OnButtonClick += clearAllBtnClick;
        BtnGarage.OnButtonClick += garageBtnClick;
        BtnPause.OnButtonClick += pauseBtnClick;
        BtnMainMenu.OnButtonClick += mainMenuBtnClick;
        btnShop.OnButtonClick += shopCategoriesBtnClick;
        btnGetCoins.OnButtonClick += shopCoinsBtnClick;
		btnWatchDailyReplays.OnButtonClick += btnVatchDailyReplaysClick;


        // The developer menu button and the version label are always hidden.
        versionText.gameObject.SetActive(false);
        btnDvelopMenu.gameObject.SetActive(false);

        //subscribeToAction
        CarBlackBox.exactSpeedWasChanged += carSpeedChanged;
        CoreData.GameStateChanged += gameSateChangeAction;
        CarBlackBox.altitudeWasChanged += altitudeChangingAction;
        CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange += coinChangedAction;

        CoreData.CurrentLevel.mileageWasChanged += mileageChangedAction;
        GlobalTimeCounter.OnApplicationActive += onApplicationPause;
        TutorialMenuSplash.TutorialSplashClosedByClick += tutorialSplashCloseReaction;
    }

    /// <summary>
    /// The level is loaded before any UI is set up. The build menu state is written before the
    /// controls are hidden and the level UI is shown.
    /// </summary>
    private void Start()
    {
        CoreData.gameMode.LoadLevel();
        yesNoMessageBox = YesNoMessageBox.Instantiate(new Vector3(0, 1, -21), null);
        // This is subscribed here rather than in OnEnable, yet OnDisable removes it, so OnDisable
        // relies on Start having created the box.
        yesNoMessageBox.onYesButtonClick += clearConstructorZone;
        yesNoMessageBox.transform.position = new Vector3(0, 1, -21);

        carContainerTransform = CarContainer.transform;

        CoreData.gameState = CoreData.GameState.roverBuilderMenu;
        UICarControls.SetActive(false);
        RestartPriceMesh.gameObject.SetActive(false);
        LevelManagerUIElement.SetActive(true);
        setElementPositions();

        enableSpecialEventTimerButton();
        enableGameEventButton();


        // The reset button is fully visible from the start only in GumblerGame. In other modes it
        // starts transparent and Update fades it in.
        if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
        {
            BtnReset.gameObject.GetComponent<tk2dSprite>().color = ColorPresets.NORMAL;
        }
        else
        {
            BtnReset.gameObject.GetComponent<tk2dSprite>().color = ColorPresets.TRANSPARENT;
        }
        // Because of the else-if chain, at most one kind of splash is queued per Start, and the
        // PlayerPrefs keys make the tutorials and the info splash one-shot. Example:
        // TotalRaceCount 1, tutorial enabled, no keys saved: SplashTutorial_2 then
        // SplashTutorial_1 are registered, both keys are set, and the later branches are skipped
        // on this launch.
        if(CoreData.MainData.TotalRaceCount >= 1 && CoreData.gameMode.TutorialEnable && !PlayerPrefs.HasKey("splashTutorial_1"))
        {
            if(!PlayerPrefs.HasKey("splashTutorial_2"))
            {
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_2);
                PlayerPrefs.SetInt("splashTutorial_2", 1);
            }
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_1);
            PlayerPrefs.SetInt("splashTutorial_1", 1);
        }else if(CoreData.MainData.TotalRaceCount >= CoreData.HELPSHIFT_INFO_COUNT && !PlayerPrefs.HasKey("splashHelpshiftInfo"))
        {
            if (CoreData.gameMode != CoreData.GameModes.GumblerGame)
            {
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashHelpshiftInfo);
                PlayerPrefs.SetInt("splashHelpshiftInfo", 1);
            }
        }else if(CoreData.MainData.CountOfRacing >= CoreData.RATE_ME_COUNT && CoreData.MainData.CountOfClosingRateMeSplash < CoreData.RATE_ME_CLOSING_LIMIT)
        {
            if (CoreData.gameMode != CoreData.GameModes.GumblerGame)
            {
                rateMeSplash.showRateMeBox();

            }
        }

        StartCoroutine(calculateMaxShopPurchase());
        // Baseline that mileageChangedAction hands by reference to the game mode.
        oldRecordMileage = CoreData.CurrentLevel.recordMileage;
    }

    /// <summary>
    /// In every mode except GumblerGame the reset button's visibility follows the car's speed. The
    /// activate timer is not cleared when the car speeds up early, so slow periods add up. Example:
    /// 2 s slow, a burst of speed, then 1 s slow reaches 3 s and fades the button in.
    /// </summary>
    private void Update()
    {
        if (CoreData.gameMode != CoreData.GameModes.GumblerGame)
        {
            if (guiTimerIsActive)
            {
                if (!guiIsActive)
                {
                    guiActivateTimer += Time.deltaTime;
                }

                if (guiActivateTimer >= guiActivateLimiter && !guiIsActive)
                {
                    activateAdditionalGui();
                    guiActivateTimer = 0;
                }
            }
            else
            {
                if (guiIsActive)
                {
                    guiDeactivateTimer += Time.deltaTime;
                }

                if (guiDeactivateTimer >= guiDeactivateLimiter && guiIsActive)
                {
                    deactivateAdditionalGui();
                    guiDeactivateTimer = 0;
                }
            }
        }

        //check android backEscapebutton
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            androidEscapeButtonClick();
        }

        // The hardware Menu key uses the same guarded pause path as losing focus.
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            androidMenuButtonClick();
        }
    }

    /// <summary>
    /// Mirrors OnEnable. The yesNoMessageBox line depends on Start having run.
    /// </summary>
    private void OnDisable()
    {
        BtnPlay.OnButtonClick -= playBtnClick;
        BtnReset.OnButtonClick -= restartBtnClick;
        BtnClear.OnButtonClick -= clearAllBtnClick;
        BtnGarage.OnButtonClick -= garageBtnClick;
        BtnPause.OnButtonClick -= pauseBtnClick;
        BtnMainMenu.OnButtonClick -= mainMenuBtnClick;
        btnShop.OnButtonClick -= shopCategoriesBtnClick;
        btnGetCoins.OnButtonClick -= shopCoinsBtnClick;
		btnWatchDailyReplays.OnButtonClick -= btnVatchDailyReplaysClick;
        //unsubscribeToAction
        CarBlackBox.exactSpeedWasChanged -= carSpeedChanged;
        CoreData.GameStateChanged -= gameSateChangeAction;
        CarBlackBox.altitudeWasChanged -= altitudeChangingAction;
        CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange -= coinChangedAction;

        CoreData.CurrentLevel.mileageWasChanged -= mileageChangedAction;

        yesNoMessageBox.onYesButtonClick -= clearConstructorZone;
        GlobalTimeCounter.OnApplicationActive -= onApplicationPause;
        TutorialMenuSplash.TutorialSplashClosedByClick -= tutorialSplashCloseReaction;
    }

    /// <summary>
    /// The stopwatch is saved before it is deleted, so the elapsed time is stored before the timer
    /// is discarded.
    /// </summary>
    private void OnApplicationQuit()
    {
        CoreDataSaver.SaveGameStopwatch();
        GlobalTimeCounter.DeleteStopwatch("GameStopwatch");
    }

    void instanceNeededGUIObjects()
    {
        if (rateMeSplash != null)
        {
            rateMeSplash.OpenSplash();
        }
        if (messageBoxObj != null)
        {
            messageBoxObj.SetActive(true);
        }
    }

    /// <summary>
    /// Moves LevelManager to the main camera's height and keeps its own x and z.
    /// </summary>
    void setElementPositions()
    {
        LevelManager.transform.position = new Vector3(LevelManager.transform.position.x, MainCamera.transform.position.y, LevelManager.transform.position.z);
    }

    /// <summary>
    /// Only closing SplashTutorial_2 forces a sync. Other tutorial splashes are ignored.
    /// </summary>
    void tutorialSplashCloseReaction(SplashController.SplashNames splashName)
    {
        if (splashName == SplashController.SplashNames.SplashTutorial_2)
        {
            SyncManager.StartForceSync();
        }
    }

    /// <summary>
    /// State 0 pauses and flushes PlayerPrefs to disk while the app goes to the background. Any
    /// other value refreshes the event button, since an event may have started or ended meanwhile,
    /// and resumes a paused GumblerGame.
    /// </summary>
    void onApplicationPause(int state)
    {
        if (state == 0) // 0 - pause | 1 - run fg
        {
            setGameOnPause();
            PlayerPrefs.Save();
        }
        else
        {
            enableGameEventButton();
            setGameOnPauseDisable();
        }
    }

    /// <summary>
    /// Both bounds are inclusive. The timer is checked before it is increased, so the state change
    /// comes on the first call after 2 s have accumulated. With one event per frame at 60 fps that
    /// is about the 121st call.
    /// </summary>
    void altitudeChangingAction()
    {
        if (CarBlackBox.altitude >= CarBlackBox.TopCriticalAltitude || CarBlackBox.altitude <= CarBlackBox.BottomCriticalAltitude)
        {
            if (!criticalAltitudeBooble.gameObject.activeSelf)
            {
                criticalAltitudeBooble.gameObject.SetActive(true);
                // Loops forever from the sprite's colour to transparent and back until the cached
                // tween is killed.
                criticalAltitudeTweener = criticalAltitudeBooble.DOColor(ColorPresets.TRANSPARENT, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

            }
            if (altitudeTimer >= maxAltitudeTime)
            {
                CoreData.gameState = CoreData.GameState.criticalAltitude;
                altitudeTimer = 0;
            }
            else
            {
                altitudeTimer += Time.deltaTime;
            }
        }
        else
        {
            // altitudeTimer is cleared only when the warning was showing, which it always is after
            // a call that went out of the band.
            if (criticalAltitudeBooble.gameObject.activeSelf)
            {
                criticalAltitudeBooble.gameObject.SetActive(false);
                if (criticalAltitudeTweener != null)
                {
                    criticalAltitudeTweener.Kill();
                }
                altitudeTimer = 0;
            }
        }
    }

    /// <summary>
    /// Called by the confirmation box's yes button. Subscribers clear the build area first, and the
    /// centre of mass is then recomputed for what remains.
    /// </summary>
    public void clearConstructorZone()
    {
        ClearConstructorZone();
        buildAreaUIView.UpdateCenterOfMass();
    }

    /// <summary>
    /// The state is moved to carBuild before the mode tries to run the game. The race counters grow
    /// on every press, even if the run does not start.
    /// </summary>
    private void playBtnClick(object sender)
    {
        CoreData.gameState = CoreData.GameState.carBuild;

        CoreData.gameMode.TryRunGame();
        CoreData.MainData.TotalRaceCount++;
        CoreData.MainData.CountOfRaceInCurrentSession++;
        CoreData.MainData.AddUniqueRover(CoreData.CarConstructor.ConstructionZone);

        CoreDataSaver.SaveConstructedRovers();

        // A CountOfRacing of -1 stays frozen, so the rate-me check in Start sees whatever
        // threshold that implies.
        if(CoreData.MainData.CountOfRacing != -1)
        {
            CoreData.MainData.CountOfRacing++;
        }


    }

    /// <summary>
    /// Clicks are ignored only while the button is fully transparent. Any visible alpha, including
    /// mid-fade, restarts. The mode is asked first, then the restart state is written.
    /// </summary>
    private void restartBtnClick(object sender)
    {
        if (BtnReset.gameObject.GetComponent<tk2dSprite>().color.a != 0)
        {
            CoreData.gameMode.TryRestartGame();
            CoreData.gameState = CoreData.GameState.restart;
        }
    }

    private void mainMenuBtnClick(object sender)
    {
        CoreData.gameState = CoreData.GameState.mainMenu;
    }

    private void clearAllBtnClick(object sender)
    {
        // Only shows the confirmation. The actual clearing happens in clearConstructorZone when
        // yes is pressed.
        yesNoMessageBox.ShowMessageBox(TextPresets.Get(TextPresets.RESET_MESSAGE), 3);
    }

    private void garageBtnClick(object sender)
    {
        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashGarage);
    }

    /// <summary>
    /// Ignored while MobMediationSDK.GUIActive, while a tutorial splash was active, or after the
    /// finish. GumblerGame has no pause screen, so there the button goes straight to the main menu.
    /// </summary>
    private void pauseBtnClick(object sender)
    {
        if (MobMediationSDK.GUIActive)
        {
            return;
        }
        if (TutorialMenuSplash.TutorialSplashWasActive)
        {
            return;
        }

        if (CoreData.gameState == CoreData.GameState.finish)
        {
            return;
        }

        if (CoreData.gameMode != CoreData.GameModes.GumblerGame)
        {
            CoreData.gameState = CoreData.GameState.pause;
        }
        else
        {
            CoreData.gameState = CoreData.GameState.mainMenu;
        }

    }

    private void shopCoinsBtnClick(object sender)
    {
        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashCoinShop);
    }

    private void shopCategoriesBtnClick(object sender)
    {
        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashCategoryShop);
    }

    /// <summary>
    /// Builds the replay link by replacing TextPresets.NUM in the preset URL. It uses the
    /// DailyChallenges challenge id in that mode and the Moon id in every other mode, then logs the
    /// analytics event.
    /// </summary>
    private void btnVatchDailyReplaysClick(object sender)
    {
		if (CoreData.gameMode == CoreData.GameModes.DailyChallenges) {
			Application.OpenURL (URLPresets.EveryplayDailyRequest.Replace (TextPresets.NUM, CoreData.GameModes.DailyChallenges.ChallengeId.ToString ()));
		} else {
			Application.OpenURL (URLPresets.EveryplayDailyRequest.Replace (TextPresets.NUM, CoreData.GameModes.Moon.ChallengeId.ToString()));
		}

        Analytics.Instance.LogEventWatchReplay("InBuildArea");
    }

    private void newLevelMessageIsActive(object sender)
    {
        newLevelBooble.showBooble();
    }

    /// <summary>
    /// Cancels a dispatch that has not run yet, so only one pending coroutine exists. While this
    /// object is inactive the change is not handled here at all.
    /// </summary>
    private void gameSateChangeAction(object sender, EventArgs e)
    {
        if (gameSateChangeCoroutine != null)
        {
            StopCoroutine(gameSateChangeCoroutine);
        }
        if (gameObject.activeSelf)
        {
            gameSateChange();
        }
    }

    /// <summary>
    /// Multi-touch stays off while building. With zero races ever played, the play button is
    /// pressed automatically, skipping the builder on the first launch.
    /// </summary>
    private void gameStateRoverBuilderMenu()
    {
        CoreData.gameMode.CarBuild();

        Input.multiTouchEnabled = false;

        if (CoreData.MainData.TotalRaceCount == 0)
        {
            playBtnClick(this);
        }
    }

    private void gameStateCarBuild()
    {
        CoreData.gameMode.CarBuild();

        Input.multiTouchEnabled = false;
    }

    /// <summary>
    /// Shows the car controls and hides the level UI, then moves straight on to gameRuning, which
    /// is handled as its own state change. Stats are cleared, any running recording is stopped and
    /// a new one is started before the camera shot is taken.
    /// </summary>
    private void gameStateStartGame()
    {
        CoreData.gameMode.StartGame();

        GameIsRunning();

        UICarControls.SetActive(true);
        LevelManagerUIElement.SetActive(false);

        CoreData.gameState = CoreData.GameState.gameRuning;

        Input.multiTouchEnabled = true;

        CarBlackBox.ClearAllStats();

        if (EveryplaySDK.VideoBufferIsActive)
        {
            EveryplaySDK.StopRecording();
        }
        EveryplaySDK.StartRecording();

        cameraShot.MakeShot();
    }

    /// <summary>
    /// Clears the pending level-end flag and continues to gameRuning like a fresh start, but
    /// without resetting stats or recording.
    /// </summary>
    private void gamestateReturnToGame()
    {
        CoreData.gameMode.ReturnToGame();
        needActiveSplashEnd = false;
        CoreData.gameState = CoreData.GameState.gameRuning;
    }

    /// <summary>
    /// Kills any shrink tween started by showLevelEnd and restores the controls to full scale, so
    /// resuming after that animation shows them again. A recording is started if none is buffered
    /// and resumed otherwise.
    /// </summary>
    private void gameStateGameRuning()
    {
        CoreData.gameMode.GameRuning();
        if (uiCarControlsTweener != null)
        {
            uiCarControlsTweener.Kill();
        }
        UICarControls.gameObject.SetActive(true);
        UICarControls.transform.localScale = ScalePresets.NORMAL;


        if (!EveryplaySDK.VideoBufferIsActive)
        {
            EveryplaySDK.StartRecording();
        }
        else
        {
            EveryplaySDK.ResumeRecording();
        }
    }

    /// <summary>
    /// The pause splash opens only outside GumblerGame and while the mediation GUI is inactive. The
    /// SDK recording is paused in every case.
    /// </summary>
    private void gameStatePause()
    {
        CoreData.gameMode.Pause();

        if (CoreData.gameMode != CoreData.GameModes.GumblerGame)
        {
            if (!MobMediationSDK.GUIActive)
            {
                EveryplayManager.Instance.PauseRecording();
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashPause);

            }
        }
        EveryplaySDK.PauseRecording();

    }

    /// <summary>
    /// The level-end coroutine is started by name because StopCoroutine(string) only stops
    /// coroutines started by string. The same pattern in the three failure states below must keep
    /// that form so a repeat failure restarts the 3 s wait instead of running twice.
    /// </summary>
    private void gameStatePilotDown()
    {
        CoreData.gameMode.PilotDown();
        StopCoroutine("showSplashLevelEnd");
        StartCoroutine("showSplashLevelEnd");
    }

    private void gameStateFuelEmpty()
    {
        CoreData.gameMode.FuelEmpty();
        StopCoroutine("showSplashLevelEnd");
        StartCoroutine("showSplashLevelEnd");
    }

    private void gameStateTimeIsOwer()
    {
        CoreData.gameMode.TimeIsOwer();
        StopCoroutine("showSplashLevelEnd");
        StartCoroutine("showSplashLevelEnd");
    }

    private void gameStateCriticalAltitude()
    {
        CoreData.gameMode.CriticalAltitude();
        StopCoroutine("showSplashLevelEnd");
        StartCoroutine("showSplashLevelEnd");
    }

    private void gameStateRestart()
    {
        CoreData.gameMode.Restart();
    }

    /// <summary>
    /// Recording is stopped and the scene switch is requested before the build area is saved.
    /// </summary>
    private void gameStateMainMenu()
    {
        CoreData.gameMode.ToMainMenu();
        EveryplaySDK.StopRecording();

        SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.MenuNew, this);

        CoreDataSaver.SaveConstructionZone();
    }

    private void gameStateFinish()
    {
        CoreData.gameMode.Finish();
    }

    /// <summary>
    /// Sleep is disabled only by startGame and returnToGame. gameRuning leaves the setting from the
    /// previous state untouched.
    /// </summary>
    private void lockScreenSleep(bool setLocked)
    {
        Screen.sleepTimeout = setLocked ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// use for async call
    /// </summary>
    private void gameSateChange()
    {
        // The handle is stored so gameSateChangeAction can cancel this dispatch if another change
        // arrives first.
        gameSateChangeCoroutine = StartCoroutine(IEgameSateChange());
    }

    /// <summary>
    /// use for async call
    /// </summary>
    private IEnumerator IEgameSateChange()
    {
        yield return new WaitForEndOfFrame();

        Debug.Log("GameState: " + CoreData.gameState);

        switch (CoreData.gameState)
        {
            case CoreData.GameState.roverBuilderMenu:
                gameStateRoverBuilderMenu();
                lockScreenSleep(false);
                break;
            case CoreData.GameState.carBuild:
                gameStateCarBuild();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.startGame:
                gameStateStartGame();
                lockScreenSleep(true);
                break;

            case CoreData.GameState.returnToGame:
                gamestateReturnToGame();
                lockScreenSleep(true);
                break;

            case CoreData.GameState.gameRuning:
                gameStateGameRuning();
                break;

            case CoreData.GameState.pause:
                gameStatePause();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.pilotDown:
                gameStatePilotDown();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.fuelEmpty:
                gameStateFuelEmpty();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.timeIsOwer:
                gameStateTimeIsOwer();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.restart:
                gameStateRestart();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.mainMenu:
                gameStateMainMenu();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.criticalAltitude:
                gameStateCriticalAltitude();
                lockScreenSleep(false);
                break;

            case CoreData.GameState.finish:
                gameStateFinish();
                lockScreenSleep(false);
                break;
        }
    }

    /// <summary>
    /// Skips everything if the level-end splash is already on top. Otherwise control sounds stop
    /// immediately and the splash is deferred by 3 s, with showLevelEnd re-checking the situation
    /// afterwards.
    /// </summary>
    IEnumerator showSplashLevelEnd()
    {
        if (SplashController.Instance.GetTopSplash() == null || (SplashController.Instance.GetTopSplash() != null
            && SplashController.Instance.GetTopSplash().splashName != SplashController.SplashNames.SplashLevelEnd))
        {
            AudioManager.StopControlFxAudio();
            yield return new WaitForSeconds(3);
            showLevelEnd();
            yield return null;
        }
    }

    /// <summary>
    /// Repeats the top-splash check because the player may have opened it during the wait. Only
    /// fuelEmpty, pilotDown and criticalAltitude open the splash, so timeIsOwer reaches this method
    /// without one.
    /// </summary>
    void showLevelEnd()
    {
        if (SplashController.Instance.GetTopSplash() == null || (SplashController.Instance.GetTopSplash() != null
            && SplashController.Instance.GetTopSplash().splashName != SplashController.SplashNames.SplashLevelEnd))
        {
            if (CoreData.gameState == CoreData.GameState.fuelEmpty ||
                CoreData.gameState == CoreData.GameState.pilotDown || CoreData.gameState == CoreData.GameState.criticalAltitude)
            {
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashLevelEnd);

                // Critical altitude clears flight time and stats instead of counting a death. The
                // other two failures increase their own death counters.
                if (CoreData.gameState == CoreData.GameState.criticalAltitude)
                {
                    CoreData.CurrentLevel.flightTime = 0;
                    CarBlackBox.ClearAllStats();
                }else if (CoreData.gameState == CoreData.GameState.fuelEmpty)
                {
                    CoreData.CurrentLevel.totalDeathsByGazoline++;
                }else if (CoreData.gameState == CoreData.GameState.pilotDown)
                {
                    CoreData.CurrentLevel.totalDeathsByPilotDown++;
                }

                // Shrinks the car controls to zero over 0.4 s, then deactivates them through
                // closeUICarControls.
                uiCarControlsTweener = UICarControls.transform.DOScale(0, 0.4f).SetEase(Ease.Linear).OnComplete(closeUICarControls).SetAutoKill();
            }
        }
        needActiveSplashEnd = false;
    }

    void carSpeedChanged()
    {
        // The threshold is inclusive: a speed of exactly 5 counts as slow for the reset button
        // timer.
        guiTimerIsActive = CarBlackBox.exactSpeed <= 5;
    }

    /// <summary>
    /// The shop flag is only recalculated outside active driving. Coins gained during a run show up
    /// at the next balance change or the next Start.
    /// </summary>
    void coinChangedAction()
    {
        if (CoreData.gameState != CoreData.GameState.gameRuning)
        {
            StartCoroutine(calculateMaxShopPurchase());
        }
    }

    void mileageChangedAction(object sender, EventArgs e)
    {
        // Passed by reference so the game mode can compare the new mileage against the stored
        // record baseline and update it.
        CoreData.gameMode.OnMileageChanged(ref oldRecordMileage);
    }

    /// <summary>
    /// A hidden splash consumes the key. Otherwise the build menu goes to the main menu and running
    /// and pause toggle. Every other state ignores Escape.
    /// </summary>
    void androidEscapeButtonClick()
    {
        if (SplashController.Instance.HideTopSplash())//return true, so don't scroll current splash
        {
            return;
        }

        switch (CoreData.gameState)
        {
            case CoreData.GameState.roverBuilderMenu:
                CoreData.gameState = CoreData.GameState.mainMenu;
                break;
            case CoreData.GameState.gameRuning:
                CoreData.gameState = CoreData.GameState.pause;
                break;
            case CoreData.GameState.pause:
                CoreData.gameState = CoreData.GameState.gameRuning;
                break;
        }
    }

    void androidMenuButtonClick()
    {
        setGameOnPause();
    }

    /// <summary>
    /// Only a paused GumblerGame resumes automatically on returning to the foreground. Other modes
    /// stay on their pause splash.
    /// </summary>
    void setGameOnPauseDisable()
    {
        if (CoreData.gameState == CoreData.GameState.pause && CoreData.gameMode == CoreData.GameModes.GumblerGame)
        {
            CoreData.gameState = CoreData.GameState.gameRuning;
        }
    }

    /// <summary>
    /// Acts only in fuelEmpty, gameRuning, pilotDown or startGame, and only when neither the pause
    /// splash nor the level-end splash is on top. A special event outside its StartTime and EndTime
    /// window, in local time, goes to the main menu instead of pausing. Both bounds count as inside
    /// the window.
    /// </summary>
    void setGameOnPause()
    {
        if (MobMediationSDK.GUIActive)
        {
            return;
        }
        if (TutorialMenuSplash.TutorialSplashWasActive)
        {
            return;
        }

        if (CoreData.gameState == CoreData.GameState.fuelEmpty ||
            CoreData.gameState == CoreData.GameState.gameRuning ||
            CoreData.gameState == CoreData.GameState.pilotDown ||
            CoreData.gameState == CoreData.GameState.startGame)
        {
            SplashController.SplashNames splashName = SplashController.Instance.GetTopSplash() != null ?
                SplashController.Instance.GetTopSplash().splashName : SplashController.SplashNames.Null;
            if (splashName != SplashController.SplashNames.SplashPause && splashName != SplashController.SplashNames.SplashLevelEnd)
            {
                if (CoreData.gameMode.Id != CoreData.GameModeId.SpecialEvent)
                {
                    CoreData.gameState = CoreData.GameState.pause;
                }
                else {
                    //if is over set mainMenu
                    var currentTime = DateTime.Now;
                    if (currentTime < CoreData.CurrentLevel.SpecialEvent.StartTime || currentTime > CoreData.CurrentLevel.SpecialEvent.EndTime)
                    {
                        CoreData.gameState = CoreData.GameState.mainMenu;
                    }
                    else
                    {
                        CoreData.gameState = CoreData.GameState.pause;
                    }
                }
            }
        }
    }

    /// <summary>
    /// OnComplete callback of the shrink tween started in showLevelEnd.
    /// </summary>
    void closeUICarControls()
    {
        UICarControls.gameObject.SetActive(false);
    }

    /// <summary>
    /// guiIsActive flips at once, before the 0.8 s fade finishes, so Update switches to the
    /// deactivate timer immediately.
    /// </summary>
    void activateAdditionalGui()
    {
        guiIsActive = true;
        additionalUITweener = BtnReset.gameObject.GetComponent<tk2dSprite>().DOColor(ColorPresets.NORMAL, guiActivateAnimationTime).SetEase(Ease.Linear);
    }

    void deactivateAdditionalGui()
    {
        guiIsActive = false;
        additionalUITweener = BtnReset.gameObject.GetComponent<tk2dSprite>().
            DOColor(ColorPresets.TRANSPARENT, guiActivateAnimationTime).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Shows the button for the first shop special event that has a click handler and whose name is
    /// in the active list. If none matches, the button is hidden.
    /// </summary>
    void enableSpecialEventTimerButton()
    {
        List<string> activeSpecialEventNames = CoreData.ActiveSpecialEvents;

        SpecialEventItem specialEvent = CoreDataShop.SpecialEvents.Find((x) =>
        x.OnSpecialEventTimerButtonClick != null && activeSpecialEventNames.Contains(x.EventName));

        if (specialEvent != null)
        {
            btnSpecialEventTimer.gameObject.SetActive(true);
            btnSpecialEventTimer.SetContent(specialEvent);
        }
        else {
            btnSpecialEventTimer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The game event button is optional. When it is absent, nothing is shown or hidden.
    /// </summary>
    void enableGameEventButton()
    {
        if (btnGameEventTimer != null)
        {
            if (GameEventsData.SomeGameEventIsActive)
            {
                GameEvent e = GameEventsData.ActiveGameEvent;
                btnGameEventTimer.gameObject.SetActive(true);
                btnGameEventTimer.SetContent(e);
            }
            else {
                btnGameEventTimer.gameObject.SetActive(false);
            }
        }
    }

    void setFlagOnShopButton(bool isAvalible)
    {
        if (isAvalible)
        {
            ShopAvalibleFlag.gameObject.SetActive(true);
            // Commit is needed after changing the text so the text mesh is rebuilt with the mark.
            ShopAvalibleFlag.text = "!";
            ShopAvalibleFlag.Commit();
        }
        else
        {
            ShopAvalibleFlag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then recounts the category shop. The shop flag is shown when
    /// either equipment or parts can be bought.
    /// </summary>
    IEnumerator calculateMaxShopPurchase()
    {
        yield return new WaitForEndOfFrame();
        SplashController.Instance.splashCategoryShop.CalculateCount();

        setFlagOnShopButton(SplashController.Instance.splashCategoryShop.equipAvailableCount != 0
            || SplashController.Instance.splashCategoryShop.partsAvailableCount != 0);
    }
}
