/*
 * Shows the level-failure splash. On enable it snapshots the game state into a header choice,
 * decides at random whether the checkpoint button asks for a rewarded ad or for coins, and
 * subscribes to button, ad-result and reward-amount events that OnDisable removes again. The
 * startAnimationPlay coroutine reveals the hidden elements one after another and sets
 * buttonIsActive only at the end. A rewarded-video result goes to completeAction, which uses the
 * snapshot state and the checkpoint-ad flag to choose a checkpoint restart, a refuel or a coin
 * reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC.Currency;
using RC.SDK;
using UnityEngine;

namespace RC.UI {
  public class SplashLevelEnd : SplashLevelEnded {
    [SerializeField]
    private tk2dUIItem btnWatchVideo;

    [SerializeField]
    private Transform failureReasonSpriteTr;

    [SerializeField]
    private Transform failureReasonHintTr;

    [SerializeField]
    private Transform recordTimeTr;

    [SerializeField]
    private Transform watchVideoBtnTr;

    [SerializeField]
    private tk2dTextMesh failureReasonHint;

    [SerializeField]
    private tk2dTextMesh getFreeCoinsText;

    [SerializeField]
    private tk2dTextMesh checkPointPriceTextmesh;

    [SerializeField]
    private tk2dTextMesh checkPointDescriptionTextmesh;

    [SerializeField]
    private SimpleBtn checkPointBtn;

    [SerializeField]
    private SimpleBtn btnWatchLevelReplays;

    private bool showAdForCheckpoint;
    private bool showAdForCheckpointWasClicked;

    private CoreData.GameState spashGameState;

    public static event CheckPoint.CheckPointAction OnCheckpointStartLoading;

    protected override void OnDestroy() {
      base.OnDestroy();
    }

    protected override void Start() {
      base.Start();
    }

    protected override void OnEnable() {

      // Must run before UpdateCheckpointButtonState, which labels the button from
      // showAdForCheckpoint. It also clears the click flag left from a previous showing.
      CheckAdVideoCheckpointProbability();

      checkPointBtn.OnButtonClick += checkPointButtonClick;
      btnWatchVideo.OnClick += watchVideoBtnClick;
      btnWatchLevelReplays.OnButtonClick += btnVatchLevelReplaysClick;
      MobMediationSDK.OnAdRewardedVideoResult += onAdRewardedVideoResult;
      CoreDataShop.Purchases[CoreDataShop.PurchaseType.WATCH_VIDEO].onUpdate += videoAwardChanged;

      // Sets spashGameState, which the watch-video click, the animation and completeAction read
      // later.
      SetFailureReasonSprite();

      CoreData.gameMode.LevelEnd();

      UpdateCheckpointButtonState();

      base.OnEnable();

      if(CoreData.gameMode.Id == CoreData.GameModeId.Normal) {
        KiipSDK.SaveMoment(KiipSDK.race_complete, splashName.ToString());
      }

      // play audio FX
      AudioManager.PlayFx(AudioManager.ClipNameID.UI_LevelEndFail);
    }

    protected override void OnDisable() {
      base.OnDisable();

      checkPointBtn.OnButtonClick -= checkPointButtonClick;
      btnWatchVideo.OnClick -= watchVideoBtnClick;
      btnWatchLevelReplays.OnButtonClick -= btnVatchLevelReplaysClick;
      MobMediationSDK.OnAdRewardedVideoResult -= onAdRewardedVideoResult;
      CoreDataShop.Purchases[CoreDataShop.PurchaseType.WATCH_VIDEO].onUpdate -= videoAwardChanged;
    }

    /// <summary>
    /// Records the header sprite's laid-out position so the animation can start it lower and move
    /// it back there.
    /// </summary>
    protected override void savePositionOfElement() { base.savePositionOfElement(); headerSpriteLocalPosition = failureReasonSpriteTr.transform.localPosition; }

    protected override void setStartElementState() {
      base.setStartElementState();
      failureReasonSpriteTr.gameObject.SetActive(false);
      failureReasonHintTr.gameObject.SetActive(false);
      recordTimeTr.gameObject.SetActive(false);
      watchVideoBtnTr.gameObject.SetActive(false);
      getFreeCoinsText.gameObject.SetActive(false);
      btnWatchLevelReplays.gameObject.SetActive(false);
    }

    private IEnumerator startAnimationPlay() {
      yield return null;
      mdlfadeSlicedSprite.gameObject.SetActive(true);
      // Starts the header half a screen height below centre, in world units. With a 1080-pixel
      // screen, zoom 1 and 100 pixels per metre, y is -5.4.
      failureReasonSpriteTr.localPosition =
        new Vector3(headerSpriteLocalPosition.x, -(CameraConfig.ScreenHeight / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter)) / 2.0f, headerSpriteLocalPosition.z);
      failureReasonSpriteTr.localScale = ScalePresets.ZOOM_0_5;
      failureReasonSpriteTr.gameObject.SetActive(true);
      // Each tween is followed by a wait of its own length, so the steps play strictly in
      // sequence: scale from 0.5 to 1.5, back to 1.0, then slide up while the fade sprite fades in
      // from transparent.
      failureReasonSpriteTr.DOScale(1.5f, 0.1f).SetEase(Ease.Linear);
      yield return new WaitForSeconds(0.1f);
      failureReasonSpriteTr.DOScale(1.0f, 0.2f).SetEase(Ease.Linear);
      yield return new WaitForSeconds(0.2f);
      fadeSlicedSprite.gameObject.SetActive(true);
      failureReasonSpriteTr.DOLocalMove(headerSpriteLocalPosition, 0.3f).SetEase(Ease.Linear);
      fadeSlicedSprite.DOColor(ColorPresets.TRANSPARENT, 0.3f).SetEase(Ease.Linear).From();
      yield return new WaitForSeconds(0.3f);

      var recordTimeTrSpecial = recordTimeTr;
      recordTimeTrSpecial.gameObject.SetActive(true);
      recordTimeTrSpecial.DOScale(0, 0.2f).SetEase(Ease.Linear).From();
      yield return new WaitForSeconds(0.2f);

      // The coin line and its 0.2 s wait are skipped when its text is empty.
      if (!UiElements.CoinsMesh.text.Equals(String.Empty)) {
        UiElements.CoinsTr.gameObject.SetActive(true);
        UiElements.CoinsTr.DOScale(0, 0.2f).SetEase(Ease.Linear).From();
        yield return new WaitForSeconds(0.2f);
      }

      UiElements.RecordTr.gameObject.SetActive(true);
      UiElements.RecordTr.DOScale(0, 0.2f).SetEase(Ease.Linear).From();
      yield return new WaitForSeconds(0.2f);

      lowerCenterAnchor.gameObject.SetActive(true);
      lowerCenterAnchor.DOScale(0, 0.2f).SetEase(Ease.Linear).From();
      yield return new WaitForSeconds(0.2f);

      failureReasonHintTr.gameObject.SetActive(true);
      failureReasonHint.DOColor(ColorPresets.TRANSPARENT, 0.2f).SetEase(Ease.Linear).From();
      yield return new WaitForSeconds(0.2f);

      btnWatchLevelReplays.gameObject.SetActive(CoreData.gameMode.WatchReplayBtnInSplashLevelEnded);

      // The watch-video offer needs three things: the game mode's consent for this state, no video
      // yet used on this level (completeAction sets that flag), and a state other than timeIsOwer.
      // The button slides in from x equal to one screen width in world units.
      if(CoreData.gameMode.WatchAdsBtnInSplashLevelEnded(spashGameState) && !CoreData.CurrentLevel.alreadyActiveVideo && spashGameState != CoreData.GameState.timeIsOwer) {
        watchVideoBtnTr.gameObject.SetActive(true);
        watchVideoBtnTr.DOLocalMove(
          new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), watchVideoBtnTr.localPosition.y, watchVideoBtnTr.localPosition.z), 0.2f).From();
        yield return new WaitForSeconds(0.2f);

        getFreeCoinsText.gameObject.SetActive(true);
        getFreeCoinsText.DOColor(ColorPresets.TRANSPARENT, 0.2f).From();
        yield return new WaitForSeconds(0.2f);
      }
      
      // Recording is paused, and buttonIsActive is set last so that watchVideoBtnClick ignores
      // clicks until the whole sequence has played.
      EveryplaySDK.PauseRecording();

      // button state is active
      buttonIsActive = true;
    }
    // int value is id to string contant in TextPresets.
    private void SetFailureReasonSprite() {
      int header;
      // The state is copied now because CoreData.gameState can change before the ad finishes, and
      // completeAction compares the two.
      spashGameState = CoreData.gameState;
      switch(spashGameState) {
          case CoreData.GameState.pilotDown:
              header = 72;
          break;
          case CoreData.GameState.fuelEmpty:
              header = 73;
          break;

          case CoreData.GameState.timeIsOwer:
              header = 69;
          break;

          // Any other state gets the same header as pilotDown.
          default:
              header = 72;
          break;
      }

      CoreData.gameMode.FailureReason(failureReasonHint, getFreeCoinsText );
      HeaderSprite.SetSprite(header);
    }

    /// <summary>
    /// on click button watch replaye. Open URL web browser by Everyplay. 
    /// </summary>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    private void btnVatchLevelReplaysClick(object sender) {
      // TextPresets.TEXT in the URL template is replaced by the share name, or by an empty string
      // when no level is current.
      string str = CoreData.CurrentLevel != null ? CoreData.gameMode.GetLevelNameForShareVideo(CoreData.CurrentLevel.levelID) : string.Empty;
      Application.OpenURL( URLPresets.EveryplayLevelRequest.Replace(TextPresets.TEXT , str));
      Analytics.Instance.LogEventWatchReplay(splashName.ToString());
    }

    // for btnWatchVideo
    private void watchVideoBtnClick() {

      if (!buttonIsActive) {
        return;
      }

      // Both branches show the same rewarded video, and nothing happens when no video is
      // available. What the player gets is decided later in completeAction from spashGameState.
      if (spashGameState == CoreData.GameState.fuelEmpty) {
        if (MobMediationSDK.IsRewardedVideoAvalible()) {
          Debug.Log("ShowAd zoneIDfuel");
          ShowAd();
        }
      } else {
        if (MobMediationSDK.IsRewardedVideoAvalible()) {
          Debug.Log("ShowAd zoneIDcoins");
          ShowAd();
        }
      }
    }

    private void videoAwardChanged(object sender, EventArgs e) {
      if(getFreeCoinsText.gameObject.activeSelf) {
        getFreeCoinsText.text = CoreData.GetVideoViewBonus() + " " + TextPresets.Get(TextPresets.GET_FREE_COINS);
        getFreeCoinsText.Commit();
      }
    }

    protected void checkPointButtonClick(object sender) {
      // A subscriber to OnCheckpointStartLoading is required because ResetAllParams invokes the
      // event without a null check.
      if (CheckPoint.LastTakenCheckpoint != null && OnCheckpointStartLoading != null) {
        if(!showAdForCheckpoint) {
          if (CurrencyManager.CanBuy(CheckPoint.LastTakenCheckpoint.PriceOfCheckpoint(), CurrencyType.COINS)) {
            // The state is switched to restartFromCheckpoint before the coins are taken. If the
            // player cannot afford the price, a message box shows the needed amount instead.
            CoreData.gameState = CoreData.GameState.restartFromCheckpoint;
            CurrencyManager.Buy(CheckPoint.LastTakenCheckpoint.PriceOfCheckpoint(), CurrencyType.COINS,
              CurrencyManager.REASON_OF_CHANGE.buy_checkpoint);
            ResetAllParams();
          } else {
            MessageBox.instance.showMessageBox(new CurrencyItem(CheckPoint.LastTakenCheckpoint.PriceOfCheckpoint(), CurrencyType.COINS));
          }
        } else {
          // The flag is set before the availability check so that completeAction takes the
          // checkpoint branch when the video result arrives.
          showAdForCheckpointWasClicked = true;
          if (MobMediationSDK.IsRewardedVideoAvalible()) {
            Debug.Log("ShowAd zoneIDcheckpoint");
            ShowAd();
          }
        }
      }
    }

    private void ShowAd() {
      Debug.Log("ShowRewardedVideo");
      MobMediationSDK.ShowRewardedVideo(splashName.ToString());
    }

    private void onAdRewardedVideoResult(bool success) {
      // The handler is attached to a static SDK event, so it reacts to any rewarded-video result
      // while this splash is enabled. A failure only logs.
      if (success) {
        completeAction(success);
      } else {
        Debug.Log("RC LevelEnd: RewardedVideo failed");
      }

      // Whether the video succeeded or failed, the offer is hidden and the controller's
      // needActiveSplashEnd flag is cleared.
      watchVideoBtnTr.gameObject.SetActive(false);
      getFreeCoinsText.gameObject.SetActive(false);

      GameController.needActiveSplashEnd = false;

      Debug.Log("RewardedVideo complete");
    }

    private void UpdateCheckpointButtonState() {
      if (CheckPoint.LastTakenCheckpoint != null) {
        checkPointContainer.gameObject.SetActive(true);
        if(showAdForCheckpoint) {
          checkPointPriceTextmesh.text = TextPresets.Get(TextPresets.Watch_AD);
        } else {
          checkPointPriceTextmesh.text = CheckPoint.LastTakenCheckpoint.PriceOfCheckpoint().ToString() + TextPresets.COINS;
        }
        checkPointDescriptionTextmesh.text = TextPresets.Get(TextPresets.CHECKPOINT_DESCRIPTION);
      } else {
        checkPointContainer.gameObject.SetActive(false);
      }
    }

    private void CheckAdVideoCheckpointProbability() {
      showAdForCheckpoint = false;
      showAdForCheckpointWasClicked = false;
      // Random.Range with int arguments excludes the upper bound, giving 1 to 99. With
      // AdVideoCheckpointProb at 30, values 30 to 99 (70 of 99) switch the checkpoint to an ad,
      // but only if a video is available now.
      int randomValue = UnityEngine.Random.Range(1, 100);
      if(randomValue >= CoreDataSocial.AdVideoCheckpointProb && MobMediationSDK.IsRewardedVideoAvalible()) {
        showAdForCheckpoint = true;
      }
    }

    private void ResetAllParams () {
      // Listeners are told first, before any level values are restored.
      OnCheckpointStartLoading(CheckPoint.LastTakenCheckpoint);

      // The checkpoint's x is turned into an integer distance by truncating division; for example,
      // 25.9 with a coefficient of 2 gives 12.
      int metr = (int)(CheckPoint.LastTakenCheckpoint.transform.localPosition.x / CarBlackBox.METRIC_COEFF);

      Analytics.Instance.LogEventCheckpointUse(CoreData.CurrentLevel.levelID, CheckPoint.LastTakenCheckpoint.name, metr, 
        CheckPoint.LastTakenCheckpoint.countOfTry);

      CoreData.CurrentLevel.energy = CheckPoint.LastTakenCheckpoint.checkpointSettings.energy;
      CoreData.CurrentLevel.energyLimit = CheckPoint.LastTakenCheckpoint.checkpointSettings.energyLimit;
      CoreData.CurrentLevel.energyRealLimit = CheckPoint.LastTakenCheckpoint.checkpointSettings.energyRealLimit;
      CoreData.CurrentLevel.turboIsActivated = CheckPoint.LastTakenCheckpoint.checkpointSettings.turboIsActivated;
      CoreData.CurrentLevel.anyPartWasBroken = CheckPoint.LastTakenCheckpoint.checkpointSettings.anyPartWasBroken;

      // The saved roof state is stored globally and applied to the first cabin part found; the
      // loop stops after it.
      RoofJoint.EnableRoofJoint = CheckPoint.LastTakenCheckpoint.checkpointSettings.cabinRoofIsAlive;
      foreach (var rPart in RoverImpact.AllRoverParts)
      {
          if (rPart.Info.Type == CoreDataShop.PartType.cabin)
          {
              CarElement.PartSPrCabin pcabin = rPart.GetComponent<CarElement.PartSPrCabin>();

              pcabin.roofJoint.SwitchRoof(RoofJoint.EnableRoofJoint);
              
              break;
          }
      }


                  
      // Flight time and coins start from zero again, while mileage, progress and distance below
      // are restored from the checkpoint.
      CoreData.CurrentLevel.flightTime = 0;
      CoreData.CurrentLevel.Coin = 0;

      CarBlackBox.ClearAllStats();
      CarBlackBox.ResetPrevCabinPosition();


      BaseLoot.ActivateLootsOfType(BaseLoot.LootType.Battary);

      CoreData.CurrentLevel.mileage = CheckPoint.LastTakenCheckpoint.checkpointSettings.mileage;
      CoreData.CurrentLevel.progress = CheckPoint.LastTakenCheckpoint.checkpointSettings.progress;
      CoreData.CurrentLevel.totalDistanceTravelled = CheckPoint.LastTakenCheckpoint.checkpointSettings.totalDistanceTravelled;


      List<double> tempList = new List<double>();

      // Keeps only the time points recorded up to the checkpoint: an index of 3 keeps entries 0, 1
      // and 2, so the current list needs at least that many.
      for (int i = 0; i < CheckPoint.LastTakenCheckpoint.checkpointSettings.lastTimePointIndex; i++) {
        tempList.Add(CoreData.CurrentLevel.RealTimePoint[i]);
      }
        
      CoreData.CurrentLevel.RealTimePoint = tempList;

      // Copies the saved counts into a new dictionary so that later changes do not alter the
      // checkpoint snapshot.
      RoverImpact.countOfActivePart = new Dictionary<CoreDataShop.PartType, int>(RoverImpact.checkPointSavedcountOfActivePart);

      // With a turbine still counted and turbo not yet activated at the checkpoint, the jet button
      // returns to Normal.
      if (RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.turbine) > 0 && !CoreData.CurrentLevel.turboIsActivated) {
        CarController.btnJetState = CarController.BtnJetState.Normal;
      }
      CoreData.gameMode.ReturnToGame();
      CoreData.CurrentLevel.CountOfUsingCheckpoint ++;

      CloseSplash();

      // Any running recording is stopped before a new one is started.
      if (EveryplaySDK.VideoBufferIsActive) {
        EveryplaySDK.StopRecording();
      }
      EveryplaySDK.StartRecording();
    }

    private void completeAction(bool success) {
      // The checkpoint branch takes priority and clears its flag first, so a later video result
      // cannot restart from the checkpoint again.
      if(showAdForCheckpointWasClicked) {
        showAdForCheckpointWasClicked = false;
        Debug.Log("RC LevelEnd: Video for checkpoint was finished.");
        ResetAllParams();
        Analytics.Instance.LogEventFinishWatchAd(splashName.ToString(), "rewarded", "checkpoint", 0);
      } else {
        if (spashGameState == CoreData.GameState.fuelEmpty) {
          Debug.Log("RC LevelEnd: Video for fuel was finished.");
          CloseSplash();
          // A refuel fills energy to energyRealLimit and removes this failure from the fuel-death
          // count.
          CoreData.CurrentLevel.energy = CoreData.CurrentLevel.energyRealLimit;
          CoreData.CurrentLevel.countOfRefuel++;
          CoreData.CurrentLevel.totalDeathsByGazoline--;
          // The live state decides what follows. If the rover is still out of fuel, play resumes;
          // a pilot-down or critical-altitude state that arrived in the meantime reopens the
          // level-end splash through the controller's coroutine.
          if(CoreData.gameState == CoreData.GameState.fuelEmpty) {
            CoreData.gameState = CoreData.GameState.returnToGame;
          } else if(CoreData.gameState == CoreData.GameState.pilotDown || CoreData.gameState == CoreData.GameState.criticalAltitude) {
            GameController.Instance.StartCoroutine("showSplashLevelEnd");
          }
          Analytics.Instance.LogEventFinishWatchAd(splashName.ToString(), "rewarded", "refuel", 0);
        } else {
          int reward = CoreData.GetVideoViewBonus();
          // Unity's equality treats a destroyed component as null, so the log reads name only
          // while this object still exists.
          if(this != null) {
            Debug.Log("RC LevelEnd: Awarded " + reward + " " + name);
          }
          CoreData.TodayAdViewsCount++;
          CurrencyManager.AddMoney(reward, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.rewarded_video_level_end);
          Analytics.Instance.LogEventFinishWatchAd(splashName.ToString(), "rewarded", CurrencyType.COINS.ToString(), reward);
        }
        // Set for the fuel and coin rewards but not for the checkpoint one; it hides the
        // watch-video offer in later animations on this level.
        CoreData.CurrentLevel.alreadyActiveVideo = true;
      }
    }
  }
}
