/*
 * Holds three parts of a roulette mini-game screen. LampsContainer drives a ring of tk2d lamp
 * sprites with coroutines started on a host MonoBehaviour: a running light, its finishing sweep,
 * random flashes and blinking. Lever plays a repeating ready motion while enabled, and on release
 * a pull tween that reports OnUp at once and OnPull at the bottom of the stroke. RouletteResult is
 * the result popup: Show takes the current sector from Sectors, and that sector fills the popup
 * after updateView has hidden every optional part.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace RC.MiniGame {
    [Serializable]
    internal class LampsContainer {
        [SerializeField]
        private float duration = 1;

        [SerializeField]
        private Transform container;

        [SerializeField]
        private int[] spriteIds;

        /// <summary>
        /// current is the ring index of the running light's head. It is kept between animations, so
        /// finishAnimation continues from where loopAnimation stopped.
        /// </summary>
        private bool looping;
        private int current;

        private tk2dBaseSprite[] lamps;

        private MonoBehaviour coroutineSource;
        private Coroutine animationCache;

        /// <summary>
        /// Assigning stops the coroutine last started and starts the new one. Assigning null only
        /// stops it.
        /// </summary>
        private IEnumerator animation
        {
            set {
                if (animationCache != null) {
                    coroutineSource.StopCoroutine(animationCache);
                }
                if (value != null) {
                    animationCache = coroutineSource.StartCoroutine(value);
                }
            }
        }

        /// <summary>
        /// Must run before any animation, because it records the coroutine host and collects each
        /// child's tk2dBaseSprite in child order.
        /// </summary>
        public LampsContainer Init(MonoBehaviour coroutineSource) {
            lamps = new tk2dBaseSprite[container.childCount];
            int c = 0;
            this.coroutineSource = coroutineSource;
            foreach (Transform child in container) {
                var lamp = child.GetComponent<tk2dBaseSprite>();
                if (lamp != null) {
                    lamps[c++] = lamp;
                }
            }
            return this;
        }

        public LampsContainer SetAllByIndexOfSprite(int i) {
            return SetAllBySpriteId(spriteIds[i]);
        }

        public LampsContainer SetAllBySpriteId(int spriteId) {
            foreach (var lamp in lamps) {
                lamp.SetSprite(spriteId);
            }
            return this;
        }

        public LampsContainer StartLoopAnimation() {
            looping = true;
            animation = loopAnimation();
            return this;
        }

        public LampsContainer ResetLooping() {
            current = 0;
            return this;
        }

        public LampsContainer SetLooping(bool looping) {
            this.looping = looping;
            return this;
        }

        public LampsContainer FinishLoopAnimation() {
            looping = true;
            // When nothing has been started and the head is at lamp 0, all lamps are simply reset
            // to the first sprite.
            if (animationCache == null && current == 0) {
                return SetAllByIndexOfSprite(0);
            }
            animation = finishAnimation();
            return this;
        }

        public LampsContainer StartRandomAnimation() {
            looping = true;
            animation = randomAnimation();
            return this;
        }

        public LampsContainer StartBlinkAnimation() {
            looping = true;
            animation = blinkAnimation();
            return this;
        }

        public LampsContainer KillAnimation() {
            looping = false;
            animation = null;
            return this;
        }

        public LampsContainer SetDuration(float duration) {
            this.duration = duration;
            return this;
        }

        private IEnumerator randomAnimation()
        {
            // Each period resets every lamp to the first sprite, then lights four random picks
            // with the second sprite; the picks may repeat.
            while (looping) {
                SetAllByIndexOfSprite(0);
                for (int i = 0; i < 4; i++) {
                    lamps[UnityEngine.Random.Range(0, lamps.Length - 1)].SetSprite(spriteIds[1]);
                }
                yield return new WaitForSeconds(duration);
            }
        }
        
        private IEnumerator blinkAnimation() {
            int spriteIndex = 0;
            while (looping) {
                SetAllByIndexOfSprite(spriteIndex);
                // Cycles all lamps together through the sprite list. With three ids the order is
                // 0, 1, 2, 0 and so on.
                spriteIndex = (spriteIndex + 1) % spriteIds.Length;
                yield return new WaitForSeconds(duration);
            }
        }

        private IEnumerator loopAnimation() {
            // The head gets the last sprite id and each lamp behind it one id lower. The trail is
            // therefore spriteIds.Length lamps long, and its tail writes spriteIds[0] over the
            // lamp it leaves.
            int firstSpriteIndex = spriteIds.Length-1;
            int end = firstSpriteIndex;
            bool inBegin = current == 0;
            SetAllByIndexOfSprite(0);
            while (looping) {
                // While starting, the trail grows by one lamp per step so it does not wrap onto
                // the ring's end. With three ids, head 0 draws one lamp, head 1 two, and head 2
                // and later draw three.
                if (inBegin) {
                    inBegin = current <= firstSpriteIndex;
                    end = Mathf.Min(current, firstSpriteIndex);
                }
                for (int i = 0; i <= end; i++) {
                    // Adding lamps.Length keeps the index non-negative when the trail crosses lamp
                    // 0.
                    var lampIndex = (current - i + lamps.Length) % lamps.Length;
                    lamps[lampIndex].SetSprite(spriteIds[firstSpriteIndex - i]);
                }
                current = ++current % lamps.Length;
                // Each step waits duration divided by the lamp count, so one lap takes duration.
                // Eight lamps and a duration of 1 give 0.125 s steps.
                yield return new WaitForSeconds(duration / lamps.Length);
            }
        }

        private IEnumerator finishAnimation() {
            int firstSpriteIndex = spriteIds.Length - 1;
            int begin = 0;
            do {
                // current is not wrapped here, so once the head passes the last lamp, begin rises
                // and the front of the trail stops being drawn. With 8 lamps and 3 ids, head 8
                // draws lamps 7 and 6 with ids 1 and 0, head 9 draws lamp 7 with id 0, and head 10
                // gives begin 3, which ends the loop.
                begin = Mathf.Max(0, current + 1 - lamps.Length);
                for (int i = begin; i < spriteIds.Length; i++) {
                    var lampIndex = (current - i + lamps.Length) % lamps.Length;
                    lamps[lampIndex].SetSprite(spriteIds[firstSpriteIndex - i]);
                }
                ++current;
                yield return new WaitForSeconds(duration / lamps.Length);
            } while (begin < spriteIds.Length);
        }
    }

    [Serializable]
    internal class Lever {
        [SerializeField]
        private tk2dUIItem leverUIItems;

        [SerializeField]
        [Header("Ready animation")]
        private float readyDuration = 2;
        [SerializeField]
        private AnimationCurve readyCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        private float readyOffsetY = 0.25f;

        [SerializeField]
        [Header("Pull animation")]
        private float pullDuration = 2;
        [SerializeField]
        private AnimationCurve pullUp = AnimationCurve.Linear(0, 0, 1, 1);

        [SerializeField]
        private Transform lever;

        private Tween leverAnimationCache;

        private Tween leverAnimation
        {
            // Each new tween goes through DOEAnimation.SetTween together with the cached
            // reference.
            set { DOEAnimation.SetTween(ref leverAnimationCache, value); }
        }

        public TweenCallback OnPull;

        public Action OnUp;

        private bool enable;

        public void SetEnable(bool enable) {
            // Repeated calls with the same value return early, so pull is never subscribed twice.
            if (this.enable == enable) {
                return;
            }
            this.enable = enable;
            if (enable) {
                leverUIItems.OnUp += pull;

                // Repeats the move readyOffsetY down with the ready curve indefinitely, since -1
                // loops means no end.
                leverAnimation = lever.DOLocalMove(Vector3.down * readyOffsetY, readyDuration)
                    .SetEase(readyCurve)
                    .SetLoops(-1);

            } else {
                leverUIItems.OnUp -= pull;
                if (leverAnimationCache != null) {
                    // Rather than being killed, the ready tween is set to one loop and to
                    // auto-kill.
                    leverAnimationCache.SetLoops(1).SetAutoKill(true);
                }
            }
        }

        private void pull() {
            // A fixed stroke of 3 units down, separate from readyOffsetY.
            float pullOffsetY = 3;
            // Disabling first unhooks pull, so further releases during the stroke are ignored.
            SetEnable(false);
            if (OnUp != null) {
                OnUp();
            }

            // The lever moves down for half of pullDuration and fires OnPull on reaching the
            // bottom. It then spends the other half returning to the rest position with the pullUp
            // curve.
            leverAnimation = DOTween.Sequence()
                .Append(lever.DOLocalMove(Vector3.down * pullOffsetY, pullDuration * .5f).OnComplete(OnPull))
                .Append(lever.DOLocalMove(Vector3.zero, pullDuration * .5f).SetEase(pullUp));
        }
    }

    public class RouletteResult : MonoBehaviour {
        [SerializeField]
        public DOEOpeningClosing animationManager;

        [SerializeField]
        public tk2dUIItem backgroundCollider;

        [Header("Plane")]
        [SerializeField]
        public GameObject planePartContainer;

        [SerializeField]
        public ShadowTextMesh titleText;

        [SerializeField]
        public float titleTextWidth;

        [SerializeField]
        public tk2dTextMesh upgradeText;

        [SerializeField]
        public tk2dBaseSprite partIcon;

        [SerializeField]
        public tk2dTextMesh infoText;

        [SerializeField]
        public UI.SimpleBtn okBtn;

        [Header("Coins")]
        [SerializeField]
        public ShadowTextMesh moneyText;

        [Header("Jackpot")]
        [SerializeField]
        public tk2dTextMesh jackpotText;
        [SerializeField]
        public tk2dTextMesh jackpotContourText;

        private RouletteSector currentSectorType;

        public Action OnComplete;

        void Awake() {
            // Stays hidden until Show. If it is enabled without a sector, OnEnable logs the
            // problem and hides it again.
            gameObject.SetActive(false);
        }

        void OnEnable() {
            if (currentSectorType == null) {
                Debug.LogError("(916cc5) PlaneRpuletteResult.OnEnable() currentSectorType = null");
                gameObject.SetActive(false);
                return;
            }
            currentSectorType.OnSplashEnable();
            updateView();
        }

        void OnDisable() {
            if (currentSectorType != null) {
                currentSectorType.OnSplashDisable();
            }
            // The sector is cleared on hide, so each showing needs Show to read
            // Sectors.CurrentSectorType again.
            currentSectorType = null;
        }
        
        private void OnDrawGizmos() {
            if (titleText == null) {
                return;
            }
            const float lineHeight = 2;
            
            var left = titleText.transform.position + new Vector3(-titleTextWidth/2f, lineHeight/2f);
            var leftEnd = left + Vector3.down * lineHeight;
            var right = left + Vector3.right * titleTextWidth;
            var rightEnd = right + Vector3.down * lineHeight;

            Gizmos.DrawLine(left, leftEnd);
            Gizmos.DrawLine(right, rightEnd);
        }

        public void Show() {
            // Read before SetActive(true), because OnEnable needs it for OnSplashEnable and
            // updateView.
            currentSectorType = Sectors.CurrentSectorType;
            if (currentSectorType == null) {
                Debug.LogError("(10892c) PlaneRpuletteResult.Show() currentSectorType = null");
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            if (animationManager != null) {
                // Clears any close callback left by Hide before opening.
                animationManager.OnComplete = null;
                animationManager.Open();
            }
        }

        public void Hide() {
            if (animationManager == null) {
                // Without an animation manager, OnComplete runs and the popup hides at once.
                onAnimationComplate();
                gameObject.SetActive(false);
            } else {
                animationManager.OnComplete = onAnimationComplate;
                animationManager.Close();
            }
        }

        public void ResetAndHide() {
            // Completes the current animation, then drops the OnComplete callback.
            animationManager.Complete();
            OnComplete = null;
        }

        private void updateView() {
            // Every optional part is hidden first, and the sector's UpdateViewOfSplash turns on
            // the parts it uses.
            planePartContainer.SetActive(false);
            moneyText.gameObject.SetActive(false);
            jackpotText.gameObject.SetActive(false);
            upgradeText.gameObject.SetActive(false);
            infoText.gameObject.SetActive(false);
            if (currentSectorType != null) {
                currentSectorType.UpdateViewOfSplash();
            }
        }

        private void onAnimationComplate() {
            if (OnComplete != null) {
                OnComplete();
            }
            gameObject.SetActive(false);
        }
    }
}
