/*
 * Blocking "syncing, please wait" splash. While it is enabled, a DOTween tween spins a ring icon
 * without end and menu clicks are ignored. The title texts are set in Awake and again on each
 * enable.
 */
using DG.Tweening;
using UnityEngine;

namespace RC.UI
{
    public class SplashLockScreen : SplashBase
    {
        private const float rotateTime = 3.0f;

        [SerializeField]
        private ShadowTextMesh titleMesh;
        [SerializeField]
        private ShadowTextMesh subTitleMesh;
        [SerializeField]
        private Transform syncRingIcon;
        private Tweener rotateAnimationCache;
        /// <summary>
        /// Assigning a new tween kills the one held before, so reopening never leaves two rotations
        /// running on the ring.
        /// </summary>
        private Tweener rotateAnimation
        {
            get
            {
                return rotateAnimationCache;
            }
            set
            {
                if (rotateAnimationCache != null)
                {
                    rotateAnimationCache.Kill();
                }
                rotateAnimationCache = value;
            }
        }

        public SplashLockScreen() { }

        protected override void Awake()
        {
            base.Awake();
            this.titleMesh.setText(TextPresets.Get(TextPresets.SYNCING));
            this.subTitleMesh.setText(TextPresets.Get(TextPresets.PLEASE_WAIT));
            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            // Resetting to zero first makes each loop run from 0 to 180 degrees over rotateTime
            // (three seconds), whatever angle the last opening stopped at. Linear ease with -1
            // loops repeats it until OnDisable kills it.
            syncRingIcon.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            rotateAnimation = syncRingIcon.DORotate(new Vector3(0, 0, 180), rotateTime)
                .SetEase(Ease.Linear).SetLoops(-1);

            this.titleMesh.setText(TextPresets.Get(TextPresets.SYNCING));
            this.subTitleMesh.setText(TextPresets.Get(TextPresets.PLEASE_WAIT));
        }

        protected override void OnDisable()
        {
            if (rotateAnimation != null)
            {
                rotateAnimation.Kill();
            }
        }

        /// <summary>
        /// Empty override: menu clicks do nothing while this screen is up.
        /// </summary>
        protected override void menuUIItemClick()
        {

        }
    }
}
