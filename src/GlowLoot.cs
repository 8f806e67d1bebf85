/*
 * Spins a loot item's glow sprite about z while its renderer is on screen and stops when it leaves
 * the screen. Each tween turns the glow to 180 degrees over 15 seconds and restarts 100 times. On
 * completion it starts another such tween, so the spin runs until it is killed.
 */
using DG.Tweening;
using UnityEngine;

public class GlowLoot : MonoBehaviour
{
    [SerializeField]
    protected tk2dSprite glow;

    private Tweener rotateAnimationCache;

    private Tweener rotateAnimation
    {
        get { return rotateAnimationCache; }
        set
        {
            if (rotateAnimationCache != null)
            {
                rotateAnimationCache.Kill(false);
            }

            rotateAnimationCache = value;
        }
    }

    private Transform glowTransformCache;

    private Transform glowTransform
    {
        get
        {
            if (glowTransformCache == null)
            {
                glowTransformCache = glow.transform;
            }

            return glowTransformCache;
        }

        set { glowTransformCache = value; }
    }

    private void OnBecameVisible()
    {
        rotateAnimation = glowTransform.DORotate(new Vector3(0, 0, 180), 15).SetLoops(100, LoopType.Restart).SetEase(Ease.Linear).OnComplete(startRotateAgain);
    }

    private void OnBecameInvisible()
    {
        if (rotateAnimation != null)
        {
            // Kill(false) skips completion, so startRotateAgain is not called, and the spin stays
            // stopped until the renderer becomes visible again.
            rotateAnimation.Kill(false);
        }
    }

    private void startRotateAgain()
    {
        rotateAnimation = glowTransform.DORotate(new Vector3(0, 0, 180), 15).SetLoops(100, LoopType.Restart).SetEase(Ease.Linear).OnComplete(startRotateAgain);
    }
}
