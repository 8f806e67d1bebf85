/*
 * Marks a spot on the track that the rover can take once. The first trigger or ongoing collision
 * while the race runs, or while returning to the game, flags it, raises the static
 * OnCheckpointCompleted event with this instance, lights the lamp, floats and fades the label and
 * plays a sound. RoverStartPosition derives a respawn point from the settings' gizmo centre.
 * PriceOfCheckpoint turns the distance from the car container to that point into a cost scaled by
 * countOfTry. Each instance's Start clears the shared LastTakenCheckpoint.
 */
using RC;
using RC.UI;
using UnityEngine;
using DG.Tweening;

public class CheckPoint: MonoBehaviour
{
    public static CheckPoint LastTakenCheckpoint;

    private const float textAnimationTime = 1.5f;
    private const float ozDefPosition = 1f;

    [SerializeField]
    protected tk2dSprite checkPointLamp;
    [SerializeField]
    protected tk2dTextMesh ckeckPointTextMesh;
    [SerializeField]
    public CheckpointSettings checkpointSettings;

    private bool wasTriggered;

    private Transform objectTransformCache;
    /// <summary>
    /// Reads gameObject.transform once and caches it; the setter can replace the cached value.
    /// </summary>
    protected Transform objectTransform
    {
        get
        {
            if (objectTransformCache == null)
            {
                objectTransformCache = gameObject.transform;
            }
            return objectTransformCache;
        }
        set { objectTransformCache = value; }
    }

    [HideInInspector]
    public static float CoeffCoins = 1.0f;

    [SerializeField]
    public int countOfTry = 1;

    public Vector3 RoverStartPosition()
    {
        // Same point as the gizmo centre, lowered by yPosCoeff on the y axis.
        return new Vector3(checkpointSettings.gizmoCenter.position.x, checkpointSettings.gizmoCenter.position.y - yPosCoeff, checkpointSettings.gizmoCenter.position.z);
    }

    [SerializeField]
    private float yPosCoeff = 1f;
    public float CheckPointDistance()
    {
        // Half of the x distance from the car container to the start position; negative when the
        // container is already past it.
        return (RoverStartPosition().x - GameController.carContainerTransform.position.x) / 2;
    }

    public int PriceOfCheckpoint()
    {
        float distance = CheckPointDistance();
        // Rounds up to whole steps of 50. Example: start x 330 and container x 10 give distance
        // 160; 160/50 = 3.2 rounds up to 4, so with countOfTry 2 the price is 4*50*2 = 400. A
        // distance in (-50, 0] rounds to 0 and costs nothing.
        int priceStep = (int)Mathf.Ceil(distance / 50f);

        return priceStep * 50 * countOfTry;
    }

    void Start()
    {
        LastTakenCheckpoint = null;
        ckeckPointTextMesh.color = ColorPresets.TRANSPARENT;
        // Forces local z to ozDefPosition so the checkpoint sits at a fixed depth.
        setDefaultOzPosition();
    }

    protected void setDefaultOzPosition()
    {
        if (objectTransform.localPosition.z != ozDefPosition)
        {
            objectTransform.localPosition = new Vector3(objectTransform.localPosition.x, objectTransform.localPosition.y, ozDefPosition);
        }
    }

    public delegate void CheckPointAction(CheckPoint ckeckPoint);

    public static event CheckPointAction OnCheckpointCompleted;

    void OnTriggerEnter2D(Collider2D other)
    {
        triggerActionStart();
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        triggerActionStart();
    }

    private void triggerActionStart()
    {
        // The flag is set before the event fires, so repeated trigger or stay callbacks, including
        // any raised from handlers, return here; nothing clears it, so one instance fires once.
        if (wasTriggered) return;

        if (CoreData.gameState == CoreData.GameState.finish) return;

        // In any other state it returns without setting the flag, so a later contact can still
        // take the checkpoint.
        if (CoreData.gameState == CoreData.GameState.gameRuning || CoreData.gameState == CoreData.GameState.returnToGame)
        {
            wasTriggered = true;
            if (OnCheckpointCompleted != null) OnCheckpointCompleted(this);
        }
        else
        {
            return;
        }

        ckeckPointTextMesh.color = ColorPresets.NORMAL;
        // The label rises 2.5 units while fading to transparent, both linearly over
        // textAnimationTime.
        Vector3 endPosition = new Vector3(ckeckPointTextMesh.transform.position.x, ckeckPointTextMesh.transform.position.y + 2.5f, ckeckPointTextMesh.transform.position.z);
        ckeckPointTextMesh.DOColor(ColorPresets.TRANSPARENT, textAnimationTime).SetEase(Ease.Linear);
        ckeckPointTextMesh.transform.DOMove(endPosition, textAnimationTime).SetEase(Ease.Linear);
        checkPointLamp.gameObject.SetActive(true);


        AudioManager.PlayFx(AudioManager.ClipNameID.Loot_checkpoint);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Red wire box at the gizmo centre, sized by the settings' width and height with depth 1;
        // drawn in the editor only.
        Gizmos.DrawWireCube(checkpointSettings.gizmoCenter.position, new Vector3(checkpointSettings.gizmoWidth, checkpointSettings.gizmoHeight, 1));
    }

}
