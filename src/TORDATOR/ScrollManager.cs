/*
 * Maps a normalised tk2dUIScrollableArea value between 0 and 1 onto a row of equally sized planes
 * kept in a Pool. The pool's count sets the content length, and together with the visible length
 * this gives sharePlaneFromeContent, the scroll value per plane; every plane index and position
 * conversion divides or multiplies by it. UpdateVisiblePlanes compares the margin-extended visible
 * window with the one from its previous call and fires OnEnter or OnExit on planes crossing it.
 * FindeCurrentPlane picks the nearest plane and can snap to it. initialize sets the starting
 * window that later comparisons use.
 */
using DG.Tweening;
using RC;
using RC.UI;
using System;
using UnityEngine;

namespace TORDATOR
{
    public class ScrollManager<T>: GenerationData where T : BasePlane
    {
        private tk2dUIScrollableArea scroll;
        private BasePlane planePref;
        private Action<float> setterScrollPosition;
        /// <summary>
        /// Margin in planes added on both sides of the visible window, so planes enter a little
        /// before they scroll into view and exit a little after.
        /// </summary>
        private float enterAndExitLines;
        private Pool<T> planes;

        #region Properties
        private Tween scrollAnimationCache;
        /// <summary>
        /// Each assignment passes through DOEAnimation.SetTween together with the cached tween;
        /// KillAnimation assigns null.
        /// </summary>
        private Tween scrollAnimation { set { DOEAnimation.SetTween(ref scrollAnimationCache, value); } }
        public Pool<T> Planes { get { return planes; } }
        public int NumberOfPlanes { get { return planes.Count; }
            set { planes.Count = value; } }
        public float TotalSizeOfPlane
        {
            get
            {
                // Plane size along the scroll axis, taken from the prefab's total width or height.
                return scroll.scrollAxes == tk2dUIScrollableArea.Axes.XAxis ? planePref.TotalWidth : planePref.TotalHeight;
            }
        }
        private int currentPlaneCache;
        public int CurrentPlane { get { return currentPlaneCache; } }
        private int leftVisiblePlane;
        public int LeftVisiblePlane { get { return leftVisiblePlane; } }
        private int rightVisiblePlane;
        public int RightVisiblePlane { get { return rightVisiblePlane; } }
        /// <summary>
        /// Scroll value per plane; stays 1 until the content is longer than the visible area.
        /// </summary>
        private float sharePlaneFromeContent = 1;
        public float ScrollPosition { get { return scroll.Value; } }
        public float VisibleAreaLength
        {
            get
            {
                return scroll.VisibleAreaLength;
            }
            // A new visible length recomputes the share and the window bounds without firing enter
            // or exit.
            set
            {
                scroll.VisibleAreaLength = value;
                updateSharePlaneFromeContent();
                findVisiblePlanes();
            }
        }
        #endregion
        public ScrollManager(tk2dUIScrollableArea scroll, Pool<T> planes, float enterAndExitLines)
        {
            this.scroll = scroll;
            this.planes = planes;
            planePref = planes.Pref;
            // Subscribed so every pool resize updates the content length and the share.
            planes.OnCountChanged += onCountOfPlanesChanged;
            this.enterAndExitLines = enterAndExitLines;
        }
        /// <summary>
        /// The visible length is set first, so setting Count, which fires onCountOfPlanesChanged,
        /// computes the share with it. Then the current plane is found and snapped without
        /// animation, and the window baseline is computed. Returns itself for chaining.
        /// </summary>
        public ScrollManager<T> initialize(int numberOfPlanes, float visibleAreaLength, float scrollPosition, Action<float> setterScrollPosition)
        {
            scroll.VisibleAreaLength = visibleAreaLength;
            planes.Count = numberOfPlanes;
            this.setterScrollPosition = setterScrollPosition;
            FindeCurrentPlane(scrollPosition, snapping: true);
            findVisiblePlanes();
            
            return this;
        }

