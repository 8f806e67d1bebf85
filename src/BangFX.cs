/*
 * Shows a one-shot hit effect. The object starts inactive; Show places it, gives it a random tilt
 * and a random sprite for the effect type, activates it and deactivates it again after destroyTime
 * seconds. Reassigning hideAnimation kills the previous tween, so a repeated Show restarts the
 * timer.
 */
using DG.Tweening;
using RC.Fx;
using UnityEngine;

public class BangFX : MonoBehaviour
{
    private const float minRotateAngle = -35f;
    private const float maxRotateAngle = 35f;

    [SerializeField]
    private tk2dSprite effectSprite;

    [SerializeField]
    private float destroyTime = 1f;

    [SerializeField]
    private Transform trElement;

    //animations
    private Tweener hideAnimationCache;

    private Tweener hideAnimation
    {
        get { return hideAnimationCache; }
        set
        {
            if (hideAnimationCache != null)
            {
                hideAnimationCache.Kill(false);
            }

            hideAnimationCache = value;
        }
    }

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Show(FxConfig.EffectType effectType, Vector3 position)
    {
        float rndAngle = Random.Range(minRotateAngle, maxRotateAngle);
        Quaternion rndQuaternion = Quaternion.Euler(new Vector3(0, 0, rndAngle));
        trElement.rotation = rndQuaternion;

        trElement.position = position + new Vector3(0, 0, -9);

        // Moving to the current position changes nothing; the tween acts only as a
        // destroyTime-second timer that ends in hideObject.
        hideAnimation = trElement.DOMove(trElement.position, destroyTime).SetEase(Ease.Linear).OnComplete(hideObject);

        // Picks one sprite id at random from the list registered for this effect type, so the list
        // must not be empty.
        int num = Random.Range(0, FxConfig.VisualEffect[effectType].Count);
        effectSprite.SetSprite((int)FxConfig.VisualEffect[effectType][num]);
        gameObject.SetActive(true);
    }

    private void hideObject()
    {
        gameObject.SetActive(false);
    }
}
