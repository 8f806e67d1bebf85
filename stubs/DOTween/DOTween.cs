// Stand-in for DOTween's static entry (DG.Tweening.DOTween): makes tweens and steps them each frame from a hidden
// DontDestroyOnLoad object made on the first tween (game time, or unscaled time for independent-update tweens).
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;

        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Register(Tween t)
        {
            if (runner == null)
            {
                // A new runner (first tween, or the old one went with a reset of the engine) starts with no tweens.
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
        }

        internal static void StepAll()
        {
            float dt = Time.deltaTime * timeScale, udt = Time.unscaledDeltaTime * timeScale;
            foreach (var t in tweens.ToArray())
                if (t.sequenceParent == null) t.Step(t.isIndependentUpdate ? udt : dt);
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Forget(DOTweenRunner r)
        {
            if (runner != r) return;
            runner = null;
            tweens.Clear();
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.StepAll(); }
        void OnDestroy() { DOTween.Forget(this); }
    }
}
