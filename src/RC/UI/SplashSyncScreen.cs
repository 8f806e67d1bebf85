using DG.Tweening;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Shown while the profile is being sent to the sync server: "Syncing / please wait" and a
    /// spinning ring. Unlike the lock screen it does not block other splashes, and it does not
    /// pause the game. SyncManager opens and closes it; the player cannot.
    /// </summary>
    public class SplashSyncScreen : SplashBase
    {
        private const float rotateTime = 3.0f;

        [SerializeField]
        private ShadowTextMesh titleMesh;
        [SerializeField]
        private ShadowTextMesh subTitleMesh;
        [SerializeField]
        private Transform syncRingIcon;

        private Tweener rotateAnimation;

        protected override void OnEnable()
        {
            titleMesh.setText(TextPresets.Get(TextPresets.SYNCING));
            subTitleMesh.setText(TextPresets.Get(TextPresets.PLEASE_WAIT));
            syncRingIcon.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            rotateAnimation = syncRingIcon.DORotate(new Vector3(0, 0, 180), rotateTime)
                .SetEase(Ease.Linear).SetLoops(-1);
        }

        protected override void OnDisable()
        {
            if (rotateAnimation != null)
            {
                rotateAnimation.Kill();
            }
        }

        protected override void menuUIItemClick()
        {
        }

        /// <summary>
        /// The back button is taken (nothing else reacts to it) but does not close the screen.
        /// </summary>
        public override bool AndroindBackButtonPress()
        {
            return true;
        }
    }
}
