/*
 * Builds the challenge-type menu: one ChallengeTypePlane per container, revealed one after another
 * when the page comes in and closed when it goes out. Awake creates the planes and hooks the page
 * callbacks. Start places each plane in its container and assigns its level type. Open and Close
 * drive the planes' enter and exit animations.
 */
using RC.Level;
using RC.UI;
using System.Collections;
using UnityEngine;

namespace TORDATOR
{
    public class ChallengeTypeGenerator : MonoBehaviour
    {
        private static ChallengeTypeGenerator _instance;
        /// <summary>
        /// Returns the instance set in Awake, or searches the scene when none has awoken yet.
        /// </summary>
        public static ChallengeTypeGenerator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ChallengeTypeGenerator>();
                }
                return _instance;
            }
        }
        [SerializeField]
        private float startPauseTime;
        [SerializeField]
        private float intervalTime;

        [SerializeField]
        private ChallengeTypePlane pref;
        [SerializeField]
        private GameObject[] containers;
        [SerializeField]
        private Level.LevelType[] types;
        [SerializeField]
        private SimpleBtn backBtn;
        [SerializeField]
        private Page pagePositionManager;

        private ChallengeTypePlane[] planes;
        /// <summary>
        /// The plane count equals the container count, and the prefab itself serves as plane 0.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            planes = new ChallengeTypePlane[containers.Length];
            planes[0] = pref;
            for (int i = 1; i < planes.Length; i++)
            {
                planes[i] = Instantiate(pref);
            }
            pagePositionManager.OnComeInStart = onComeInStart;
            pagePositionManager.OnGoOutStart = onGoOutStart;
            
        }
        private void Start()
        {
            // types is indexed in step with containers, so it needs at least as many entries.
            for (int i = 0; i < containers.Length; i++)
            {
                var plane = planes[i];
                plane.transform.parent = containers[i].transform;
                plane.transform.localPosition = Vector3.zero;
                plane.SetContent(types[i]);
            }
        }

        /// <summary>
        /// All planes are hidden first; after startPauseTime each is shown and entered in turn,
        /// intervalTime apart, last to first when inverse is set. Example: three planes, pause 0.2
        /// and interval 0.1 show the planes at 0.2, 0.3 and 0.4 s.
        /// </summary>
        private IEnumerator open(bool inverse)
        {
            foreach(var plane in planes)
                plane.gameObject.SetActive(false);
            yield return new WaitForSeconds(startPauseTime);
            if (inverse)
            {
                for (int i = planes.Length - 1; i >= 0; i--)
                {
                    planes[i].gameObject.SetActive(true);
                    planes[i].OnEnter();
                    yield return new WaitForSeconds(intervalTime);
                }
            }
            else
            {
                for (int i = 0; i < planes.Length; i++)
                {
                    planes[i].gameObject.SetActive(true);
                    planes[i].OnEnter();
                    yield return new WaitForSeconds(intervalTime);
                }
            }
        }

        public void Open(bool inverse = false)
        {
            StartCoroutine(open(inverse));
        }

        public void Close()
        {
            for(int i = 0; i < planes.Length; i++)
            {
                planes[i].OnExit();
            }

        }

        /// <summary>
        /// Leaving this page opens the main menu before the planes play their exit animation.
        /// </summary>
        private void onGoOutStart()
        {
            MainMenuPlaneGenerator.Instance.Open();
            Close();
        }
        private void onComeInStart()
        {
            BarController.Show(this);
        }
    }
}
