/*
 * Runs a Halloween challenge mode in which the challenge index picks the scene, the reward part
 * and the config. Alongside this, it tracks the player's candy balance for sending. Candy sending
 * uses static flags: while the event is active and the mission screen is shown, a balance-change
 * handler marks candy as pending. When the screen closes, pending candy is logged and sent if the
 * game center manager is initialized. Otherwise the send waits for the next ConnectWasSuccess
 * event, whose handler forces it.
 */
using UnityEngine;
using RC.Level;
using RC.CarElement;
using RC.UI;
using RC.DataItem;
using RC.Currency;
using UnityEngine.SceneManagement;
using RC.SDK;

namespace RC
{
	public class GameModeSpecialEvent : GameMode
	{
		/// <summary>
		/// Set by the candy balance handler. Cleared when a send starts or the event is inactive.
		/// </summary>
		private static bool canSendCandy;
		/// <summary>
		/// Holds the current deferred-send state, so the ConnectWasSuccess handler is attached at
		/// most once.
		/// </summary>
		private static bool sendCandyAfterInitCache;

		public GameModeSpecialEvent()
		{
		}

		/// <summary>
		/// Prevents the balance handler from being added twice.
		/// </summary>
		private static bool subscribedTooWatchOutForCandy = false;

		private CoreDataShop.PartType partId = CoreDataShop.PartType.Locked;

		/// <summary>
		/// Stays -1 until ChallengeIndex is set; until then currentLevel is 0.
		/// </summary>
		private int challengeIndex = -1;

		public int ChallengeIndex
		{
			set
			{
				int challengeAmount = CoreDataShop.Halloween2016Challenges.Length;

				// Out-of-range indexes are logged and clamped. With 5 challenges, a value of 7
				// becomes 4 and -1 becomes 0.
				if (value < 0 || value >= challengeAmount)
				{
					Debug.LogErrorFormat("(1e57f0) Error. value:{0}, length:{1}", value, challengeAmount);
					value = Mathf.Clamp(value, 0, challengeAmount - 1);
				}

				challengeIndex = value;

				partId = CoreDataShop.Halloween2016Challenges [value].part;
			}
		}

		private int currentLevel {
			get {
				// One-based level number: index 2 gives level 3 and scene Halloween_3.
				return challengeIndex + 1;
			}
		}

		protected override void init ()
		{
			headerSprite = SplashLevelEnded.HeaderType.challengeComplete;
			savable = false;
			id = CoreData.GameModeId.SpecialEvent;
		}

		protected override void levelCompleteFirstTime (Level.Level.LevelName levelName)
		{
		}

		public override void OnEnable ()
		{
			CoreDataOptions.EveryplayActive = false;
		}

		public override AsyncOperation LoadLevel ()
		{
			// Similar with GTournament.
			return SceneManager.LoadSceneAsync ("Halloween_" + currentLevel, LoadSceneMode.Additive);
		}

		public override string GetLocationName ()
		{
			return currentLevel.ToString();
		}

		public override int GetPartLevel(CoreDataShop.PartType partType)
		{
			return 5;
		}

		public static void WatchOutForCandy ()
		{
			// Subscribes only while the event is active and no handler has been added yet.
			if (!(CoreData.EventActive("Halloween2016") && !subscribedTooWatchOutForCandy)) {
				return;
			}

			canSendCandy = false;
			subscribedTooWatchOutForCandy = true;

			CurrencyManager.GetCurrency (CurrencyType.CANDY).onBalanceChange += onCandyChange;
		}

		public static void SendCandy (bool unsubscribe, bool forceSent = false)
		{
			// An inactive event drops pending and deferred sends, but a forced call still goes on
			// to send.
			if (!CoreData.EventActive("Halloween2016")) {
				canSendCandy = false;
				sendCandyAfterInit = false;
			}

			if (canSendCandy || forceSent) {

				int candyTotal = CurrencyManager.GetCurrency (CurrencyType.CANDY).GetBalance();

				canSendCandy = false;

				Analytics.Instance.LogEventBalanceCandies (candyTotal);

				// When the manager is initialized, this sends now and stores 5 under the gifts
				// key. Otherwise it defers the send until a connection succeeds.
				if (GameCenterManager.WasInit) {
					PlayerPrefs.SetInt ("Halloween2016CanTakeGifts", 5);
					canSendCandy = false;
					sendCandyAfterInit = false;
					HalloweenActivityManager.SendData (candyTotal);
				} else {
					sendCandyAfterInit = true;
				}
			}


			// Removes the balance handler only when asked and only if it was added.
			if (subscribedTooWatchOutForCandy && unsubscribe) {
				subscribedTooWatchOutForCandy = false;
				CurrencyManager.GetCurrency (CurrencyType.CANDY).onBalanceChange -= onCandyChange;
			}
		}

		private static void onCandyChange ()
		{
			canSendCandy = true;
		}

		static void sendCandyAfterInitAction ()
		{
			// The deferred send must be forced, because the pending flag was already cleared when
			// it was deferred. It leaves the balance handler in place.
			SendCandy (false, true);
		}

		static  bool sendCandyAfterInit {
			set {
				// Only a change of value alters the event subscription.
				if (sendCandyAfterInitCache == value) {
					return;
				}

				sendCandyAfterInitCache = value;

				if (value) {
					RC.SDK.GameCenterSDK.ConnectWasSuccess += sendCandyAfterInitAction;
				} else {
					RC.SDK.GameCenterSDK.ConnectWasSuccess -= sendCandyAfterInitAction;
				}
			}
		}

