/*
 * Base for pack-offer splashes. On enable it scales its content from zero to full size, and on
 * close it scales the content back to zero before the base close runs. Either animation can be
 * switched off. It also collects PlaneGetEquipment panels through AddPlane so they can all be
 * reset to the Purchased state together.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace RC.UI
{
    public class SplashForPack : SplashBase
    {
        public bool EnableOpenAnimation = true;
        public bool EnableColseAnimation = true;

        [SerializeField]
        private Transform contentTransform;

        protected List<PlaneGetEquipment> planes = new List<PlaneGetEquipment>();

        private DG.Tweening.Tween splashForPackAnimationCache;
        /// <summary>
        /// Assigning a new tween kills the previous one, so an open animation still running cannot
        /// fight the close animation.
        /// </summary>
        private DG.Tweening.Tween splashForPackAnimation
        {
            get
            {
                return splashForPackAnimationCache;
            }
            set
            {
                if (splashForPackAnimationCache != null)
                    splashForPackAnimationCache.Kill();
                splashForPackAnimationCache = value;
            }
        }

        protected override void OnEnable()
        {
            if (EnableOpenAnimation)
                AnimOpenSplash();
            else if (contentTransform != null)
                contentTransform.localScale = Vector3.one;
        }

        public virtual void ResetSubWinOfPlanes()
        {
            foreach (var plane in planes)
            {
                plane.ResetSubWin(PlaneGetEquipment.PlaneState.Purchased);
            }
        }

        public void AddPlane(PlaneGetEquipment plane)
        {
            planes.Add(plane);
        }

        /// <summary>
        /// The close tween is used only when it is enabled and contentTransform is set. The base
        /// close then runs from OnComplete, after the content has shrunk to zero. Otherwise the
        /// base close runs at once.
        /// </summary>
        public override void CloseSplash()
        {
            if (EnableColseAnimation && contentTransform != null)
                AnimCloseSplash();
            else
                base.CloseSplash();
        }

        protected void AnimOpenSplash()
        {
            contentTransform.localScale = Vector3.zero;
            splashForPackAnimation = contentTransform.DOScale(1, 0.2f).SetEase(Ease.Linear);
        }
        
        protected void AnimCloseSplash()
        {
            splashForPackAnimation = contentTransform.DOScale(0, 0.2f).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(base.CloseSplash);
        }
    }
}
