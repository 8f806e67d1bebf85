/*
 * A menu page placed on a grid of screen-sized cells. On enable it subscribes to
 * PageController.UpdatePosition and moves itself to its cell, so a zoom change reflows every
 * active page. PageController calls CameraComesToPageStart and CameraGoOutFromePage around camera
 * moves, and the four actions let other code hook those moments.
 */
namespace TORDATOR
{
    using System;
    using UnityEngine;

    public class Page : MonoBehaviour
    {
        /// <summary>
        /// Each action starts as an empty delegate, so it can be invoked with no subscribers.
        /// </summary>
        public System.Action OnComeInEnd = delegate { };
        public System.Action OnComeInStart = delegate { };
        public System.Action OnGoOutEnd = delegate { };
        public System.Action OnGoOutStart = delegate { };
        public const string PAGE_LOG_CODE = "(7fa8c";

        [SerializeField]
        private Vector2 pagePosition;
        public bool CanShowOffers = true;
        /// <summary>
        /// Read by PageController.GoBackFunc, which refuses to go back while this page is current.
        /// </summary>
        public bool LockBack;
        [HideInInspector]
        public Pages.Id PageId;

        public void CameraComesToPageStart()
        {
            // Switching off and on forces OnDisable and OnEnable, which resubscribe and recompute
            // the position before OnComeInStart fires.
            base.gameObject.SetActive(false);
            base.gameObject.SetActive(true);
            Debug.Log("(7fa8c-9142b) OnComeInStart " + this.PageId.ToString());
            this.OnComeInStart();
        }

        public void CameraGoOutFromePage()
        {
            // Deactivating also unsubscribes the page from position updates until it is shown
            // again.
            base.gameObject.SetActive(false);
            Debug.Log("(7fa8c-46c15) OnGoOutEnd " + this.PageId.ToString());
            this.OnGoOutEnd();
        }

        public void GoBack()
        {
            PageController.GoBackFunc();
        }

        private void OnDisable()
        {
            PageController.UpdatePosition -= new Action(this.UpdatePosition);
        }

        private void OnEnable()
        {
            PageController.UpdatePosition += new Action(this.UpdatePosition);
            this.UpdatePosition();
        }

        public static Vector3 GetPagePosition(Vector2 page, float z = 0)
        {
            // Page coordinates count whole screens: on a 10 by 6 unit screen, page (1, -1) maps to
            // (10, -6, z).
            Vector3 vector = new Vector3(CameraConfig.ScreenWidthPerUnits * page.x, CameraConfig.ScreenHeightPerUnits * page.y, z);
            Debug.Log("(7fa8c-43444d) GetPagePosition: " + vector.ToString() + " page: " + page.ToString());
            return vector;
        }

        public void MoveToPageByName(string name)
        {
            PageController.MoveToPageFunc(Pages.Get(name));
        }

        public static void SetPagePosition(Transform anchor, Vector2 page)
        {
            Debug.LogFormat("(7fa8c-982f09) anchor.name : {0}, page : {1}", anchor.name, page.ToString());
            // Keeps the anchor's own z, so only x and y move.
            anchor.localPosition = GetPagePosition(page, anchor.localPosition.z);
        }

        public override string ToString()
        {
            return string.Format("(7fa8c-5b3c90) Page name : {0}, positionPerPages : {1}, localPositionPerUnits : {2}, globalPositionPerUnit : {3}", new object[] { base.name, this.pagePosition, base.transform.localPosition, base.transform.position });
        }

        public void UpdatePosition()
        {
            Debug.Log("(7fa8c-21a530) UpdatePosition" + this.ToString());
            SetPagePosition(base.transform, this.pagePosition);
        }

        public Vector2 PagePosition
        {
            get
            {
                return this.pagePosition;
            }
        }
    }
}
