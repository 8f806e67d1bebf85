// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): the serialized settings of one tween
// (type, target, end values, ease, loops, events) and CreateTween/DOPlay/DOPause that the DOE components use.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    // Kept in DOTween Pro's order: the numbers are stored in serialized animation data.
    public enum DOTweenAnimationType
    {
        None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation, PunchScale,
        ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor, CameraFieldOfView,
        CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public bool isActive = true;
        public bool isValid = true;
        public Component target;
        public DOTweenAnimationType animationType;
        public bool autoPlay = true;

        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public string endValueString = "";
        public Rect endValueRect;

        public bool optionalBool0;
        public float optionalFloat0;
        public int optionalInt0;
        public RotateMode optionalRotationMode = RotateMode.Fast;
        public ScrambleMode optionalScrambleMode = ScrambleMode.None;
        public string optionalString;

        public bool hasOnStart, hasOnPlay, hasOnUpdate, hasOnStepComplete, hasOnComplete;
        public UnityEvent onStart = new UnityEvent(), onPlay = new UnityEvent(), onUpdate = new UnityEvent(),
            onStepComplete = new UnityEvent(), onComplete = new UnityEvent();

        // The tween this component made. Instantiate copies the reference, so a tween counts only for the
        // component that made it: a clone starts without one.
        public Tween tween { get { return made != null && made.maker == this ? made : null; } }
        Tween made;

        // Builds the tween from the fields (killing the previous one); it starts paused unless autoPlay is set.
        // Types other than scale and fade make no tween.
        public void CreateTween()
        {
            if (tween != null) tween.Kill(false);
            made = null;
            Component t = target != null ? target : transform;
            Transform tr = t.transform;
            Tweener tw = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Scale:
                    tw = optionalBool0 ? tr.DOScale(endValueFloat, duration) : tr.DOScale(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Fade:
                    var sprite = t as tk2dBaseSprite ?? t.GetComponent<tk2dBaseSprite>();
                    var text = t as tk2dTextMesh ?? t.GetComponent<tk2dTextMesh>();
                    if (sprite != null) tw = sprite.DOFade(endValueFloat, duration);
                    else if (text != null) tw = text.DOFade(endValueFloat, duration);
                    break;
            }
            if (tw == null) return;
            if (tw.target == null) tw.target = t;
            tw.isRelative = isRelative;
            if (isFrom) tw.From();
            tw.delay = delay;
            tw.SetLoops(loops, loopType).SetAutoKill(autoKill);
            if (easeType == Ease.INTERNAL_Custom) tw.SetEase(easeCurve); else tw.SetEase(easeType);
            tw.isIndependentUpdate = isIndependentUpdate;
            tw.onStart = () => Raise(onStart);
            tw.onPlay = () => Raise(onPlay);
            tw.onComplete = () => Raise(onComplete);
            tw.onUpdate = () => Raise(onUpdate);
            tw.onStepComplete = () => Raise(onStepComplete);
            tw.onKill = () => { if (made == tw) made = null; };
            if (!autoPlay) tw.Pause();
            tw.maker = this;
            made = tw;
        }

        static void Raise(UnityEvent e) { if (e != null) e.Invoke(); }

        public void DOPlay() { if (tween != null) tween.Play(); }

        public void DOPause() { if (tween != null) tween.Pause(); }

        // Plays the tweens of this object's animations that have the id.
        public void DOPlayById(string id)
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
                if (a.id == id && a.tween != null) a.tween.Play();
        }

        // Plays the first animation on this object (in component order) whose tween is neither playing nor complete.
        public void DOPlayNext()
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
                if (a.tween != null && a.tween.IsActive() && !a.tween.IsPlaying() && !a.tween.IsComplete()) { a.tween.Play(); return; }
        }
    }
}
