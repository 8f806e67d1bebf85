/*
 * Singleton bar with a candy button. The button is visible only during the Halloween2016 event and
 * reacts to input only in the main menu and rover builder menu states. Show moves the single bar
 * under a given object at its origin and activates it. Pressing and releasing the button scale it
 * with short tweens, and a click opens the candy offer window.
 */
using DG.Tweening;

using RC;
using RC.UI;

using UnityEngine;

namespace TORDATOR
{
    public class BarController : MonoBehaviour
    {
        private static BarController _instance;
        [SerializeField]
        private tk2dUIItem candyBar;
        private Tween candyTweenCache;
        private bool enableCandyCache;

        public static BarController Instance { get { return RC2Utill.GetInstance(ref _instance); } }
        private Tween candyTween { set { DOEAnimation.SetTween(ref candyTweenCache, value); } }
        /// <summary>
        /// Comparing against the cached value keeps the three handlers from being attached twice or
        /// detached when not attached.
        /// </summary>
        private bool enableCandy {
            set {
                if (enableCandyCache == value) {
                    return;
                }
                enableCandyCache = value;
                if (value) {
                    candyBar.OnClick += candyOnClick;
                    candyBar.OnDown += candyOnDown;
                    candyBar.OnUp += candyOnUp;
                } else {
                    candyBar.OnClick -= candyOnClick;
                    candyBar.OnDown -= candyOnDown;
                    candyBar.OnUp -= candyOnUp;
                }
            }
        }
        float CANDY_ANIMATION_DURATION = 0.1f;

        void Awake() {
            _instance = this;
        }

        void OnEnable() {
            candyBar.gameObject.SetActive(CoreData.EventActive("Halloween2016"));
            CoreData.GameStateChanged += gameStateChangedReaction;
            // Applies the current game state immediately instead of waiting for the next state
            // change.
            gameStateChangedReaction(null, null);
        }

        void OnDisable() {
            CoreData.GameStateChanged -= gameStateChangedReaction;
            // Detaches input handlers so a disabled bar holds no subscriptions.
            enableCandy = false;
        }

        public static void Show(MonoBehaviour obj) {
            BarController barController = Instance;
            // Returns quietly when no instance can be resolved.
            if (barController == null) {
                return;
            }
            // There is one shared bar, so each call moves it away from its previous parent.
            barController.transform.parent = obj.transform;
            barController.transform.localPosition = Vector3.zero;
            barController.gameObject.SetActive(true);
        }

        // MARK: Private

        private void candyOnClick() {
            SplashController.Instance.getCandyOffer.OpenSplash();
        }

        private void candyOnUp() {
            candyTween = candyBar.transform.DOScale(1, CANDY_ANIMATION_DURATION);
        }

        private void candyOnDown() {
            // Grows to 1.05 on press, and candyOnUp returns it to 1. Both tweens take 0.1 s.
            candyTween = candyBar.transform.DOScale(1.05f, CANDY_ANIMATION_DURATION);
        }

        private void gameStateChangedReaction(object sender, System.EventArgs e) {
            CoreData.GameState gameState = CoreData.gameState;
            enableCandy = gameState == CoreData.GameState.mainMenu || gameState == CoreData.GameState.roverBuilderMenu;
        }
    }
}
