/*
 * Window shown when daily lives run out: the player either pays coins or watches a rewarded video,
 * and either way the Moon mode's challenge gains LIFE_BUY_COUNT attempts and the game starts.
 * Awake caches the instance and hides the object. OnEnable subscribes the button and new-day
 * handlers, lays out the buttons by video availability and refreshes the price, and OnDisable
 * unsubscribes them. Video callbacks are added only when an ad is shown and each removes itself
 * after it runs.
 */
using RC.Currency;
using RC.SDK;
using RC.MiniGame;
using UnityEngine;

namespace RC.UI
{
		public class NoDailyLivesMessage : BaseWindow
		{
				[SerializeField]
				private SimpleBtn btnWatchVideo;
				[SerializeField]
				private SimpleBtn btnPayCoins;
				[SerializeField]
				private tk2dTextMesh coinsTextMesh;
				[SerializeField]
				private tk2dTextMesh countLifeMesh;
				/// <summary>
				/// The pay button's laid-out position, saved in Awake so it can be restored after
				/// being centred.
				/// </summary>
				private Vector3 payCoinsPosition;

				private static NoDailyLivesMessage instanceCache;
				private NoDailyLivesMessage()
				{
				}

				public static NoDailyLivesMessage instance
				{
						get
						{
								return instanceCache;
						}
				}

				protected override void Awake()
				{
						base.Awake();
						payCoinsPosition = btnPayCoins.transform.localPosition;
						// Only the first instance is cached; later copies still hide themselves.
						if (instanceCache == null)
						{
								instanceCache = gameObject.GetComponent<NoDailyLivesMessage>();
						}

						// Starts hidden; ShowMessage opens it through OpenSplash.
						gameObject.SetActive(false);
				}
				protected override void OnEnable()
				{
						base.OnEnable();
						btnPayCoins.OnButtonClick += clickPayCoinsAction;
						btnWatchVideo.OnButtonClick += clickWatchVideoAction;
						// Keeps the price text current if a new day starts while the window is
						// open.
						GlobalTimeCounter.NewDayHasCome += updateView;

						// With no video the watch button is hidden and the pay button moved to x =
						// 0 to centre it; otherwise the saved position comes back.
						if (!MobMediationSDK.IsRewardedVideoAvalible())
						{
								btnWatchVideo.gameObject.SetActive(false);
								btnPayCoins.transform.localPosition = new Vector3(0, btnPayCoins.transform.localPosition.y, btnPayCoins.transform.localPosition.z);
						}
						else
						{
								btnWatchVideo.gameObject.SetActive(true);
								btnPayCoins.transform.localPosition = payCoinsPosition;
						}
						
						updateView();
				}

				protected override void OnDisable()
				{
						base.OnDisable();
						btnPayCoins.OnButtonClick -= clickPayCoinsAction;
						btnWatchVideo.OnButtonClick -= clickWatchVideoAction;
						GlobalTimeCounter.NewDayHasCome -= updateView;

				}

				void clickWatchVideoAction(object sender)
				{
						Debug.Log("ShowAd zoneIDdailyLives");
						ShowAd();
				}

				void clickPayCoinsAction(object sender)
				{
						// The price covers the whole pack: 20 coins per life with a pack of 3
						// costs 60.
						if (CurrencyManager.CanBuy(ChallengeData.DailyLivePrice * ChallengeData.LIFE_BUY_COUNT, CurrencyType.COINS))
						{
								CurrencyManager.Buy(ChallengeData.DailyLivePrice * ChallengeData.LIFE_BUY_COUNT, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.buy_daily_lives);
								ChallengeData.TodayLiveBoughtCount++;
								ChallengeData challenge = CoreData.GameModes.Moon.ChallengeData;
								challenge.Attempts = challenge.Attempts + ChallengeData.LIFE_BUY_COUNT;
								CloseSplash();
								CoreData.gameState = CoreData.GameState.startGame;
						}
						else
						{
								// Without enough coins, a message box is shown with the full pack
								// price and no attempts are added.
								MessageBox.instance.showMessageBox(ChallengeData.DailyLivePrice * ChallengeData.LIFE_BUY_COUNT);
						}
				}

				public void ShowMessage()
				{
						OpenSplash();
				}

				private void updateView()
				{
						coinsTextMesh.text = TextFormatter.FormatCoins(ChallengeData.DailyLivePrice * ChallengeData.LIFE_BUY_COUNT);
						countLifeMesh.text = "+" + ChallengeData.LIFE_BUY_COUNT;
				}


				private void ShowAd()
				{
						if (MobMediationSDK.IsRewardedVideoAvalible())
						{
								Debug.Log("RC NoDailyLivesMessage: ShowAd");

								// Subscribed just before showing, so only videos started from this
								// window reach these handlers.
								MobMediationSDK.OnAdRewardedVideoStarted += onAdRewardedVideoStarted;
								MobMediationSDK.OnAdRewardedVideoResult += onAdRewardedVideoResult;

								MobMediationSDK.ShowRewardedVideo(splashName.ToString());
						}
				}

				private void onAdRewardedVideoStarted()
				{
						Debug.Log("RC NoDailyLivesMessage: onAdRewardedVideoStarted");

						// The window closes when the video starts, not when it ends.
						this.CloseSplash();
						MobMediationSDK.OnAdRewardedVideoStarted -= onAdRewardedVideoStarted;

				}

				private void onAdRewardedVideoResult(bool success)
				{
						Debug.Log("RC NoDailyLivesMessage: onAdRewardedVideoFinished " + success);
						// Attempts are granted only on success, but the handler is removed either
						// way so it does not stay attached.
						if (success)
						{
								ChallengeData challenge = CoreData.GameModes.Moon.ChallengeData;
								challenge.Attempts = challenge.Attempts + ChallengeData.LIFE_BUY_COUNT;
								CoreData.gameState = CoreData.GameState.startGame;
								Analytics.Instance.LogEventFinishWatchAd(this.splashName.ToString(), "rewarded", "daily_life", ChallengeData.LIFE_BUY_COUNT);
						}

						MobMediationSDK.OnAdRewardedVideoResult -= onAdRewardedVideoResult;
				}
		}
}
