/*
 * Boot-screen view that waits for GameLoaderController.AllComponentsWasLoaded and then runs launch
 * bookkeeping: the launch counter, the starter-pack alarm, the first launch date and per-session
 * offer keys. It then loads the first scene asynchronously while widening a progress bar. Start
 * sizes both fade sprites to cover the screen in world units. It also sets the bar's full width to
 * the screen width in world units.
 */
using System.Collections;

using tk2dRuntime;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace RC
{

    public sealed class Loader : MonoBehaviour
    {
        [SerializeField]
        private GameLoaderController gameLoaderController;
        [SerializeField]
        private tk2dSlicedSprite fadeSlicedSprite;
        [SerializeField]
        private tk2dSlicedSprite crossFadeSlicedSprite;
        [SerializeField]
        private tk2dSlicedSprite progressBar;
        /// <summary>
        /// Overwritten in Start with the screen width in world units.
        /// </summary>
        private float maxSizeBar = 625;

        private void OnEnable()
        {
            gameLoaderController.AllComponentsWasLoaded += startLoadMenu;
            progressBar.gameObject.SetActive(false);
        }

        private void Start()
        {
            // Screen pixels divided by the zoom factor give world units, rounded up and padded by
            // 10. For example, 1920 / 2 = 960 gives a width of 970.
            fadeSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor) + 10, Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor) + 10);
            crossFadeSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor) + 10, Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor) + 10);
            maxSizeBar = Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor);
        }

        private void OnDisable()
        {
            gameLoaderController.AllComponentsWasLoaded -= startLoadMenu;
        }

        private void startLoadMenu()
        {
            Debug.Log("(4b7eb7-0) startLoadMenu");
            CoreData.gameState = CoreData.GameState.mainMenu;
            StartCoroutine(loadLevel());
            // A count of zero marks the first launch, because the increment below happens after
            // these checks.
            if (CoreData.MainData.CountOfStartingGame == 0) {
                GlobalTimeCounter.AddNewAlarm ("starterPackAlarm", TimerPresets.Starter_pack_alarm_time, false);
                CoreData.MainData.FirstLaunchDate = System.DateTime.UtcNow;
            }
            // Re-adds the alarm on any launch when the pack is available (default 1), not
            // completed (default 0) and the alarm is no longer active.
            if (PlayerPrefs.GetInt("StarterPackAvailable", 1) == 1 && PlayerPrefs.GetInt("StarterPackComplete", 0) == 0 && !GlobalTimeCounter.AlarmIsActive("starterPackAlarm")) {
				GlobalTimeCounter.AddNewAlarm ("starterPackAlarm", TimerPresets.Starter_pack_alarm_time, false);
            }
            CoreData.MainData.CountOfStartingGame++;
            PlayerPrefs.DeleteKey("BigfootOfferInCurrentSession");
            PlayerPrefs.DeleteKey("DailyChallengeOfferInCurrentSession");
            CoreDataSocial.BigFootOfferIterator++;
            // Cycles the iterator. For example, 12 becomes 13, which wraps to 3, so after the
            // first wrap it stays within 3 to 12.
            if (CoreDataSocial.BigFootOfferIterator>12) {
                CoreDataSocial.BigFootOfferIterator = 3;
            }
            Debug.Log("(4b7eb7-1) startLoadMenu end");
        }

        private SceneSwitcher.Scene getFirstScene()
        {
            // A player with no races yet goes straight into mission 1 in normal mode instead of
            // the menu.
            if (CoreData.MainData.TotalRaceCount == 0)
            {
                CoreData.gameMode = CoreData.GameModes.Normal;
                TORDATOR.RC2Utill.SetCurrentLevelByMissionId(1);
                Debug.Log("(9317f3) getFirstScene return SceneSwitcher.Scene.Game");
                return  SceneSwitcher.Scene.Game;

            }
            Debug.Log("(9317f3) getFirstScene return SceneSwitcher.Scene.MenuNew");
            return SceneSwitcher.Scene.MenuNew;
        }

        private IEnumerator loadLevel()
        {
            Debug.Log("(4d6e7-0) loadLevel");
            yield return new WaitForSeconds(1.0f);
            progressBar.gameObject.SetActive(true);
            CoreData.gameState = CoreData.GameState.startLoadingMenu;
            // The scene enum value is used directly as the build index.
            var async = SceneManager.LoadSceneAsync((int)getFirstScene());

            while (!async.isDone) {
                // The bar width follows load progress. For example, 960 * 0.5 gives a bar 480
                // wide.
                progressBar.dimensions = new Vector2(maxSizeBar * async.progress, progressBar.dimensions.y);
                yield return null;
            }
            // The loop exits as soon as isDone is true without drawing that frame, so the bar is
            // set to full width here.
            progressBar.dimensions = new Vector2(maxSizeBar, progressBar.dimensions.y);
            Debug.Log("(4d6e7-1) loadLevel end");
        }
    }
}
