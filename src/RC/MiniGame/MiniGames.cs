/*
 * Runs a roulette mini-game page through a status state machine. A lever pull starts a spin, a
 * rotation tween ends by showing the result, and closing the result returns to Start. The spin
 * count lives in CoreData.SpinsAvailable, and every change to it re-evaluates the state and the
 * buy button. Free spins are granted from server time through SpinTime, capped at MaxCountOfSpins,
 * while a countdown shows the wait for the next one. When no spins are left, the button offers a
 * rewarded video, a purchase, or a sold-out notice. Event subscriptions are added in OnEnable and
 * removed in OnDisable, which also forces the Unavailable state.
 */
using System;
using RC.DataItem.Purchase;
using DG.Tweening;
using TORDATOR;
using RC.SDK;
using UnityEngine;

namespace RC.MiniGame
{
	public class MiniGames : MonoBehaviour
	{
		private const string MINI_GAME_LOG_CODE = "3f3bfe";
		/// <summary>
		/// Cap for spins granted by time; purchases, ad rewards and the first-launch gift go
		/// through other paths.
		/// </summary>
		public static int MaxCountOfSpins = 3;
		private const int LIGHT_OFF_SPRITE_ID = 105;

		[Header("BuyButton")]
		[SerializeField] Transform buyButtonCotainer;
		[SerializeField] ShadowTextMesh buyButtonTitleText;
		[SerializeField] ShadowTextMesh buyButtonText;
		[SerializeField] UI.SimpleBtn buyButton;
		[SerializeField] GameObject soldOutButton;
		
		[Header("BackButton")]
		[SerializeField] private CustomizerAction backButton;
		[SerializeField] private AnimationCurve backButtonAnimation;
		[SerializeField] private  float backButtonAnimationDuration;

		[Header("Roulette")] 
		[SerializeField] Transform spinningPart;
		[SerializeField] private AnimationCurve spinningAnimationCurve = AnimationCurve.Linear(0,0,1,1);
		[SerializeField] tk2dTextMesh countOfSpinsText;
		[SerializeField] LampsContainer lampsAroundSpinsCount;
		[SerializeField] private Lever lever;

		[SerializeField] LampsContainer arrowIndicators;
		
		[Header("Other")]
		[SerializeField] RouletteResult rouletteResult;
		[SerializeField] private TORDATOR.Page page;

		[Header("FreeSpin Timer")]
		[SerializeField] GameObject freeSpinTimerContainer;
		[SerializeField] tk2dBaseSprite freeSpinTimerIcon;
		[SerializeField] tk2dTextMesh freeSpinTimerText;
		
		private float normalLampsSpeed = 2;
		private float fastLampSpeed = 0.3f;

		private Statuses statusCache = Statuses.Unavailable;	
		private ButtonStatus buttonStatusCache = ButtonStatus.Nothing;
		private bool showBackButtonCache = true;
		private int adWatchesForSpinsAvailableCache = -1;
		private float timer;
		/// <summary>
		/// Static, so the sold-out state outlives the page object; it is set when a purchase starts
		/// and cleared by resetBuyButton.
		/// </summary>
		private static bool soldOut;
		
		private float nextFreeSpinInCache = -1;

		private Tween spinningAnimationCache;
		private Tween backButtonTweenCache;
		private Tween buyButtonTweenCache;
		private bool freeSpinTimerEnableCache;
		
