/*
 * Drives a custom scrollbar for a tk2d scrollable area. The area's scroll value, from 0 to 1, sets
 * the thumb's x within the bar's length, centred on zero. Dragging the bar runs a coroutine on the
 * host behaviour that turns each touch x into a target value and tweens the area toward it.
 * OnEnable must run first, because it stores the host used to run coroutines and to measure
 * positions.
 */
namespace RC.UI
{
    using DG.Tweening;
    using System;
    using System.Collections;
    using UnityEngine;

    [Serializable]
    class RCScrollbar
    {
        [SerializeField] private tk2dUIScrollableArea scrollableArea;
        [SerializeField] private tk2dUIItem          scrollBar;
        [SerializeField] private Transform           thumbTransform;
        /// <summary>
        /// Bar length in local units; the thumb moves from -6.75 to 6.75 with the default 13.5.
        /// </summary>
        [SerializeField] private float               scrollBarLength = 13.5f;
        private MonoBehaviour                        devMenu;
        private Tween                                areaAnimation;
        private Vector3                              thumbPosition;
        /// <summary>
        /// Seconds each tween takes to move the area toward the target.
        /// </summary>
        private float                                duration = 0.3f;

        public void OnEnable(MonoBehaviour monoBehaviour)
        {
            devMenu = monoBehaviour;
            // Keeps the thumb's original depth, since only x is changed later.
            thumbPosition = new Vector3(0.0f, 0.0f, thumbTransform.localPosition.z);

            scrollBar.OnDown += onDown;
            scrollableArea.OnScroll += onScroll;

            scrollableArea.VisibleAreaLength = CameraConfig.ScreenWidthPerUnits;
            // Places the thumb for the current scroll value at once, without waiting for the first
            // scroll event.
            onScroll(scrollableArea); 
        }

        public void OnDisable()
        {
            scrollBar.OnDown -= onDown;
            scrollableArea.OnScroll -= onScroll;
        }

        private void onDown()
        {
            devMenu.StartCoroutine(onDownCourutine());
        }

        /// <summary>
        /// Runs until the touch ends or is cancelled, reading the bar's touch again after each
        /// fixed-update wait so the drag follows the finger.
        /// </summary>
        private IEnumerator onDownCourutine()
        {
            var touch = scrollBar.Touch;
            while (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                // Converts touch x from pixels to world units measured from the screen centre,
                // then shifts it by the offset between the host and the bar.
                var target = (touch.position.x - CameraConfig.ScreenWidth / 2) / CameraConfig.PixelsPerMeter;
                target += devMenu.transform.position.x - scrollBar.transform.position.x;
                target = Mathf.Clamp(target, -scrollBarLength / 2, scrollBarLength / 2);
                // Maps -L/2..L/2 to 0..1; a touch at the bar's centre gives 0 / 13.5 + 0.5 = 0.5.
                moveArea(target / scrollBarLength + 0.5f);
                yield return new WaitForFixedUpdate();
                touch = scrollBar.Touch;
            }
        }

        private void onScroll(tk2dUIScrollableArea scroll)
        {
            // Inverse of the drag mapping: a Value of 1 puts the thumb at (1 - 0.5) × 13.5 = 6.75.
            var downScrollbarPosition = (scrollableArea.Value - 0.5f) * scrollBarLength;
            thumbPosition.x = downScrollbarPosition;
            thumbTransform.localPosition = thumbPosition; 
        }

        private void moveArea(float target)
        {
            target = Mathf.Clamp(target, 0.0f, 1.0f);
            // Tweens the area's Value to the clamped target, handing the areaAnimation field to
            // DOEAnimation.SetTween by reference.
            DOEAnimation.SetTween(ref areaAnimation, DOTween.To(() => scrollableArea.Value, value => scrollableArea.Value = value, target, duration));
        }
    }
}
