/*
 * Tutorial overlay splash that, when enabled, opens itself and activates its tutorial objects, and
 * when disabled or dismissed, deactivates them and closes. Releasing the mouse over the fade
 * sprite, or clicking a menu item, raises TutorialSplashClosedByClick with this splash's name. The
 * static TutorialSplashWasActive flag follows the open state.
 */
using RC.UI;

namespace RC.UI
{
    public class TutorialMenuSplash : SplashBase
    {
        #region variables

        private const float rayDistance = 100f;
        [UnityEngine.SerializeField] private UnityEngine.BoxCollider fadeBoxCollider;
        [UnityEngine.SerializeField] private bool paused;
        [UnityEngine.SerializeField] private UnityEngine.GameObject[] tutorialObject;
        private UnityEngine.RaycastHit hit;
        public static bool TutorialSplashWasActive = false;

        /// <summary>
        /// Starts as an empty delegate, so it can be invoked without a null check when nothing has
        /// subscribed.
        /// </summary>
        public static System.Action<SplashController.SplashNames> TutorialSplashClosedByClick = delegate{};
        #endregion


        protected override void OnEnable()
        {
            // In this game mode the overlay neither opens nor runs the base enable logic.
            if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
            {
                return;
            }
            enableMenu();
            // The base enable and disable logic runs only when paused is set in the inspector.
            if (paused)
            {
                base.OnEnable();
            }
        }

        #region Update

        protected override void Update()
        {
            // Replaces the base update entirely; the ray is cast from the build-area mouse
            // position, up to 100 units, against the given layer mask.
            if (UnityEngine.Input.GetMouseButtonUp(0) &&
                UnityEngine.Physics.Raycast(UnityEngine.Camera.main.ScreenPointToRay(BuildAreaUIView.GetMousePosition), out hit, rayDistance, 32768))
            {
                if (hit.collider.gameObject == fadeSlicedSprite.gameObject)
                {
                    disableMenu();
                    TutorialSplashClosedByClick(splashName);
                }
            }
        }

        #endregion


        protected override void OnDisable()
        {
            disableMenu();
            if (paused)
            {
                base.OnDisable();
            }
        }

        protected override void menuUIItemClick()
        {
            base.menuUIItemClick();
            TutorialSplashClosedByClick(splashName);
        }

        #region menu control
        private void disableMenu()
        {
            foreach (UnityEngine.GameObject _obj in tutorialObject)
            {
                _obj.SetActive(false);
            }
            TutorialSplashWasActive = false;
            CloseSplash();
        }

        private void enableMenu()
        {
            OpenSplash();
            foreach (UnityEngine.GameObject _obj in tutorialObject)
            {
                _obj.SetActive(true);
            }
            TutorialSplashWasActive = true;
        }

        #endregion
    }
}
