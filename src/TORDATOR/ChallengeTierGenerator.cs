/*
 * Builds the challenge tier screen as a scrolling list of tier planes, each covering ten levels.
 * The page's come-in callback activates the object and calls UpdateContent, which sizes the list
 * from the level count and fills and redraws every tier. It then opens and marks the next tier and
 * moves the saved scroll position onto an unlocked tier. Level buttons read GameMode through the
 * singleton, and planes are laid out again whenever the camera zoom changes.
 */
using DG.Tweening;
using UnityEngine;
using RC;
using RC.UI;

namespace TORDATOR{
	public class ChallengeTierGenerator : PlaneGenerator<ChallengeTierPlane> {
		static ChallengeTierGenerator _instance = null;
		public static ChallengeTierGenerator Instance {
			get { return RC2Utill.GetInstance(ref _instance); }
		}
		
		[SerializeField, Header("ChallengeTierGenerator")] Page page;
	
		GameModeChallenges gameMode;

		public GameModeChallenges GameMode {
			get { return gameMode; }
		}
		
		public ChallengeTierPlane GetPlane (int i) {
			// An out-of-range index yields null. Reading scrollManager before generation logs an
			// error and also ends here.
			if (scrollManager == null || i < 0 || i >= numberOfPlanes ){
				return null;
			}
			return scrollManager.Planes[i];
		}
				
		protected override void OnEnable () {
			base.OnEnable();
			CameraConfig.OnCameraZoomFactorChanged += updateSize;
			// Called immediately as well as on every zoom change. Before generation finishes,
			// updateSize only logs an error and returns.
			updateSize();
		}
		
		protected override void OnDisable () {
			base.OnDisable();
			CameraConfig.OnCameraZoomFactorChanged -= updateSize;
		}
		
		protected override void preGenerationInitialize(){
			Debug.Log("(469105) ChallengeTierGenerator.preGenerationInitialize");
			_instance = this;
			page.OnComeInStart = onComeInStart;
			page.OnGoOutEnd = onGoOutEnd;
			numberOfPlanes = 10;
			numberOfDotPage = 10;
			visibleAreaLength = 0;
			planePref.Init();
			gameMode = CoreData.gameMode as GameModeChallenges;
		}

		
		protected override void setContentOfPlane(ChallengeTierPlane basePlane, int index){
		}
		
		protected override void postGenerationInitialize(){

		}
		
		public void StartDailyChallenge () {
			if(GlobalTimeCounter.AlarmIsActive("DailyChallengeTimer")){
				return;
			}
			
			if(SplashController.Instance != null) {
				PlayerPrefs.SetInt("DailyChallengeOfferInCurrentSession", 1);
				SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.DailyChallengeOffer);
			}
		}
		
		public void UpdateContent(GameModeChallenges gameMode = null){
			Debug.Log("(fd337) ChallengeTierGenerator.UpdateContent");
			gameMode = gameMode == null ? CoreData.GameModes.Moon : gameMode;
			this.gameMode = gameMode;
			if(gameMode.ChallengeData.LevelsStatus == null) {
				Debug.LogError("(fd337) ChallengeTierGenerator.UpdateContent LevelsStatus is null");
				return;
			}
			if(gameMode.ChallengeData.LevelsStatus.Length == 0) {
				Debug.LogError("(fd337) ChallengeTierGenerator.UpdateContent LevelsStatus.Length == 0");
				return;
			}
			// Ten levels per tier, rounded up: 25 levels give CeilToInt(2.5) = 3 tiers.
			int countOfPlanes = Mathf.CeilToInt( gameMode.ChallengeData.LevelsStatus.Length / 10f);
			numberOfPlanes = countOfPlanes;
			numberOfDotPage = countOfPlanes;

			updateStatusOfTiers();
			updateViewOfTiers();
			FindFirstLockedTier();
			
			updateScroll();
			saveScrollPosition(scrollPositionCache, (x) => scrollPositionCache = x);
		}
		
