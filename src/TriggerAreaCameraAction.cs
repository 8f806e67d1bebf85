/*
 * Hands the camera to this area while the head is inside: entry disables Head's follow updates and
 * tweens to this object with a set zoom; exit tweens back to the head, offset 5 on x, gives zoom
 * back to speed control and enables Head again.
 */
using UnityEngine;
using DG.Tweening;
using RC;

public class TriggerAreaCameraAction : TriggerAreaAction
{
    [SerializeField]
    private float zoom = 0.5f;

    [SerializeField]
    private float duration = 1;

    [SerializeField]
    private Ease ease = Ease.Linear;

    public override void OnTriggerAreaEnter(Head head)
    {
        head.enabled = false;

        var position = transform.position;

        GlobalCam.SetCameraPositionWithAnimation(position, zoom, duration, ease);
    }

    public override void OnTriggerAreaExit(Head head)
    {
        GlobalCam.SetCameraPositionWithAnimation(() =>
        {
            var pos = head.transform.position;
            pos.x += 5;
            return pos;
        }, zoom: -1, duration: duration, ease: ease);

        head.enabled = true;
    }
}