        public void KillAnimation()
        {
            scrollAnimation = null;
        }

        #region UI Scroll Managment
        public void UpdateVisiblePlanes(bool enterExitEnable)
        {
            // A NaN scroll value is treated as 0.
            float scrollPosition = float.IsNaN(scroll.Value) ? 0 : scroll.Value;
            // Example: five planes of size 10 give content 40; with visible 10 the share is 1/3
            // and the visible share is 1. At scroll 0.5 the current line is 1.5; with margin 0.5
            // the first plane is ceil(1.0) - 1 = 0 and the last is ceil(1 + 1.5 + 0.5) = 3, so the
            // window is 0-3.
            float shareVisibleAreaIn100 = scroll.VisibleAreaLength / TotalSizeOfPlane;
            float currentLine = scrollPosition / sharePlaneFromeContent;
            int firstVisiblePlane = (int)Mathf.Ceil(currentLine - enterAndExitLines) - 1;
            firstVisiblePlane = Mathf.Clamp(firstVisiblePlane, 0, planes.Count - 1);
            int lastVisiblePlane = (int)Mathf.Ceil(shareVisibleAreaIn100 + currentLine + enterAndExitLines);
            lastVisiblePlane = Mathf.Clamp(lastVisiblePlane, firstVisiblePlane, planes.Count - 1);
            // Passes the scroll value to the setter from initialize or SaveScrollPosition on every
            // call.
            if (setterScrollPosition != null)
            {
                setterScrollPosition(scrollPosition);
            }

            // Only planes between the old and new bounds get OnExit or OnEnter: moving from window
            // 0-3 to 1-4 exits plane 0 and enters plane 4. The bounds are stored even when
            // transitions are off, so the next enabled call compares against them.
            if (enterExitEnable)
            {
                if (leftVisiblePlane < firstVisiblePlane)
                {
                    for (int i = leftVisiblePlane; i < firstVisiblePlane; i++)
                    {
                        planes[i].OnExit();
                    }
                }
                else if(firstVisiblePlane < leftVisiblePlane)
                {
                    for (int i = firstVisiblePlane; i < leftVisiblePlane; i++)
                    {
                        planes[i].OnEnter();
                    }
                }
                if (lastVisiblePlane > rightVisiblePlane)
                {
                    for (int i = lastVisiblePlane; i > rightVisiblePlane; i--)
                    {
                        planes[i].OnEnter();
                    }
                }
                else if (rightVisiblePlane > lastVisiblePlane)
                {
                    for (int i = rightVisiblePlane; i > lastVisiblePlane; i--)
                    {
                        planes[i].OnExit();
                    }
                }
            }
            leftVisiblePlane = firstVisiblePlane;
            rightVisiblePlane = lastVisiblePlane;

        }

        /// <summary>
        /// Converts the index to a scroll value; unlike the float overload, it animates by default.
        /// </summary>
        public void FindeCurrentPlane(int indexOfPanel, bool withAnimation = true, float sensitivity = 0, bool snapping = false)
        {
            FindeCurrentPlane(indexOfPanel * sharePlaneFromeContent, withAnimation, sensitivity, snapping);
        }

        public void FindeCurrentPlane(float scrollPosition, bool withAnimation = false, float sensitivity = 0, bool snapping = false)
        {
            float currentPlane = 0;
            // At or below 0 the result is plane 0; at or above 1 it is 1 / share, the last plane
            // (3 when the share is 1/3).
            if (scrollPosition <= 0)
            {
                currentPlane = 0;
            }
            else if (scrollPosition >= 1)
            {
                currentPlane = 1 / sharePlaneFromeContent;
            }
            else
            {
                float olgPlane = currentPlaneCache;
                currentPlane = scrollPosition / sharePlaneFromeContent;
                // Sensitivity biases rounding toward the scroll direction relative to the previous
                // plane. With previous plane 1 and share 1/3, scroll 0.45 gives 1.35; sensitivity
                // 0.2 makes it 1.55, which rounds to plane 2, while without it the result stays 1.
                currentPlane += Mathf.Sign(currentPlane - olgPlane) * sensitivity;
                currentPlane = Mathf.Round(currentPlane);
            }
            currentPlaneCache = (int)currentPlane;
            // Snapping moves the scroll to the chosen plane's exact position.
            if(snapping)
                goToScrollPosition(currentPlane * sharePlaneFromeContent, withAnimation);
        }

