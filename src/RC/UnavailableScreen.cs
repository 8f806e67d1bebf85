/*
 * One unavailable overlay shared by pages. Open moves it under the given object and plays its
 * opening animation, and Close plays the closing one only while it is active.
 */
using UnityEngine;

namespace RC {
    public class UnavailableScreen : MonoBehaviour {
        [SerializeField]
        private DOEOpeningClosing animationManager;
        
        private static UnavailableScreen instanceCache;
        public static UnavailableScreen Instance {
            get { return TORDATOR.RC2Utill.GetInstance(ref instanceCache); }
        }
        void Awake()
        {
            // The last instance to awake becomes the cached singleton, and its object starts
            // hidden.
            instanceCache = this;
            gameObject.SetActive(false);
        }

        public static void Open(MonoBehaviour obj) {
            var script = Instance;
            if (script == null) {
                return;
            }
            script.transform.parent = obj.transform;
            var pos = script.transform.localPosition;
            // Centres the overlay on its new parent in x and y, keeping its own z.
            pos.x = pos.y = 0f;
            script.transform.localPosition = pos;

            script.animationManager.Open();
        }

        public static void Close() {
            var script = Instance;
            // An inactive screen is already closed, so nothing is played.
            if (script == null || !script.gameObject.activeSelf) {
                return;
            }
            script.animationManager.Close();
        }
    }
}