		/// <summary>
		/// Assigning a new value runs its entry actions, and an equal value is ignored. Start
		/// reassigns the property itself, so it resolves at once to Ready or Unavailable and never
		/// stays in Start.
		/// </summary>
		Statuses status
		{
			get
			{
				return statusCache;
			}
			set
			{
				if (value == statusCache)
				{
					return;
				}
				
				Statuses lastStatus = statusCache;
				statusCache = value;
				Debug.LogFormat("({0}-6ba19d) Change status of roulette frome {1} to {2} ", MINI_GAME_LOG_CODE, lastStatus.ToString(), statusCache.ToString());

				switch (statusCache)
				{
					case Statuses.Start:
						showBackButton = true;
						if (CoreData.SpinsAvailable > 0)
						{
							status = Statuses.Ready;
						}
						else
						{
							status = Statuses.Unavailable;
						}
						// Runs after the nested assignment, so the button is chosen from the
						// resolved Ready or Unavailable state.
						updateBuyButton();
						break;
					case Statuses.Unavailable:
						page.LockBack = false;
						// Inactive objects get their arrows killed outright instead of being left
						// to finish their loop.
						if(gameObject.activeInHierarchy)
							arrowIndicators.FinishLoopAnimation();
						else
							arrowIndicators.KillAnimation();
						
						lampsAroundSpinsCount.KillAnimation().SetAllBySpriteId(LIGHT_OFF_SPRITE_ID);
						lever.SetEnable(false); 
						spinningAnimation = null;
						break;
					case Statuses.Ready:
						showBackButton = true;
						lampsAroundSpinsCount.ResetLooping().StartLoopAnimation().SetDuration(normalLampsSpeed);
						arrowIndicators.ResetLooping().StartLoopAnimation().SetDuration(1);
						lever.SetEnable(true);
						// Hides the back button as soon as the lever is lifted, before the pull
						// commits the spin.
						lever.OnUp = (() => showBackButton = false);
						lever.OnPull = (() => status = Statuses.Spin);
						break;
					case Statuses.Spin:
						showBackButton = false;
						// Picks and generates the prize first, so CurrentSectorAngle below already
						// points at the winning sector.
						Sectors.FindeNewSector();
						lever.OnPull = null;
						lampsAroundSpinsCount.SetDuration(fastLampSpeed);
						arrowIndicators.FinishLoopAnimation().SetDuration(fastLampSpeed);
						// -1800 is five full turns backwards, offset by the sector angle; for
						// sector 4 (90 degrees) the target is -1710, reached in 3 seconds with
						// FastBeyond360 keeping the full turns.
						spinningAnimation = spinningPart.DOLocalRotate(Vector3.forward * (-1800 + Sectors.CurrentSectorAngle), 3, RotateMode.FastBeyond360)
							.SetEase(Ease.InOutCubic)
							.SetEase(spinningAnimationCurve)
							.OnComplete(() => { status = Statuses.ShowResult; });
						// The spin is paid for at its start; because status is now Spin,
						// onSpinsAvailableChanged leaves the state alone.
						--CoreData.SpinsAvailable;
						break;
					case Statuses.ShowResult:
						showBackButton = false;
						lever.OnPull = null;
						lampsAroundSpinsCount.StartBlinkAnimation();
						// The handler removes itself after firing, so repeated results do not
						// stack up Start transitions.
						rouletteResult.OnComplete += () => { status = Statuses.Start; rouletteResult.OnComplete = null; };
						rouletteResult.Show();
						break;
				}
			}
		}

		/// <summary>
		/// Assigning a value first detaches the click handler of the old value and then attaches
		/// the new one, so buySpin and watchAd are never subscribed together or twice.
		/// </summary>
		ButtonStatus buttonStatus
		{
			get
			{
				return buttonStatusCache;
			}
			set
			{
				if (buttonStatusCache == value)
				{
					return;
				}

				ButtonStatus lastStatus = buttonStatusCache;
				buttonStatusCache = value;
				Debug.LogFormat("({0}-9479cb) Change status of button frome {1} to {2} ", MINI_GAME_LOG_CODE, lastStatus.ToString(), buttonStatusCache.ToString());
				
				switch (lastStatus)
				{
					case ButtonStatus.Buy:
						buyButton.OnButtonClick -= buySpin;
						break;
					case ButtonStatus.WatchAd:
						buyButton.OnButtonClick -= watchAd;
						break;
				}

				bool hasButton = false;
				
				// The title and sold-out button are hidden by default and shown only by the case
				// that needs them.
				buyButtonTitleText.gameObject.SetActive(false);
				soldOutButton.gameObject.SetActive(false);
				
				switch (buttonStatusCache)
				{
					case ButtonStatus.Buy:
						buyButtonTitleText.gameObject.SetActive(true);
						buyButtonTitleText.setText(TextPresets.Get(TextPresets.Buy_spins));
						hasButton = true;
						buyButtonText.setText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.SPINSPACK1));
						buyButton.OnButtonClick += buySpin;
						break;
					case ButtonStatus.WatchAd:
						buyButtonTitleText.gameObject.SetActive(true);
						buyButtonTitleText.setText(TextPresets.Get(TextPresets.ROULETTE_ONE_MORE_TIME));
						hasButton = true;
						buyButtonText.setText(TextPresets.Get(TextPresets.WATCH_VIDEO));
						buyButton.OnButtonClick += watchAd;
						break;
					case ButtonStatus.SoldOut:
						soldOutButton.gameObject.SetActive(true);
						break;
				}

