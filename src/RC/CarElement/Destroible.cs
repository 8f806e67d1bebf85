/*
 * Holds inspector-assigned prefabs for a part's broken pieces and its bang effect, exposed
 * read-only. It also holds a static shock-absorption callback that starts as an empty lambda, so
 * it can be invoked before anything subscribes.
 */
using UnityEngine;

namespace RC.CarElement
{
    [System.Serializable]
    internal class Destroible
    {
        [SerializeField] private GameObject  brokenObjectPref;

        [SerializeField] private GameObject[] brokenObjectsPref;

        [SerializeField] private BangFX bangFxPref;

        public static System.Action<float> DestroyShockAbsorption = force => { };

        public GameObject BrokenObjectPref
        {
            get
            {
                return brokenObjectPref;
            }
        }

        public GameObject[] BrokenObjectsPref
        {
            get
            {
                return brokenObjectsPref;
            }
        }

        public BangFX BangFxPref
        {
            get
            {
                return bangFxPref;
            }
        }
    }
}
