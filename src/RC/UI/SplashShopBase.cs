/*
 * Base for shop splashes: holds the shop button container and a tutorial splash, and may open that
 * tutorial when the shop is disabled.
 */
using UnityEngine;

namespace RC.UI {

    public abstract class SplashShopBase : SplashBase
    {
        #region EXPOSE TO EDITOR FIELD
        [SerializeField]
        protected GameObject shopButtonContainer;
        [SerializeField]
        protected TutorialMenuSplash shopTutorial;
        #endregion

        #region OVERRIDED MONOBEHAVIOUR METHODS
        /// <summary>
        /// Raises the disable event.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            ShowShopTutorial();
        }
        #endregion

        #region METHODS FOR WORK WITH SPLASHES
        
        /// <summary>
        /// Shows the shop tutorial.
        /// </summary>
        protected virtual void ShowShopTutorial()
        {
            // if splash controller was removed
            if (SplashController.Instance == null)
                return;

            // if splash are opened, we return
            if (SplashController.Instance.HasOpenedSplases)
                return;

            // A stored value of 1 opens the tutorial once; it is set to 2 first, so values 0 and 2
            // do nothing on later calls.
            if (PlayerPrefs.GetInt("IsTutorialBuyNewDetail", 0) == 1)
            {
                PlayerPrefs.SetInt("IsTutorialBuyNewDetail", 2);
                if (shopTutorial != null)
                    shopTutorial.OpenSplash();
            }
        }

        #endregion

    }
}
