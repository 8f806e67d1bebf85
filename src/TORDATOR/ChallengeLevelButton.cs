/*
 * Moves one challenge level button through locked, unlocking and unlocked states, switching its
 * icons and text and wiring input to the inherited PlaneAnimation events. Entering UNLOCKING plays
 * the unlock animation; once OnComplete fires, the button moves itself to UNLOCKED, which
 * subscribes its press and click handlers. Leaving a state undoes what entering it did, and a
 * click starts the chosen challenge level in the game scene.
 */
using DG.Tweening;
using RC;
using TORDATOR;
using UnityEngine;

namespace TORDATOR{
	public class ChallengeLevelButton : PlaneAnimation {
		public enum LevelButtonStatus {
			LOCKED,
			UNLOCKING,
			UNLOCKED
		}
		
		[SerializeField] tk2dBaseSprite lockIcon;
		[SerializeField] tk2dBaseSprite completeIcon;
		[SerializeField] tk2dBaseSprite fade;
		[SerializeField] ShadowTextMesh levelText;
		[SerializeField] float width;
		[SerializeField] float height;

		[SerializeField] tk2dUIItem item;
		
		public int levelId = 1;
		
		LevelButtonStatus statusCache;
		public LevelButtonStatus StatusOfLevelButton{
			get{ return statusCache; }
			set {
				// Visuals are applied before the equality check, so setting the same status again
				// still refreshes them. UNLOCKING leaves the complete icon as it was.
				switch(value){
				case LevelButtonStatus.LOCKED:
					lockIcon.gameObject.SetActive(true);
					fade.gameObject.SetActive(true);
					levelText.gameObject.SetActive(false);
					completeIcon.gameObject.SetActive(false);
					break;
				case LevelButtonStatus.UNLOCKING:
					lockIcon.gameObject.SetActive(true);
					fade.gameObject.SetActive(true);
					levelText.gameObject.SetActive(true);
					break;
				case LevelButtonStatus.UNLOCKED:
					lockIcon.gameObject.SetActive(false);
					fade.gameObject.SetActive(false);
					levelText.gameObject.SetActive(true);
					break;
				}
 
				if(statusCache == value) {
					return;
				}

				switch(statusCache){
				case LevelButtonStatus.UNLOCKING:
					// Reset nulls OnComplete, which also drops a pending onCompleteUnloking
					// handler.
					Reset();
					break;
				case LevelButtonStatus.UNLOCKED:
					item.OnDown -= Down;
					item.OnUp -= Up;
					item.OnClick -= clickPanel;
					break;
				}
				
				statusCache = value;
				
				switch(statusCache){
				case LevelButtonStatus.UNLOCKING:
					OnComplete += onCompleteUnloking;
					// If OnUnlock has no persistent listeners, OnComplete fires inside this call.
					// The nested set to UNLOCKED then runs before this setter returns, while
					// statusCache is already UNLOCKING.
					Unlock();
					break;
				case LevelButtonStatus.UNLOCKED:
					item.OnDown += Down;
					item.OnUp += Up;
					item.OnClick += clickPanel;
					break;
				}
			}
		}
		
		public float Width {
			get {
				return width;
			}
		}
		
		public float Height {
			get {
				return height;
			}
		}

		/// <summary>
		/// Going through the setter unsubscribes input, or resets a running unlock, as the button
		/// is disabled.
		/// </summary>
		void OnDisable() {
			StatusOfLevelButton = LevelButtonStatus.LOCKED;
		}
		
		public void SetContent (int levelId, ChallengeData.ChallengeStatus status) {
			gameObject.SetActive(true);
			this.levelId = levelId;
			levelText.setText(levelId);
			if(status == ChallengeData.ChallengeStatus.LOCKED) {
				StatusOfLevelButton = LevelButtonStatus.LOCKED;
			} else {
				StatusOfLevelButton = LevelButtonStatus.UNLOCKED;
			}
			// COMPLETED and UNLOCKED both map to UNLOCKED, and only COMPLETED shows the complete
			// icon. This is set last, so it overrides the LOCKED branch hiding the icon.
			completeIcon.gameObject.SetActive(status == ChallengeData.ChallengeStatus.COMPLETED);
		}
		
		void clickPanel() {
			CoreData.gameMode = ChallengeTierGenerator.Instance.GameMode;
			(CoreData.gameMode as GameModeChallenges).ChallengeId =  this.levelId;
			SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
			var level = new RC.Level.LevelParam();
			CoreData.CurrentLevel = level;
			level.levelID = 1;
			level.recordMileage = 0;
			level.recordFlightTime = 0;
			level.userLevel = 0;
		}
		
		void onCompleteUnloking() {
			OnComplete -= onCompleteUnloking;
			StatusOfLevelButton = LevelButtonStatus.UNLOCKED;
		}
	}
}
