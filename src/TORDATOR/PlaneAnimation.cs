/*
 * Groups a plane's animation events (ready, reset, unlock, up, down) and runs them through the
 * inherited execut, so completion is tracked by the base counter. ReadySync delays the ready
 * animation so it starts on a beat shared through game time.
 */
using TORDATOR;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

namespace TORDATOR{
	public class PlaneAnimation : DOEExecutorComponent{
		public enum Status {
			LOCKED,
			READY_TO_BE_UNLOCKED,
			UNLOCKING,
			UNLOCKED
		}

		[SerializeField]public UnityEvent OnReadyToBeUnlocked;
		[SerializeField]public UnityEvent OnReset;
		[SerializeField]public UnityEvent OnUnlock;

		[SerializeField]public UnityEvent OnUp;
		[SerializeField]public UnityEvent OnDown;

		[HideInInspector]public float periodOfReadyAnimation;
		
		void Awake(){
			// Takes the longest ready cycle among DOEAnimation targets, doubling Yoyo ones: 0.5
			// restart and 0.4 yoyo give 0.8.
			for(int i = 0, count = OnReadyToBeUnlocked.GetPersistentEventCount(); i < count; ++i){
				var animation = (OnReadyToBeUnlocked.GetPersistentTarget(i) as DOEAnimation);
				
				if(animation != null){
					var period = animation.duration;
					
					if(animation.loopType == DG.Tweening.LoopType.Yoyo){
						period *= 2;
					}
					
					if(period > periodOfReadyAnimation){
						periodOfReadyAnimation = period;
					}
				}
			}
		}

		public void Ready(){
			execut(OnReadyToBeUnlocked);
		}

		public void ReadySync(){
			StartCoroutine(startAnimation());
		}

		public void Reset(){
			OnComplete = null;
			OnReset.Invoke();
		}

		public void Unlock(){
			execut(OnUnlock);
		}

		public void Up(){
			execut(OnUp);
		}

		public void Down(){
			execut(OnDown);
		}
		
		IEnumerator startAnimation(){
			// Waits until the next multiple of the period in game time: a period of 0.8 at
			// Time.time 2.5 waits 0.7, firing at 3.2.
			var time = periodOfReadyAnimation - Time.time % periodOfReadyAnimation;
			
			yield return new WaitForSeconds(time);
			
			Ready();
		}
	}
}