		public override void InitConstructionZone (PartSlot[,] constructionZoneGM, System.Action<PartSlot> slotWasUpdated)
		{
			var roverDataModel = GameMode.Instance.RoverDataModel.
				GetComponent<RoverDataModel> ();

			var buildAreaUIView = GameMode.Instance.BuildAreaUIView.
				GetComponent<BuildAreaUIView> ();

			// Loads the config for the one-based level before the zone is built from it.
			CoreDataLoader.LoadHalloweenChallengeConfig (currentLevel);

			initConstructionZoneByRoverZone (roverDataModel, buildAreaUIView, constructionZoneGM, slotWasUpdated);
		}

		public override void ChallengeMissionOnEnable ()
		{
			Analytics.Instance.LogEventStartChallenge (currentLevel);
			GameMode.Instance.SwitchObjectsTo (1);
			GameMode.Instance.ChallengeMission.LockConstructZoneCollider.size = new Vector3 (
				CameraConfig.CameraZoomFactor * CameraConfig.ScreenWidth / CameraConfig.PixelsPerMeter,
				CameraConfig.CameraZoomFactor * CameraConfig.ScreenHeight / CameraConfig.PixelsPerMeter,
				1f);

			string rewardName = TextPresets.Get (CoreDataShop.AllParts [partId].LocalizationCodeName);
			// Shows progress as the level over the number of challenges, for example '2/5' in
			// place of NUM.
			string day = TextPresets.Get (TextPresets.CHALLENGE_N).Replace (TextPresets.NUM, currentLevel + "/" + CoreDataShop.Halloween2016Challenges.Length);

			var missionStruct = GameMode.Instance.ChallengeMission;
			missionStruct.RewardMesh.setText (TextPresets.Get (TextPresets.REWARD) + " " + rewardName);

			missionStruct.DayMesh.setText (day);
			missionStruct.TaskMesh.setText (TextPresets.Get (TextPresets.COMPLETE_A_COURSE));
			WatchOutForCandy ();
		}

		public override void ChallengeMissionUpdate ()
		{
		}

		public override void ChallengeMissionOnDisable ()
		{
			// Sends any pending candy and stops watching the balance when the mission screen
			// closes.
			SendCandy (true, false);
		}

		public override void TryRunGame ()
		{
			CoreData.gameState = CoreData.GameState.startGame;
		}

		public override void TryRestartGame ()
		{
		}

		public override void Finish ()
		{
			// The challenge ID is saved only after an index has been set.
			if (challengeIndex < 0) {
				Debug.LogErrorFormat ("(6a3e15) Error, challengeIndex:" + challengeIndex);
			} else {
				PlayerPrefs.SetInt ("Halloween2016ChallengeId", challengeIndex);
			}

			Analytics.Instance.LogEventFinishChallenge(currentLevel, CoreData.gameState, CoreData.CurrentLevel.mileage,
				CoreData.CurrentLevel.totalCoinsCollected, CoreData.CurrentLevel.totalFinishLevelCount);
		}

		public override void OnMileageChanged (ref float oldRecordMileage)
		{
		}

		public override string GetLevelNameForShareVideo (int levelId)
		{
			Debug.LogError ("Halloween " + currentLevel);
			return "Halloween " + currentLevel;
		}

		public override void Configurate ()
		{
			GameModeManager.EndLevelStruct endLevelStruct = GameMode.Instance.EndLevel;

			endLevelStruct.FinishNewTimeRecord.gameObject.SetActive (false);
			endLevelStruct.FinishSmallTimeFrame.gameObject.SetActive (false);
			endLevelStruct.FinishBigTimeFrame.gameObject.SetActive (false);

			endLevelStruct.FinishRecordTimeTr.gameObject.SetActive (true);

			tk2dTextMesh FinishCompleteHint = endLevelStruct.FinishCompleteHint;
			FinishCompleteHint.inlineStyling = true;
			FinishCompleteHint.color = ColorPresets.NORMAL;
			// The hint joins the REWARD text and the reward part's localization name through the
			// format template.
			FinishCompleteHint.text = TextPresets.GetFormat ("^CFFE702FF{0}{1}", 
				TextPresets.REWARD,
				CoreDataShop.AllParts[partId].LocalizationCodeName);
			FinishCompleteHint.Commit ();
			SplashController.Instance.splashFinish.needEnableHintAnimation = true;
		}

		public override void LevelEnd ()
		{
			base.LevelEnd ();
			Analytics.Instance.LogEventFinishChallenge(currentLevel, CoreData.gameState, CoreData.CurrentLevel.mileage,
				CoreData.CurrentLevel.totalCoinsCollected, CoreData.CurrentLevel.totalFinishLevelCount);
		}

		public override void SplashLevelEndedClick ()
		{
			// A finish returns to the main menu. Any other ending restarts the challenge.
			if (CoreData.gameState == CoreData.GameState.finish) {
				CoreData.gameState = CoreData.GameState.mainMenu;
			} else {
				CoreData.gameState = CoreData.GameState.restart;
			}
		}

		public override void SplashLevelEndedSetUI (LevelEndedUIElements ui)
		{
			ui.NewRecordSprite.gameObject.SetActive (false);
			// Shows the level's coins with a leading plus sign.
			ui.CoinsMesh.setText ("+" + TextFormatter.FormatNumber (CoreData.CurrentLevel.Coin));
			ui.SpecialObjTr = ui.RecordTr;
			ui.StandartConfigure ((int)CoreData.CurrentLevel.mileage);
		}
	}

}
