using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RC
{
    // Switches between the game's scenes behind a cross-fade cover. The cover goes on when a
    // switch starts (or by TurnOnCrossFadeElement) and the new scene takes it off, either with
    // the fade-in or at once; while it is on, sound effects are muted (AudioManager).
    public static class SceneSwitcher
    {
        // Values are the build indexes of the scenes.
        public enum Scene
        {
            Loader = 0,
            MenuNew = 1,
            Game = 2
        }

        public static bool CrossFadeActive { get; private set; }

        // Covers the screen and loads the scene at the end of this frame, so the caller can still
        // prepare the level (CoreData.CurrentLevel) after this call. The runner runs the switch.
        public static void SwitchToScene(Scene scene, MonoBehaviour runner)
        {
            TurnOnCrossFadeElement();
            runner.StartCoroutine(switchToScene(scene));
        }

        public static void StartFadeInAnimation()
        {
            CrossFadeActive = false;
        }

        public static void TurnOnCrossFadeElement()
        {
            CrossFadeActive = true;
        }

        public static void TurnOffCrossFadeElement()
        {
            CrossFadeActive = false;
        }

        private static IEnumerator switchToScene(Scene scene)
        {
            yield return new WaitForEndOfFrame();
            SceneManager.LoadSceneAsync((int)scene);
        }
    }
}
