namespace TORDATOR
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using RC;
    using UnityEngine;

    /// <summary>
    /// The Planets page (PlayMenu): one PlanetsPlane per planet listed here, in the menu order of
    /// the level table, with the price the table holds and the Halloween candies the planet gives
    /// today.
    /// </summary>
    public class PlanetsPlaneGenerator : PlaneGenerator<PlanetsPlane>
    {
        /// <summary>
        /// Static so the scroll position survives the menu scene being loaded again.
        /// </summary>
        private static float oldScollPosition;

        [SerializeField, Header("PlanetsPlaneGenerator")]
        private Page page;

        [SerializeField]
        private float startPauseTime;

        [SerializeField]
        private float intervalTime;

        [SerializeField]
        private LevelInfo[] levels = new LevelInfo[0];

        private List<LevelInfo> sortedLevels = new List<LevelInfo>();

        protected override void preGenerationInitialize()
        {
            // A planet missing from the loaded and remote config enters the table with the values
            // set here; the table then decides price and menu position.
            foreach (LevelInfo level in levels)
            {
                CoreDataLoader.AddLevelConfig(level);
                level.Cost = CoreDataShop.LevelsConfig[level.LevelName].Cost;
                level.LevelPositionInMenu = CoreDataShop.LevelsConfig[level.LevelName].LevelPositionInMenu;
            }
            // OrderBy is stable, so planets with the same position keep the order listed here.
            sortedLevels = levels.OrderBy(level => level.LevelPositionInMenu).ToList();
            CoreDataShop.UpdateTodaysLevelsForAccessToCandy();

            numberOfPlanes = sortedLevels.Count;
            numberOfDotPage = sortedLevels.Count;
            calculateMaximumVisibleArea();
            saveScrollPosition(oldScollPosition, x => oldScollPosition = x);

            page.OnComeInStart = comeInThisPage;
            page.OnGoOutStart = Close;
        }

        protected override void postGenerationInitialize()
        {
            // Only the visible range is shown; Open reveals it plane by plane.
            foreach (var plane in planes)
            {
                plane.gameObject.SetActive(false);
            }
            for (var index = scrollManager.LeftVisiblePlane; index <= scrollManager.RightVisiblePlane; index++)
            {
                planes[index].gameObject.SetActive(true);
            }
        }

        protected override void setContentOfPlane(PlanetsPlane plane, int index)
        {
            LevelInfo level = sortedLevels[index];
            plane.name = level.LevelName.ToString();
            plane.SetContent(level);
            // Candies show only on the planets that give them today while the event runs.
            plane.SetCandy(CoreDataShop.HasLevelAccessToCandy((int)level.LevelName) ? level.numberOfCandy : 0);
        }

        private IEnumerator open()
        {
            for (int index = scrollManager.LeftVisiblePlane; index <= scrollManager.RightVisiblePlane; index++)
            {
                planes[index].gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(startPauseTime);

            for (int index = scrollManager.LeftVisiblePlane; index <= scrollManager.RightVisiblePlane; index++)
            {
                planes[index].gameObject.SetActive(true);
                planes[index].OnEnter();
                yield return new WaitForSeconds(intervalTime);
            }
        }

        public void Open()
        {
            StartCoroutine(open());
        }

        public void Close()
        {
            for (var index = scrollManager.LeftVisiblePlane; index <= scrollManager.RightVisiblePlane; index++)
            {
                planes[index].OnExit();
            }
        }

        private void comeInThisPage()
        {
            // Prices are paid in coins here, so the balance bar is shown on this page.
            BarController.Show(this);
            KTplayButtonController.Show(this);
            // The candy days follow the date, so they are looked up again on every visit.
            CoreDataShop.UpdateTodaysLevelsForAccessToCandy();
            for (var index = 0; index < planes.Count; index++)
            {
                planes[index].SetCandy(CoreDataShop.HasLevelAccessToCandy((int)sortedLevels[index].LevelName) ? sortedLevels[index].numberOfCandy : 0);
            }
            Open();
        }
    }
}
