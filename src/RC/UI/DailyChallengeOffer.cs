/*
 * Offer window that invites the player to a daily challenge and starts one from its Play button.
 * It uses the same static template pattern as the other offers: the first instance to wake is
 * cached and hidden, and Instantiate clones it under a parent at a local position. Labels and the
 * click handler are set on enable, and the handler is removed on disable.
 */
using UnityEngine;

namespace RC.UI
{
	public class DailyChallengeOffer : BaseWindow 
	{
		[SerializeField] private SimpleBtn btn_play;
		[SerializeField] private tk2dTextMesh headerTextMesh;
		private static DailyChallengeOffer instanceCache;
		public static DailyChallengeOffer instance{get{return instanceCache;}}
		
		private DailyChallengeOffer(){}
		
		/// <summary>
		/// Returns null if no instance has woken yet.
		/// </summary>
		public static DailyChallengeOffer Instantiate(Vector3 localPosition, Transform parentTransform = null)
		{
			if(instanceCache!=null)
			{
				var newElement = GameObject.Instantiate(instanceCache);
				newElement.transform.parent = parentTransform;
				newElement.transform.localPosition = localPosition;
				newElement.gameObject.SetActive(true);
				return newElement;
			}
			else
			{
				return null;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			if(instanceCache == null)
			{
				instanceCache = this.gameObject.GetComponent<DailyChallengeOffer>();
			}
			
			this.gameObject.SetActive(false);
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
            btn_play.SetText(TextPresets.Get(TextPresets.Play));
            headerTextMesh.text = TextPresets.Get(TextPresets.Complete_daily_challenge_and_get_rewards);
			
			btn_play.OnButtonClick += playActionClick;
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			btn_play.OnButtonClick -= playActionClick;
		}
		private void playActionClick(object sender)
		{
            // The click does nothing while the alarm named DailyChallengeTimer is active.
            if (!GlobalTimeCounter.AlarmIsActive("DailyChallengeTimer"))
            {
                // The challenge id is set through the new mode object, so the mode must be
                // assigned before that line.
                CoreData.gameMode = CoreData.GameModes.DailyChallenges;
                (CoreData.gameMode as GameModeDailyChallenges).ChallengeId = ChallengeData.GetNextRandomDailyChallenge;

                SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);

                // A fresh level with level id 1, zeroed records and user level 0 becomes the
                // current level.
                Level.LevelParam currentLevel = new Level.LevelParam();
                CoreData.CurrentLevel = currentLevel;
                currentLevel.levelID = 1;
                currentLevel.recordMileage = 0;
                currentLevel.recordFlightTime = 0;
                currentLevel.userLevel = 0;
            }
		}
		
		public override void CloseSplash()
		{
			if(SplashController.Instance != null)
			{
				SplashController.Instance.CloseSplash(splashName);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		
		protected override void menuUIItemClick()
		{
			//none
		}
	}
}
