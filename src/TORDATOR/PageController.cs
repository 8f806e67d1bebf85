/*
 * Moves the main menu camera between pages and keeps a back stack of page Ids. All state is
 * static: Awake copies the Inspector settings into statics, so one instance must have woken before
 * any static call. MoveToPageFunc pushes the current Id and GoBackFunc pops one; both then call
 * goToPage, which makes the target current, activates it, tweens the camera and starts
 * monitorCompletion. While that coroutine waits, isComplateCache is false and both calls are
 * ignored. When it ends, the old page is deactivated and the new page receives OnComeInEnd.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TORDATOR
{
    [AddComponentMenu("TORDATOR/PageController")]
    public class PageController : MonoBehaviour
    {
        [SerializeField]
        private DOEOpeningClosing openAnimation;
        private static System.Action onCompleteAction;
        private static DG.Tweening.Tweener cameraMoveAnimationCache;
        /// <summary>
        /// The top Id is the page GoBackFunc will show next.
        /// </summary>
        static Stack<Pages.Id> pageStack = new Stack<Pages.Id>();
        [SerializeField]
        private float duration = 0.5f;
        [SerializeField]
        private Ease easeType;
        [SerializeField]
        private AnimationCurve easeCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(1f, 1f) });
        [SerializeField]
        private Transform mainMenuCameraTransform;
        private static Transform MainMenuCameraTransform;
        private static float durationStatic;
        private static Ease easeTypeStatic;
        private static AnimationCurve easeCurveStatic;
        private static DOEOpeningClosing openAnimationStatic;
        /// <summary>
        /// Handle of the running monitorCompletion, kept so a newer transition or OnDisable can
        /// stop it.
        /// </summary>
        static Coroutine monitorСompletionCoroutine;
        static MonoBehaviour sourceCoroutine;

        public static  event System.Action UpdatePosition = delegate { };

        private static Pages.Id currentPageCache = Pages.Id.None;
        public static Pages.Id CurrentPage {
            get {
                return currentPageCache;
            }

            private set {
                currentPageCache = value;
            }
        }

        private static bool canShowOffers = false;
        public static bool CanShowOffers {
            get {
                return canShowOffers;
            }

            private set {
                canShowOffers = value;
            }
        }

        private static bool isComplateCache = true;
        public static bool IsComplate {
            get {
                return isComplateCache;
            }
        }

        /// <summary>
        /// Assigning a new tween kills the previous one without completing it, first invoking any
        /// pending onCompleteAction if that tween had not finished. It then applies the configured
        /// ease: the custom curve when easeType is INTERNAL_Custom, otherwise the preset.
        /// </summary>
        private static DG.Tweening.Tweener cameraMoveAnimation {
            get {
                return cameraMoveAnimationCache;
            }

            set {
                if (cameraMoveAnimationCache != null) {
                    if (!cameraMoveAnimation.IsComplete() && onCompleteAction != null) {
                        onCompleteAction();
                        onCompleteAction = null;
                    }
                    cameraMoveAnimationCache.Kill(false);
                }

                cameraMoveAnimationCache = value;
                if (easeTypeStatic == Ease.INTERNAL_Custom) {
                    cameraMoveAnimationCache.SetEase(easeCurveStatic);
                } else {
                    cameraMoveAnimationCache.SetEase(easeTypeStatic);
                }
            }
        }

        private void Awake()
        {
            MainMenuCameraTransform = this.mainMenuCameraTransform;
            durationStatic = this.duration;
            easeTypeStatic = this.easeType;
            easeCurveStatic = this.easeCurve;
            openAnimationStatic = this.openAnimation;
            // Coroutines started by the static methods run on this component.
            sourceCoroutine = this;
        }

        public void GoBackMethod()
        {
            GoBackFunc();
        }

        public static void GoBackFunc()
        {
            // Back is ignored mid-transition, on an empty stack, and from a page whose LockBack is
            // set.
            if (isComplateCache && pageStack.Count > 0) {
                Page from_ = Pages.Get(CurrentPage);
                if (from_.LockBack) return;

                Debug.LogFormat("(7fa8c-1e9eac) PageController.GoBackFunc stack : {0}", pageStackToString);
                // The Id is popped before the null check. An Id with no registered page, such as
                // None pushed while no page was current, is therefore consumed and nothing moves.
                Page pageId = Pages.Get(pageStack.Pop());
                if (pageId == null) return;

                goToPage(pageId);
            }
        }

        public void MoveToPageMethod(Page page)
        {
            MoveToPageFunc(page);
        }

        public void MoveToPageById(Pages.Id id)
        {
            Page page = Pages.Get(id);
            MoveToPageFunc(page);
        }

        public static void MoveToPageByIdFunc(Pages.Id id) {
            Page page = Pages.Get(id);
            MoveToPageFunc(page);
        }

        public static void MoveToPageFunc(Page page)
        {
            if (isComplateCache) {
                Debug.LogFormat("(7fa8c-1e9eac) PageController.MoveToPageFunc page.PageId:{0}, stack : {1}", page.PageId.ToString(), pageStackToString);
                // The current Id is pushed even when it equals the target or is None.
                pageStack.Push(CurrentPage);
                goToPage(page);
            }
        }

        public static void SetFisrtPage(Page page)
        {
            // Marks the page current without pushing to the stack, activating the page or moving
            // the camera.
            CurrentPage = page.PageId;
            CanShowOffers = page.CanShowOffers;
            Debug.LogFormat("(7fa8c-6f2afe) PageController.SetFisrtPage page.PageId : {0}, stack : {1}", page.PageId, pageStackToString);
        }

        public static void NextPage(Page newCurrentPage)
        {
            // Records the change on the back stack but neither moves the camera nor activates the
            // page.
            pageStack.Push(CurrentPage);
            setCurrentPage(newCurrentPage);
            Debug.LogFormat("(7fa8c-80b53) PageController.NextPage newCurrentPage.PageId : {0}, stack : {1}", newCurrentPage.PageId, pageStackToString);
        }

        public static void ReopenPage()
        {
            Page currentPage = Pages.Get(CurrentPage);
            Debug.Log("(7fa8c-530218) PageController.ReopenPage currentPage " + CurrentPage.ToString());
            if (currentPage == null) {
                Debug.Log("(7fa8c-530218) page : null");

                return;
            }
            Debug.Log("(7fa8c-530218) page.PagePosition : " + currentPage.PagePosition);
            // Places the camera at the page's cell at once, with no tween, then reactivates the
            // page.
            Page.SetPagePosition(MainMenuCameraTransform, currentPage.PagePosition);
            currentPage.CameraComesToPageStart();
        }

        private static Page setCurrentPage(Page page)
        {
            Page result = null;

            // While the current Id is None, no previous page is reported.
            if (CurrentPage != Pages.Id.None) {
                result = Pages.Get(CurrentPage);
            }

            CurrentPage = page.PageId;
            CanShowOffers = page.CanShowOffers;

            return result;
        }

        private static void goToPage(Page newCurrentPage)
        {
            // The new page is activated before the old page gets OnGoOutStart, so both are active
            // while the camera moves.
            Page current = setCurrentPage(newCurrentPage);
            newCurrentPage.CameraComesToPageStart();
            if (current != null) {
                Debug.Log("(7fa8c-27e5c2) OnGoOutStart " + current.PageId);
                current.OnGoOutStart();
            }
            // StartCoroutine runs monitorCompletion up to its first yield before returning. The
            // handle checked inside is therefore still the previous transition's, and that
            // coroutine is stopped there.
            monitorСompletionCoroutine = sourceCoroutine.StartCoroutine(monitorCompletion(current, newCurrentPage));
            Vector3 targetPointOfCamera = newCurrentPage.transform.position;
            // x and y come from the page's world position, and z from the camera's current local
            // z.
            targetPointOfCamera.z = MainMenuCameraTransform.localPosition.z;
            cameraMoveAnimationTweener(targetPointOfCamera);
        }

        private static void cameraMoveAnimationTweener(Vector3 newPositionOfCamera)
        {
            cameraMoveAnimation = MainMenuCameraTransform.DOMove(newPositionOfCamera, durationStatic);
        }

        private static IEnumerator monitorCompletion(Page current, Page target)
        {
            if (monitorСompletionCoroutine != null) {
                sourceCoroutine.StopCoroutine(monitorСompletionCoroutine);
                monitorСompletionCoroutine = null;
            }

            isComplateCache = false;
            // Ends just before the tween does, for example after 0.49 s for a 0.5 s duration, so
            // navigation reopens as the camera arrives.
            yield return new WaitForSeconds(durationStatic - 0.01f);
            isComplateCache = true;
            monitorСompletionCoroutine = null;
            if (current != null) {
                Debug.Log("(7fa8c-7f0eff) PageController.monitorCompletion CameraGoOutFromePage()" + target.PageId);
                current.CameraGoOutFromePage();
            }

            if (target != null) {
                Debug.Log("(7fa8c-7f0eff) OnComeInEnd " + target.PageId);
                target.OnComeInEnd();
            }
        }

        public static void Open()
        {
            openAnimationStatic.Open();
        }

        public static void CompleteOpen()
        {
            openAnimationStatic.CompleteOpen();
        }

        public static void ClearStack()
        {
            Debug.Log("(7fa8c-60a0d9) PageController.ClearStack Stack is empty");
            pageStack.Clear();
        }

        private static string pageStackToString {
            get {
                return string.Empty;
            }
        }

        private void OnEnable()
        {
            CameraConfig.OnCameraZoomFactorChanged += updateAllPages;
            // Places every active page for the current zoom right away, and again on each zoom
            // change.
            updateAllPages();
        }

        private void OnDisable()
        {
            // Reopens navigation, so disabling mid-transition does not leave it locked.
            isComplateCache = true;
            if(monitorСompletionCoroutine != null) {
                StopCoroutine(monitorСompletionCoroutine);
                monitorСompletionCoroutine = null;
            }
            CameraConfig.OnCameraZoomFactorChanged -= updateAllPages;
        }

        private void updateAllPages()
        {
            PageController.UpdatePosition();
        }
    }
}
