/*
 * Buff part that applies its boost once at Start, emits one gas particle per buff action and spins
 * a roller endlessly with DOTween.
 */
using UnityEngine;
using DG.Tweening;

namespace RC.CarElement
{
    public class PartSPhBuff : PartSpecialPhysics
    {
        private const int GAS_PARTICLE_EMIT = 1;
        
        [SerializeField] private PartSPrBuff partSPrBuff;

        /// <summary>
        /// Assigning through rotateAnimation kills any tween still stored here, so only one roller
        /// tween is kept at a time.
        /// </summary>
        private Tweener rotateAnimationCache = null;
        private Tweener rotateAnimation
        {
             get { return rotateAnimationCache; }
             set
             {
                 if(this.rotateAnimationCache != null) {
                 this.rotateAnimationCache.Kill();
                   }
                 this.rotateAnimationCache = value;
             }
            
        }
        
        protected override void Start()
        {
            base.Start();
            RoverImpact.Boost(partSPrBuff);
            startRotateAgain();
        }

        protected override void SpecialBuffAction()
        {
            partSPrBuff.GasParticle.Emit(GAS_PARTICLE_EMIT);
        }

        void startRotateAgain()
        {
            // Each run is 100 linear 10-second rotations toward 180 degrees on z; OnComplete
            // starts a fresh run.
            rotateAnimation = partSPrBuff.Roller.DORotate(new Vector3(0, 0, 180), 10, RotateMode.Fast).SetLoops(100, LoopType.Restart).SetEase(Ease.Linear).OnComplete(startRotateAgain);
        }
    }
}
