// Stand-in for DOTween's shortcut and settings extensions (DG.Tweening): Transform, Rigidbody2D, Material and tk2d
// (colour, fade) tweens, and the chained settings (ease, loops, auto-kill, OnComplete).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            t.easeType = Ease.INTERNAL_Custom; t.easeCurve = curve; return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType; return t.SetLoops(loops);
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        internal static Vector3 Lerp3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Vector3 Add3(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        internal static Tweener V3(Object target, Core.DOGetter<Vector3> get, Core.DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return new ValueTweener<Vector3>(target, get, set, end, duration, Lerp3, Add3);
        }

        /// <summary>
        /// The snapping argument is ignored here, as in DOLocalMove, DOLocalMoveX and the
        /// Rigidbody2D DOMove, so values are never rounded, whereas DOTween rounds them to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(t, () => t.localPosition.x,
                x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z),
                endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(V3(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration), mode);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(V3(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration), mode);
        }

        // Fast: each angle takes the short way (at most 180 degrees); FastBeyond360 turns the whole way given.
        static Tweener Rotation(Tweener tw, RotateMode mode)
        {
            // WorldAxisAdd and LocalAxisAdd get no special handling and act like FastBeyond360,
            // tweening to the given Euler angles, whereas DOTween adds the value as a rotation
            // about world or local axes.
            if (mode == RotateMode.Fast)
                ((ValueTweener<Vector3>)tw).fixEnd = (s, e) => new Vector3(Near(s.x, e.x), Near(s.y, e.y), Near(s.z, e.z));
            return tw;
        }

        static float Near(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return from + d;
        }

        public static Tweener DOMove(this Rigidbody2D rb, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(rb, () => rb.position, v => rb.MovePosition(v), endValue, duration,
                (a, b, k) => new Vector2(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k), (a, b) => new Vector2(a.x + b.x, a.y + b.y));
        }

        public static Tweener DOOffset(this Material m, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(m, () => m.mainTextureOffset, v => m.mainTextureOffset = v, endValue, duration,
                (a, b, k) => new Vector2(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k), (a, b) => new Vector2(a.x + b.x, a.y + b.y));
        }
    }

    // The tk2d module's tweens: colour and alpha of sprites and text meshes.
    public static class ShortcutExtensionsTk2d
    {
        static Color LerpC(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        static Color AddC(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }

        static float LerpF(float a, float b, float t) { return a + (b - a) * t; }

        public static Tweener DOColor(this tk2dBaseSprite s, Color endValue, float duration)
        {
            return new ValueTweener<Color>(s, () => s.color, c => s.color = c, endValue, duration, LerpC, AddC);
        }

        public static Tweener DOFade(this tk2dBaseSprite s, float endValue, float duration)
        {
            return new ValueTweener<float>(s, () => s.color.a, a => { var c = s.color; c.a = a; s.color = c; },
                endValue, duration, LerpF, (a, b) => a + b);
        }

        public static Tweener DOColor(this tk2dTextMesh s, Color endValue, float duration)
        {
            return new ValueTweener<Color>(s, () => s.color, c => s.color = c, endValue, duration, LerpC, AddC);
        }

        public static Tweener DOFade(this tk2dTextMesh s, float endValue, float duration)
        {
            return new ValueTweener<float>(s, () => s.color.a, a => { var c = s.color; c.a = a; s.color = c; },
                endValue, duration, LerpF, (a, b) => a + b);
        }
    }
}
