/*
 * Offer window that shows the player's progress on one trophy and, when tapped, opens the trophy
 * menu and that trophy's popup. The first instance to wake stores itself in a static field as a
 * template and hides itself. Instantiate clones that template under a given parent at a local
 * position. OnEnable fills the texts and the progress counter and attaches the button handler,
 * which OnDisable removes.
 */
using UnityEngine;
using RC.DataItem;

namespace RC.UI
{
	public class BigfootOffer : BaseWindow 
	{
		[SerializeField] private SimpleBtn btn_open;
		[SerializeField] private ShadowTextMesh progressTextMesh;
		[SerializeField] private tk2dTextMesh headerTextMesh;

        /// <summary>
        /// Key of the tracked trophy in CoreDataShop.AllTrophies.
        /// </summary>
        private static readonly int BIGFOOT_TROPHY_ID = 561;

		private static BigfootOffer instanceCache;
		public static BigfootOffer instance{get{return instanceCache;}}

		private BigfootOffer(){}

		/// <summary>
		/// Returns null until some instance has run Awake and set the template.
		/// </summary>
		public static BigfootOffer Instantiate(Vector3 localPosition, Transform parentTransform = null)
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
			
			// Only the first Awake stores itself, so later clones leave the template unchanged.
			if(instanceCache == null)
			{
				instanceCache = this.gameObject.GetComponent<BigfootOffer>();
			}
			
			this.gameObject.SetActive(false);
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
            btn_open.SetText(TextPresets.Get(TextPresets.Open));
            headerTextMesh.text = TextPresets.Get(TextPresets.Get_it_by_completing_ingame_tasks);

            // Completed tasks over the task list size; for example, 2 done of 5 shows the
            // localized prefix followed by ": 2/5".
            var progress = CoreDataShop.AllTrophies[BIGFOOT_TROPHY_ID].GetCountCompletedTask().ToString() +
                            "/" + CoreDataShop.AllTrophies[BIGFOOT_TROPHY_ID].TaskList.Count.ToString();
			progressTextMesh.setText(TextPresets.Get(TextPresets.Progress) + ": " + progress);

			btn_open.OnButtonClick += openTrophyAction;
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			btn_open.OnButtonClick -= openTrophyAction;
		}
		private void openTrophyAction(object sender)
		{
			// Closes this window and moves to the trophy menu before opening a popup on top. An
			// EMPTY trophy opens the completion popup and a NOT_COMPLETE one opens the regular
			// trophy popup; any other state opens neither.
			CloseSplash();
            TORDATOR.PageController.MoveToPageFunc(TORDATOR.Pages.Instance.TrophyMenu);
            if (CoreDataShop.AllTrophies.ContainsKey(BIGFOOT_TROPHY_ID))
            {
                if (CoreDataShop.AllTrophies[BIGFOOT_TROPHY_ID].State == TrophyData.TrophyState.EMPTY)
                {
                    SplashController.Instance.splashTrophiesComplete.SetContent(BIGFOOT_TROPHY_ID);
                    SplashController.Instance.splashTrophiesComplete.OpenSplash();
                }
                else if (CoreDataShop.AllTrophies[BIGFOOT_TROPHY_ID].State == TrophyData.TrophyState.NOT_COMPLETE)
                {
                    SplashController.Instance.splashTrophies.SetContent(BIGFOOT_TROPHY_ID);
                    SplashController.Instance.splashTrophies.OpenSplash();
                }
            }
		}
		
		public override void CloseSplash()
		{
			// Without a SplashController, the window just deactivates itself.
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
