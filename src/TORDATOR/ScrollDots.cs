using System.Collections.Generic;
using UnityEngine;

namespace TORDATOR
{
    /// <summary>
    /// Page dots under a scrolling row: one dot per page, the dot of the current page lit. Zero
    /// pages hide the dots.
    /// </summary>
    public class ScrollDots : MonoBehaviour
    {
        [SerializeField] private GameObject dotPref;
        [SerializeField] private GameObject activeDot;
        [SerializeField] private float spaceBetweenDots = 0.3f;

        private readonly List<GameObject> dots = new List<GameObject>();
        private int numberOfDotPage;

        public int NumberOfDotPage
        {
            get { return numberOfDotPage; }
            set
            {
                numberOfDotPage = value;
                rebuild();
            }
        }

        /// <summary>
        /// Lights the dot nearest to the scroll value (0..1): with 5 dots, 0.5 lights the third.
        /// </summary>
        public void UpdateScrollDots(float value)
        {
            if (numberOfDotPage <= 0)
                return;
            int index = (int)Mathf.Round(Mathf.Clamp01(value) * (numberOfDotPage - 1));
            Vector3 pos = dots[index].transform.localPosition;
            activeDot.transform.localPosition = new Vector3(pos.x, pos.y, activeDot.transform.localPosition.z);
        }

        /// <summary>
        /// The prefab is the first dot; the row is centred on this object.
        /// </summary>
        private void rebuild()
        {
            gameObject.SetActive(numberOfDotPage > 0);
            if (dots.Count == 0)
                dots.Add(dotPref);
            while (dots.Count < numberOfDotPage)
            {
                GameObject dot = Instantiate(dotPref);
                dot.transform.parent = dotPref.transform.parent;
                dots.Add(dot);
            }
            float left = -(numberOfDotPage - 1) * spaceBetweenDots / 2f;
            for (int i = 0; i < dots.Count; i++)
            {
                dots[i].SetActive(i < numberOfDotPage);
                dots[i].transform.localPosition = new Vector3(left + i * spaceBetweenDots, 0, dotPref.transform.localPosition.z);
            }
            UpdateScrollDots(0);
        }
    }
}
