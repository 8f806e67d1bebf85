/*
 * Plays the finish pointer's screen and lamp animations. When the screen clip first completes, it
 * switches to the ScreenPlayAnimation clip, stops control sound effects and, half a second later,
 * registers the finish splash.
 */
using System.Collections;
using UnityEngine;

public class PointerFinishAnimationController : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteAnimator screenAppSpriteAnimator;

    [SerializeField]
    private tk2dSpriteAnimator lightLampSpriteAnimator;

    private void OnEnable()
    {
        screenAppSpriteAnimator.AnimationCompleted += screenAppAnimationCompleteDelegate;
    }

    private void OnDisable()
    {
        screenAppSpriteAnimator.AnimationCompleted -= screenAppAnimationCompleteDelegate;
    }

    public void Play()
    {
        screenAppSpriteAnimator.gameObject.SetActive(true);
        lightLampSpriteAnimator.gameObject.SetActive(true);

        screenAppSpriteAnimator.Play();
        lightLampSpriteAnimator.Play();
    }

    private IEnumerator OpenSplashFinish()
    {
        RC.AudioManager.StopControlFxAudio();
        yield return new WaitForSeconds(0.5f);
        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashFinish);
    }

    private void screenAppAnimationCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        // Unsubscribing here makes the handler run only once per enable, so the end of the
        // ScreenPlayAnimation clip does not reopen the splash.
        screenAppSpriteAnimator.AnimationCompleted -= screenAppAnimationCompleteDelegate;
        screenAppSpriteAnimator.Play("ScreenPlayAnimation");

        // The coroutine is started by name, so it must match the OpenSplashFinish method name
        // exactly.
        StartCoroutine("OpenSplashFinish");
    }
}