				// None, Nothing and SoldOut leave hasButton false and scale the container out;
				// clicks are disabled before the shrink and re-enabled only after the grow
				// finishes.
				if (buyButtonCotainer.gameObject.activeSelf && !hasButton)
				{
					buyButton.enabled = false;
					buyButtonTween = buyButtonCotainer.DOScale(0, backButtonAnimationDuration).OnComplete(() => buyButtonCotainer.gameObject.SetActive(false));
				}
				else if (!buyButtonCotainer.gameObject.activeSelf && hasButton)
				{
					buyButtonCotainer.gameObject.SetActive(true);
					buyButtonTween = buyButtonCotainer.DOScale( 1, backButtonAnimationDuration).SetEase(backButtonAnimation).OnComplete(() => buyButton.enabled = true);
				}
			}
		}

		/// <summary>
		/// While the back button is hidden or shrinking, page.LockBack blocks leaving the page, so
		/// a spin or result cannot be abandoned.
		/// </summary>
		private bool showBackButton
		{
			set
			{
				if (showBackButtonCache == value)
				{
					return;
				}

				showBackButtonCache = value;

				// Tweens are not used on an inactive object, so the final scale, enable and lock
				// state are applied directly.
				if (!gameObject.activeInHierarchy)
				{
					backButton.transform.localScale = Vector3.one;
					backButton.enabled = value;
					backButton.gameObject.SetActive(value);
					page.LockBack = !value;
					return;
				}

				if (value)
				{
					// Back navigation is unlocked only after the scale-in completes.
					backButtonTween = backButton.transform.DOScale(1, backButtonAnimationDuration).SetEase(backButtonAnimation).OnComplete(() =>
					{
						backButton.enabled = true;
						page.LockBack = false;
					});
				}
				else
				{
					backButton.enabled = false;
					page.LockBack = true;
					backButtonTween =  backButton.transform.DOScale(0, backButtonAnimationDuration);
				}
			}
		}


		/// <summary>
		/// Remaining rewarded-video spins, persisted in PlayerPrefs. The -1 cache value means not
		/// yet loaded, so the first read pulls the stored value, defaulting to 0.
		/// </summary>
		int adWatchesForSpinsAvailable
		{
			get
			{
				if(adWatchesForSpinsAvailableCache < 0)
					adWatchesForSpinsAvailableCache = PlayerPrefs.GetInt("AdWathesForSpinRemains", 0);
				return adWatchesForSpinsAvailableCache;
			}
			set
			{
				// Reading the property here may trigger the lazy load, so the log shows the
				// persisted old value.
				Debug.LogFormat("({0}-7e6501) Change adWatchesForSpinsAvailableCache frome {1} to {2} ", MINI_GAME_LOG_CODE, adWatchesForSpinsAvailable, value);
				adWatchesForSpinsAvailableCache = value;
				updateBuyButton();
				PlayerPrefs.SetInt("AdWathesForSpinRemains", adWatchesForSpinsAvailableCache);
			}
		}

		private Tween spinningAnimation
		{
			get
			{
				return spinningAnimationCache;
			}
			set
			{
				DOEAnimation.SetTween(ref spinningAnimationCache, value);
			}
		}

		private Tween backButtonTween
		{
			set
			{
				DOEAnimation.SetTween(ref backButtonTweenCache, value);
			}
		}
		
		private Tween buyButtonTween
		{
			set
			{
				DOEAnimation.SetTween(ref buyButtonTweenCache, value);
			}
		}

		/// <summary>
		/// Seconds until the next free spin. A value of zero or below (expired, or -1 when hidden)
		/// makes the getter recompute through updateFreeSpinTimer, which also grants any spin that
		/// is due.
		/// </summary>
		private float nextFreeSpinIn
		{
			get
			{
				if (nextFreeSpinInCache <= 0)
				{
					updateFreeSpinTimer();
				}

				return nextFreeSpinInCache;
			}
			set
			{
				nextFreeSpinInCache = value;
				freeSpinTimerText.text = TextFormatter.FormatTimeHhmmss(nextFreeSpinInCache);
				RC2Utill.PositionIconAndText(freeSpinTimerIcon, freeSpinTimerText, RC2Utill.Anchor.Middle, 0.1f, false);
			}
		}

		private bool freeSpinTimerEnable
		{
			get
			{
				return freeSpinTimerEnableCache;
			}
			set
			{
				freeSpinTimerEnableCache = value;
				freeSpinTimerContainer.SetActive(value);
			}
		}
		
		private static MiniGames instanceCache;
		private static MiniGames instance
		{
			get { return RC2Utill.GetInstance(ref instanceCache); }
		}

		/// <summary>
		/// Registers itself as the static instance, wires the light containers and the sector views
		/// under spinningPart, then deactivates until the page is shown.
		/// </summary>
		void Awake()
		{
			instanceCache = this;
			lampsAroundSpinsCount.Init(this);
			arrowIndicators.Init(this);
			Sectors.InitSectors(rouletteResult, spinningPart);
			gameObject.SetActive(false);
			page.OnComeInStart = comeInThisPage;
		}

		void OnEnable()
		{
			Debug.Log("(3f3bfe-499d95) + OnEnable");
			CoreData.OnSpinsAvailableChanged += onSpinsAvailableChanged;
			GlobalTimeCounter.OnApplicationActive += onApplicationActive;
			MobMediationSDK.OnAdRewardedVideoResult += onAdRewardedVideoResult;
			NativeSDK.StoreSendCallbackEvent += resetBuyButton;
			NetworkTime.OnServerTimeHaveUpdated += newSpinByTime;
			NetworkTime.OnServerTimeHaveUpdated += updateFreeSpinTimer;
			CoreData.OnSpinsAvailableChanged += updateFreeSpinTimer;
			updateFreeSpinTimer();
			updateBuyButton();
			onSpinsAvailableChanged();

			// A saved sector means a result was left unclaimed, so the page jumps straight to
			// ShowResult with the wheel at that sector's angle.
			if (Sectors.TryLoad)
			{
				status = Statuses.ShowResult;
				spinningPart.transform.localRotation = Quaternion.Euler(0,0,Sectors.CurrentSectorAngle);
			}
		}

		void OnDisable()
		{
			// Forcing Unavailable and Nothing first kills tweens, disables the lever and detaches
			// button handlers before the events are dropped.
			status = Statuses.Unavailable;
			buttonStatus = ButtonStatus.Nothing;
			CoreData.OnSpinsAvailableChanged -= onSpinsAvailableChanged;
			GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
			MobMediationSDK.OnAdRewardedVideoResult -= onAdRewardedVideoResult;
			NativeSDK.StoreSendCallbackEvent -= resetBuyButton;
			NetworkTime.OnServerTimeHaveUpdated -= newSpinByTime;
			NetworkTime.OnServerTimeHaveUpdated -= updateFreeSpinTimer;
			CoreData.OnSpinsAvailableChanged -= updateFreeSpinTimer;
		}

		void Update()
		{
			if (!freeSpinTimerEnable)
			{
				return;
			}
			
			// Counts down in steps of just over one second; when the remainder reaches zero, the
			// next read of nextFreeSpinIn refreshes the timer.
			timer += Time.deltaTime;
			if (timer > 1)
			{
				nextFreeSpinIn -= timer;
				timer = 0;
			}
		}

		/// <summary>
		/// During an active roulette DoubleCount event the grant is doubled, for example 1 ad spin
		/// becomes 2.
		/// </summary>
		void addSpin(int newSpins)
		{
			if(GameEventsData.SomeGameEventIsActive)
			{
				RC.DataItem.GameEvent eventData = GameEventsData.ActiveGameEvent;
				if(eventData.CurrentEventTarget == RC.DataItem.GameEvent.EventTarget.Roulette
					&& eventData.CurrentEventType == RC.DataItem.GameEvent.EventType.DoubleCount)
				{
					newSpins *= 2;
				}
			}
			
			Debug.LogFormat("({0}-7db4e3) addSpin() newSpins : {1}", MINI_GAME_LOG_CODE, newSpins);

			CoreData.SpinsAvailable += newSpins;
		}

		void addSpinAndSaveTime(int newSpins)
		{
			// Any time-based grant also restores the full allowance of ad-watch spins and stamps
			// the grant time.
			adWatchesForSpinsAvailable = CoreDataShop.AdWatchesForSpins;
			SpinTime.SaveSpinTime();
			
			// Only a count above the cap returns early; at exactly the cap, available is 0 and
			// addSpin(0) still runs.
			if (CoreData.SpinsAvailable > MaxCountOfSpins)
			{
				return;
			}

			// Example with a cap of 3: 1 spin held and 5 due gives available 2, so 2 are added.
			// The doubling in addSpin is applied after this cap.
			int available = Mathf.Max(0, MaxCountOfSpins - CoreData.SpinsAvailable);
			newSpins = Mathf.Min(newSpins, available);

			Debug.LogFormat("({0}-22131f) addSpinAndSaveTime()", MINI_GAME_LOG_CODE);

			addSpin(newSpins);
		}

		public void newSpinByTime()
		{
			Debug.Log("(3f3bfe-f8ad3) newSpinByTime");

			// Spin timing depends on NTP time, so nothing is granted without it.
			if (!NTP.IsOk)
			{
				Debug.Log("(3f3bfe-7a1044) No access to a NTP server");
				return;
			}

			// With no stored grant time, the current time is stored; the WereGivenSpin key makes
			// the one-spin gift happen only once.
			if (!SpinTime.PrevFreeSpinTime.HasValue)
			{
				SpinTime.SaveSpinTime();
				Debug.Log("(3f3bfe-2f1482) First launch game");
				
				if(!PlayerPrefs.HasKey("WereGivenSpin"))
				{
					CoreData.SpinsAvailable++;
					adWatchesForSpinsAvailable = CoreDataShop.AdWatchesForSpins;
					
					PlayerPrefs.SetInt("WereGivenSpin", 1);
					Debug.Log("(3f3bfe-2b2b87) Give spin first time");
				}
				
				return;
			}

			// Number of spins due since the last stored grant time; zero or less grants nothing.
			int min = SpinTime.CountOfDateToGiveSpin();
			
			if (min > 0)
			{
				addSpinAndSaveTime(min);
			}
		}

		/// <summary>
		/// Grants five spins and clears the sold-out flag, so the purchase can be offered again.
		/// </summary>
		public static void Provide()
		{
			Debug.Log("(3f3bfe-6b148c) Provide");
			CoreData.SpinsAvailable += 5;
			resetBuyButton();
		}

		void buySpin(object obj)
		{
			Debug.Log("(3f3bfe-7c77f6) buySpin()");
			// Marked sold out before the purchase starts, so the button cannot start a second
			// purchase; resetBuyButton clears the flag when the store calls back.
			soldOut = true;
			buttonStatus = ButtonStatus.SoldOut;
			CoreDataShop.Purchases[CoreDataShop.PurchaseType.SPINSPACK1].PurchaseAction();
		}

		void watchAd(object obj)
		{
			Debug.Log("(3f3bfe-210ddf) watchAd()");
			if (MobMediationSDK.IsRewardedVideoAvalible() )
			{
				Debug.Log("(3f3bfe-1526f1) ShowAd zoneIDrouletteSpin");
				MobMediationSDK.ShowRewardedVideo("Roulette");
			}
			else
			{
				// No video is ready, so the button is re-evaluated and may fall back to Buy or
				// SoldOut.
				updateBuyButton();
			}
		}

		private void onAdRewardedVideoResult(bool success)
		{
			Debug.LogFormat("({0}-1cdfe7) onAdRewardedVideoFinished(success : {1})", MINI_GAME_LOG_CODE, success);
			if (success)
			{
				Debug.Log("(3f3bfe-5cd95e) RC SplashRoulette: Video for additional spin was finished.");
				addSpin(1);
				// The setter persists the lower allowance and refreshes the button.
				adWatchesForSpinsAvailable--;
			}
			else
			{
				Debug.Log("(3f3bfe-8b0013) RC SplashRoulette: V4VC failed");
			}
		}

		void onSpinsAvailableChanged()
		{
			Debug.Log("(3f3bfe-636813) onSpinsAvailableChanged()");
			countOfSpinsText.text = CoreData.SpinsAvailable.ToString();

			// Only Unavailable is re-evaluated; Ready, Spin and ShowResult keep running when the
			// count changes.
			if (status == Statuses.Unavailable)
			{
				status = Statuses.Start;
			}
			
			updateBuyButton();
		}

		void onApplicationActive(int stat)
		{
			Debug.LogFormat("({0}-230d9f) onApplicationActive(stat : {1})", MINI_GAME_LOG_CODE, stat);
			newSpinByTime();
			updateFreeSpinTimer();

			if (spinningAnimation != null)
			{
				// A stat of 0 pauses a running spin, and any other value resumes it.
				if (stat == 0)
				{
					spinningAnimation.Pause();
				}
				else
				{
					spinningAnimation.Play();
				}
			}
		}
		
		void comeInThisPage()
		{
			BarController.Show(this);
			KTplayButtonController.Instance.gameObject.SetActive(false);
		}

		/// <summary>
		/// A button appears only in Unavailable. The order is: a rewarded video when one is ready
		/// and ad spins remain, otherwise SoldOut if a purchase is pending, otherwise Buy.
		/// </summary>
		void updateBuyButton()
		{
			Debug.Log("(3f3bfe-27c456) updateBuyButton()");
			if (status != Statuses.Unavailable)
			{
				buttonStatus = ButtonStatus.None;
				return;
			}
			
			if (MobMediationSDK.IsRewardedVideoAvalible() && adWatchesForSpinsAvailable > 0)
			{
				buttonStatus = ButtonStatus.WatchAd;
			}
			else if(soldOut)
			{
				buttonStatus = ButtonStatus.SoldOut;
			}
			else 
			{
				buttonStatus = ButtonStatus.Buy;
			}
		}

		/// <summary>
		/// Static so Provide and the store callback can clear soldOut even when no page instance
		/// exists.
		/// </summary>
		static void resetBuyButton()
		{
			Debug.Log("(3f3bfe-4220de) resetBuyButton()");
			soldOut = false;
			if (instance != null)
			{
				instance.updateBuyButton();
			}
		}

		private void updateFreeSpinTimer()
		{
			// Due spins are granted before the check, so the countdown reflects the updated count.
			newSpinByTime();
			DateTime? nextSpinTime = SpinTime.GetNextSpinTime();
			if (CoreData.SpinsAvailable >= MaxCountOfSpins || !nextSpinTime.HasValue)
			{
				freeSpinTimerEnable = false;
				nextFreeSpinIn = -1;
				return;
			};

			freeSpinTimerEnable = true;

			// The NTP time is shifted by the stored offset, so it is compared on the same basis as
			// the next spin time; a next time 90 seconds ahead yields 90.
			DateTime now = NTP.Instance.DateNow + SpinTime.PrevFreeSpinTimeOffset;
			nextFreeSpinIn = (float) (nextSpinTime.Value - now).TotalSeconds;
		}

		/// <summary>
		/// None and Nothing both show no button; Nothing is the initial value and the value set on
		/// disable.
		/// </summary>
		private enum ButtonStatus
		{
			None,
			WatchAd,
			Buy,
			Nothing,
			SoldOut
		}
		
		private enum Statuses
		{
			Start,
			Unavailable,
			Ready,
			Spin,
			ShowResult
		}
	}
}
