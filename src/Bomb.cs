/*
 * Animates a bomb each time it is enabled: it rises endPositionOy units and grows to 1.2 scale
 * over moveTime, then explodes. The explosion shows the bang effect and, 0.2 seconds later, hides
 * the mesh and pushes each rigidbody that has a collider within radius 7 away from the bomb's
 * centre.
 */
using DG.Tweening;
using RC.Fx;
using System.Collections;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer meshRenderer;

    [SerializeField]
    private Transform trElement;

    [SerializeField]
    private BangFX bangFx;

    [SerializeField]
    private float moveTime = 1f;

    [SerializeField]
    private float endPositionOy = 2f;

    //animations
    private Tweener moveAnimationCache;

    private Tweener scaleAnimationCache;

    private Tweener moveAnimation
    {
        get { return moveAnimationCache; }
        set
        {
            if (moveAnimationCache != null)
            {
                moveAnimationCache.Kill(false);
            }

            moveAnimationCache = value;
        }
    }

    private Tweener scaleAnimation
    {
        get { return scaleAnimationCache; }
        set
        {
            if (scaleAnimationCache != null)
            {
                scaleAnimationCache.Kill(false);
            }

            scaleAnimationCache = value;
        }
    }

    private void OnEnable()
    {
        Vector3 endPosition = trElement.position + new Vector3(0, endPositionOy, 0);
        // Both tweens run for moveTime, but only the move tween triggers the explosion.
        moveAnimation = trElement.DOMove(endPosition, moveTime).SetEase(Ease.Linear).OnComplete(activateBomb);
        scaleAnimation = trElement.DOScale(new Vector3(1.2f, 1.2f, 1.2f), moveTime).SetEase(Ease.Linear);
    }

    private void activateBomb()
    {
        bangFx.Show(FxConfig.EffectType.Bomb, trElement.position);
        StartCoroutine(bombReaction());
    }

    private IEnumerator bombReaction()
    {
        yield return new WaitForSeconds(0.2f);
        meshRenderer.enabled = false;
        Collider[] hitColliders = Physics.OverlapSphere(trElement.position, 7);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            // The force is mass times 4500 along the unit direction, so every body gets the same
            // acceleration whatever its mass. A collider exactly at the centre gets a zero vector
            // from Normalize and no push.
            Vector3 forceVector = hitColliders[i].transform.position - trElement.position;
            forceVector.Normalize();
            if (hitColliders[i].attachedRigidbody != null)
            {
                hitColliders[i].attachedRigidbody.AddForce(forceVector * hitColliders[i].attachedRigidbody.mass * 4500);
            }
        }
    }
}
