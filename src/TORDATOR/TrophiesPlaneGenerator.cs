/*
 * Builds one trophy plane per trophy in CoreDataShop, ordered by each trophy's Position, on top of
 * the shared PlaneGenerator flow. Plane index i shows the trophy whose ID is trophiesId[i]. Only
 * planes in the scroll manager's visible range are kept active. When the page comes in, those
 * planes are hidden and then revealed one after another; when it goes out, they play their exit.
 */
namespace TORDATOR
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using RC;
    using RC.DataItem;
    using UnityEngine;

    public class TrophiesPlaneGenerator : PlaneGenerator<TrophyPlane>
    {
        /// <summary>
        /// Static, so the value handed to saveScrollPosition outlives this instance.
        /// </summary>
        private static float oldScollPosition;

        [SerializeField]
        [Header("TrophyPlaneGenerator")]
        private Page page;

        [SerializeField]
        private float startPauseTime;

        [SerializeField]
        private float intervalTime;

        /// <summary>
        /// Trophy IDs in display order; setContentOfPlane maps a plane index to its trophy through
        /// this list.
        /// </summary>
        private List<int> trophiesId = new List<int>();

        private static TrophiesPlaneGenerator _instance = null;

        public static TrophiesPlaneGenerator Instance
        {
            get { return RC2Utill.GetInstance(ref _instance); }
        }

        protected override void preGenerationInitialize()
        {
            _instance = this;

            foreach (var trophyPair in CoreDataShop.AllTrophies.OrderBy(key => key.Value.Position))
            {
                this.trophiesId.Add(trophyPair.Key);
            }

            // Plane and dot counts both equal the trophy count, one dot per trophy.
            this.numberOfPlanes    = this.trophiesId.Count;
            this.numberOfDotPage   = trophiesId.Count;

            this.calculateMaximumVisibleArea();
            this.saveScrollPosition(oldScollPosition, x => oldScollPosition = x);

        }

        protected override void postGenerationInitialize()
        {
            this.page.OnComeInStart = this.comeInThisPage;
            this.page.OnGoOutStart  = this.Close;

            // All planes start hidden, and only the visible range is turned on, inclusive at both
            // ends.
            foreach (var plane in this.planes)
            {
                plane.gameObject.SetActive(false);
            }

            for (var index = this.scrollManager.LeftVisiblePlane; index <= this.scrollManager.RightVisiblePlane; index++)
            {
                this.planes[index].gameObject.SetActive(true);
            }
        }

        protected override void setContentOfPlane(TrophyPlane plane, int index)
        {
            CoreDataShop.AllTrophies[trophiesId[index]].CheckState();
            plane.name = CoreDataShop.AllTrophies[trophiesId[index]].Name;
            plane.SetContent(CoreDataShop.AllTrophies[trophiesId[index]]);
        }

        /// <summary>
        /// Example: with three visible planes, startPauseTime 0.5 and intervalTime 0.1, the planes
        /// appear 0.5, 0.6 and 0.7 seconds after Open.
        /// </summary>
        private IEnumerator open()
        {
            for (int index = this.scrollManager.LeftVisiblePlane; index <= this.scrollManager.RightVisiblePlane; index++)
            {
                this.planes[index].gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(this.startPauseTime);

            for (int index = this.scrollManager.LeftVisiblePlane; index <= this.scrollManager.RightVisiblePlane; index++)
            {
                this.planes[index].gameObject.SetActive(true);
                this.planes[index].OnEnter();
                yield return new WaitForSeconds(this.intervalTime);
            }
        }

        public void Open()
        {
            StartCoroutine(this.open());
        }

        /// <summary>
        /// Only planes in the current visible range play their exit.
        /// </summary>
        public void Close()
        {
            for (var index = this.scrollManager.LeftVisiblePlane; index <= this.scrollManager.RightVisiblePlane; index++)
            {
                this.planes[index].OnExit();
            }
        }

        private void comeInThisPage()
        {
            BarController.Instance.gameObject.SetActive(false);
            KTplayButtonController.Show(this);
            this.Open();
        }
    }
}
