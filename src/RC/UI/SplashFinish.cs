/*
 * Finish splash for a completed level. OnEnable sets the header sprite and lets the current game
 * mode configure the end-level UI before the base class is enabled, then runs the mode's AppsFlyer
 * and Kiip hooks and plays the finish sound. startAnimationPlay reveals the elements one after
 * another with DOTween, waiting out each tween before the next starts, and enables the buttons
 * only at the end.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using RC.SDK;
using RC.UI;
using RC;

namespace RC.UI
{
public class SplashFinish : SplashLevelEnded
{
		private const float contentZone = 678f;
		[HideInInspector]
		public bool needEnableHintAnimation = false;
		[SerializeField]
		private Transform completeSpriteTr;
		[SerializeField]
		private Transform completeSpriteHintTr;
		[SerializeField]
		private Transform recordTimeTr;
		[SerializeField]
		private tk2dTextMesh completeHint;
		[SerializeField]
		private ShadowTextMesh bigTimeFrame;
		[SerializeField]
		private ShadowTextMesh smallTimeFrame;
		[SerializeField]
		private tk2dSprite newTimeRecord;

		#region ISplash implementation
		protected override void OnEnable()
		{
				setHeaderSprite();
					
				// Runs before base.OnEnable, so mode settings such as needEnableHintAnimation are
				// already in place.
				CoreData.gameMode.Configurate();
				base.OnEnable();
				CoreData.gameMode.AppsFlyerSdkOnSplashFinish();
				CoreData.gameMode.KiipOnSplashFinish(splashName.ToString());
				AudioManager.PlayFx(AudioManager.ClipNameID.UI_LevelEndFinish);
		}

		protected override void OnDisable()
		{
				base.OnDisable();
		}
		
		#endregion ISplash implementation

		protected override void savePositionOfElement()
		{
				base.savePositionOfElement();
				// The header's laid-out position, which the intro animation moves it back to.
				headerSpriteLocalPosition = completeSpriteTr.transform.localPosition;
		}

		protected override void setStartElementState()
		{
				base.setStartElementState();
				// Hidden at the start; the animation shows the record block itself only in
				// GumblerGame.
				UiElements.RecordTr.gameObject.SetActive(false); 
				recordTimeTr.gameObject.SetActive(false);
				completeSpriteTr.gameObject.SetActive(false);
				completeSpriteHintTr.gameObject.SetActive(false);
		}
		
		private IEnumerator startAnimationPlay()
		{
			yield return null; // wait for enable mdlFadeSlicedSprite
			
			mdlfadeSlicedSprite.gameObject.SetActive(true);
			
			// Starts the header half the screen height below the anchor, in world units: 768 px /
			// (1 × 50) / 2 = 7.68 units down.
			completeSpriteTr.localPosition = new Vector3(headerSpriteLocalPosition.x, -(CameraConfig.ScreenHeight / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter)) / 2.0f, headerSpriteLocalPosition.z);
			completeSpriteTr.localScale = ScalePresets.ZOOM_0_5;
			completeSpriteTr.gameObject.SetActive(true);
			
			// Pops from 0.5 to 1.5 in 0.1 s, then settles to 1 in 0.2 s; each wait matches its
			// tween's length.
			completeSpriteTr.DOScale(1.5f, 0.1f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.1f);
			
			completeSpriteTr.DOScale(1f, 0.2f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.2f);
			
			fadeSlicedSprite.gameObject.SetActive(true);
			completeSpriteTr.DOLocalMove(headerSpriteLocalPosition, 0.3f).SetEase(Ease.Linear);
			// From() runs the fade from transparent to the sprite's current colour.
			fadeSlicedSprite.DOColor(ColorPresets.TRANSPARENT, 0.3f).From().SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.3f);

			if (CoreData.gameMode is GameModeChallenges) {
					yield return new WaitForSeconds(0.2f);
			}

			// Coins appear only if the game mode put text in the coins mesh.
			if (!UiElements.CoinsMesh.text.Equals(string.Empty)) {
					UiElements.CoinsTr.gameObject.SetActive(true);
					UiElements.CoinsTr.DOScale(0, 0.2f).From().SetEase(Ease.Linear);
					yield return new WaitForSeconds(0.2f);
			}
			
			// SpecialObjTr comes from the mode's SplashLevelEndedSetUI; when it is missing an
			// error is logged and the element skipped, but the wait still runs.
			if(UiElements.SpecialObjTr == null ) {
				Debug.LogError("(951654) SplashFinish.startAnimationPlay name:" + name + " gameMode.Id:" + CoreData.gameMode.Id);
			} else {	
				UiElements.SpecialObjTr.gameObject.SetActive(true);
				UiElements.SpecialObjTr.DOScale(0, 0.2f).From().SetEase(Ease.Linear);
			}
			
			yield return new WaitForSeconds(0.2f);
			
			if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
			{
				UiElements.RecordTr.gameObject.SetActive(true); 
				UiElements.RecordTr.DOScale(0, 0.2f).From().SetEase(Ease.Linear);
				yield return new WaitForSeconds(0.2f);
			}
				
			lowerCenterAnchor.gameObject.SetActive(true);
			lowerCenterAnchor.DOScale(0, 0.2f).From().SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.2f);
			
			if (needEnableHintAnimation)
			{
				completeSpriteHintTr.gameObject.SetActive(true);
				completeHint.DOColor(ColorPresets.TRANSPARENT, 0.2f).From().SetEase(Ease.Linear);
			}
			else
			{
				completeSpriteHintTr.gameObject.SetActive(false);
			}

			EveryplaySDK.StopRecording();

			// Buttons respond only once the whole sequence has played.
			buttonIsActive = true;
		}
		
		private void setHeaderSprite()
		{
				int spriteIndex = (int)CoreData.gameMode.HeaderSprite;
				HeaderSprite.SetSprite(spriteIndex);
		}
}
}