		/// <summary>
		/// Walks the tiers until the first LOCKED one, hiding buy buttons along the way. If the
		/// tier before it is COMPLETED, that locked tier plays the unlock animation and is treated
		/// as UNLOCKED. The buy button then goes on the first tier still locked, and buy buttons on
		/// later tiers are hidden. For [COMPLETED, COMPLETED, LOCKED, LOCKED], tier 2 is animated
		/// open and tier 3 shows the buy button. For [COMPLETED, UNLOCKED, LOCKED, LOCKED], tier 2
		/// shows it and tier 3's is hidden.
		/// </summary>
		public void FindFirstLockedTier(){
			var planes = scrollManager.Planes;
			var numberOfPlanes = scrollManager.NumberOfPlanes;
			var plane = planes[0];
			var status = plane.TierStatus;
			var prevStatus = ChallengeData.ChallengeStatus.COMPLETED;
			var i = 1;
			while(i < scrollManager.Planes.Count && status != ChallengeData.ChallengeStatus.LOCKED) {
				plane = planes[i++];
				prevStatus = status;
				status = plane.TierStatus;
				plane.IsBuyButtonVisible = false;
			}
			if(status == ChallengeData.ChallengeStatus.LOCKED && prevStatus == ChallengeData.ChallengeStatus.COMPLETED) {
				status = ChallengeData.ChallengeStatus.UNLOCKED;
				plane.AnimatedUnlockTier();
			}
			if(i < numberOfPlanes && status != ChallengeData.ChallengeStatus.LOCKED) {
				plane = scrollManager.Planes[i++];
				status = plane.TierStatus;
			}
			if(status == ChallengeData.ChallengeStatus.LOCKED) {
				plane.IsBuyButtonVisible = true;
			}
			while(i < numberOfPlanes && status == ChallengeData.ChallengeStatus.LOCKED) {
				planes[i++].IsBuyButtonVisible = false;
			}
		}
		
		public void UnlockNextTier(){
		}
		
		void updateStatusOfTiers(){
			for(int index = 0; index < numberOfPlanes; index++) {
				var plane = planes[index];
				plane.SetContent(index * 10);
			}
		}
		
		void updateViewOfTiers(){
			for(int index = 0; index < numberOfPlanes; index++) {
				 var plane = planes[index];
				plane.UpdateView();
			}
		}

		/// <summary>
		/// Keeps the saved position when its tier is UNLOCKED. Otherwise it moves to the first
		/// UNLOCKED tier after that one, then to the first UNLOCKED tier from the start; with none,
		/// clamping falls back to the last tier. With [COMPLETED, UNLOCKED, LOCKED] and a saved
		/// position on tier 2, the forward search fails and tier 1 is chosen.
		/// </summary>
		void updateScroll () {
			int actualPlaneIndex = scrollManager.GetPlanesIndexByScrollPosition(scrollPositionCache);
			var actualPlane = planes[actualPlaneIndex];
			var actualStatus = actualPlane.TierStatus;

			if(actualStatus == ChallengeData.ChallengeStatus.UNLOCKED) {
				return;
			}
			var i = actualPlaneIndex + 1;

			for(; i < numberOfPlanes; i++) {
				var status = planes[i].TierStatus;
				if(status == ChallengeData.ChallengeStatus.UNLOCKED) {
					break;
				}
			}
			if(i < numberOfPlanes) {
				scrollPositionCache = scrollManager.GetPositionOfPlane(i);
				return;
			}
			i = 0;
			for(; i < numberOfPlanes; i++) {
				var status = planes[i].TierStatus;
				if(status == ChallengeData.ChallengeStatus.UNLOCKED) {
					break;
				}
			}
			i = Mathf.Clamp(i, 0, numberOfPlanes - 1);
			scrollPositionCache = scrollManager.GetPositionOfPlane(i);
		}
		
		
		/// <summary>
		/// Static, so the position outlives this instance being disabled or replaced. UpdateContent
		/// passes it, together with a setter that writes back here, to the scroll manager.
		/// </summary>
		public static float scrollPositionCache = 0;

		void onGoOutEnd () {
			gameObject.SetActive(false);
		}

		void onComeInStart () {
			gameObject.SetActive(true);
			BarController.Show(this);
			KTplayButtonController.Instance.gameObject.SetActive(false);
			UpdateContent();
		}

		void updateSize () {
			Debug.Log("(8291eb) ChallengeTierGenerator.updateSize");
			if(!postGenerationComplate) {
				Debug.LogError("(8291eb) ChallengeTierGenerator.updateSize : postGeneration not complate");
				return;
			}
			visibleAreaLength = 0;
			for(var i = 0; i < planes.Count; i++) {
				var plane = planes[i];
				plane.UpdateSize();
				setPositiontOfPlane(plane, i);
			}
		}
	}
}