        /// <summary>
        /// Clamped so indices past either end map to 0 or 1.
        /// </summary>
        public float GetPositionOfPlane(int plane)
        {
            return Mathf.Clamp01(plane * sharePlaneFromeContent);
        }

        /// <summary>
        /// Rounds to the nearest plane and clamps the result into the pool's range.
        /// </summary>
        public int GetPlanesIndexByScrollPosition(float postition)
        {
            int ind = (int)Mathf.Round(postition / sharePlaneFromeContent);
            return Mathf.Clamp(ind, 0, planes.Count - 1);
        }

        /// <summary>
        /// Aligns a stored value to its nearest plane without animation and keeps the setter for
        /// later reports.
        /// </summary>
        public void SaveScrollPosition(float value, Action<float> setter)
        {
            FindeCurrentPlane(value, false, 0, false);
            scroll.Value = currentPlaneCache * sharePlaneFromeContent;
            setterScrollPosition = setter;
        }
        #endregion

        #region private tools
        /// <summary>
        /// Baseline only, no enter or exit. The right bound uses floor + 1, so with the numbers
        /// above it is 4, where UpdateVisiblePlanes gives 3.
        /// </summary>
        private void findVisiblePlanes()
        {
            float scrollPosition = scroll.Value;
            float shareVisibleAreaIn100 = scroll.VisibleAreaLength / TotalSizeOfPlane;
            float currentLine = scrollPosition / sharePlaneFromeContent;
            leftVisiblePlane = (int)Mathf.Ceil(currentLine - enterAndExitLines) - 1;
            leftVisiblePlane = Mathf.Clamp(leftVisiblePlane, 0, planes.Count - 1);
            rightVisiblePlane = (int)Mathf.Floor(shareVisibleAreaIn100 + currentLine + enterAndExitLines) + 1;
            rightVisiblePlane = Mathf.Clamp(rightVisiblePlane, leftVisiblePlane, planes.Count - 1);
        }

        private void updateSharePlaneFromeContent()
        {
            // Plane size divided by the scrollable range: 10 / (40 - 10) = 1/3; when the content
            // fits the visible area it is 1.
            if(scroll.ContentLength > scroll.VisibleAreaLength)
                sharePlaneFromeContent = TotalSizeOfPlane / (scroll.ContentLength - scroll.VisibleAreaLength);
            else 
                sharePlaneFromeContent = 1;
        }

        private void goToScrollPosition(float scrollPosition, bool withAnimation = true)
        {
            // Does nothing when already pinned at an end and the target lies at or beyond that
            // same end, so overscroll starts no tween.
            if ((scroll.Value <= 0 && scrollPosition <= 0) || (scroll.Value >= 1 && scrollPosition >= 1))
            {
                return;
            }
            scrollPosition = Mathf.Clamp(scrollPosition, 0, 1); 
            if (withAnimation)
            {
                // Tweens from the current value to the target over 0.3 s and stores the tween
                // through scrollAnimation.
                scrollAnimation = DOTween.To(
                          () => { return scroll.Value; },
                          x => { scroll.Value = x; },
                          scrollPosition, 0.3f);
            }
            else
            {
                scroll.Value = scrollPosition;
            }
        }
        private void onCountOfPlanesChanged(object obj)
        {
            // Content length is (count - 1) plane sizes: five planes of size 10 give 40, and the
            // share is recomputed from it.
            scroll.ContentLength = (planes.Count - 1) * TotalSizeOfPlane;
            updateSharePlaneFromeContent();
        }
        #endregion
    }
}
