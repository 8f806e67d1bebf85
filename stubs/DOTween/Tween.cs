// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): a tween keeps its settings and a position in
// time; the update runner (DOTween.cs) steps it with game time and it sets the target's value through its setter.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool autoKill = true, isIndependentUpdate, isRelative;
        internal object target;
        internal TweenCallback onComplete, onStart, onPlay, onKill, onUpdate, onStepComplete;
        internal Sequence sequenceParent;
        internal DOTweenAnimation maker;

        internal bool active = true, playing = true, complete, startedUp;
        bool startFired, delayDone, withCallbacks, playPending = true;
        float delayElapsed, total; // total: time inside the loops, the delay not counted

        public bool isBackwards { get; private set; }

        // Length inside a sequence: the delay plus the loops (infinite loops count as one).
        internal float FullDuration { get { return delay + duration * (loops < 0 ? 1 : loops); } }

        protected abstract void Startup();
        // e: eased position 0..1 along the loop; incLoops: finished loops added on for LoopType.Incremental.
        protected abstract void Apply(float e, int incLoops);

        internal bool WithCallbacks { get { return withCallbacks; } }

        internal void Step(float dt)
        {
            if (!active || !playing) return;
            var obj = target as UnityEngine.Object;
            if (target != null && obj == null) { Kill(); return; } // safe mode: the target was destroyed
            if (isBackwards ? total <= 0f : complete) { playing = false; return; }
            if (!isBackwards && !delayDone)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayDone = true;
            }
            Begin();
            if (playPending) { playPending = false; if (onPlay != null) onPlay(); }
            GotoTotal(total + (isBackwards ? -dt : dt), true);
            if (active && onUpdate != null) onUpdate();
        }

        void Begin()
        {
            if (!startedUp) { Startup(); startedUp = true; }
            if (startFired) return;
            startFired = true;
            if (onStart != null) onStart();
        }

        internal void GotoTotal(float t, bool callbacks)
        {
            if (!startedUp) { Startup(); startedUp = true; }
            bool wasComplete = complete;
            int oldLoop = LoopAt(total);
            float full = loops < 0 ? float.MaxValue : duration * loops;
            if (t < 0f) t = 0f;
            complete = t >= full;
            if (complete) t = full;
            total = t;
            int loop = complete ? loops - 1 : LoopAt(t);
            float frac = complete || duration <= 0f ? 1f : (t - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) frac = 1f - frac;
            withCallbacks = callbacks;
            Apply(EaseCalc.Evaluate(easeType, easeCurve, frac), loopType == LoopType.Incremental ? loop : 0);
            withCallbacks = false;
            if (!callbacks) return;
            for (int i = oldLoop; i < LoopAt(t) && active && onStepComplete != null; i++) onStepComplete();
            if (complete && !wasComplete)
            {
                playing = false;
                if (onComplete != null) onComplete();
                if (autoKill && active && complete && sequenceParent == null) Kill();
            }
            else if (isBackwards && t <= 0f) playing = false;
        }

        int LoopAt(float t)
        {
            if (complete) return loops;
            return duration <= 0f ? 0 : (int)(t / duration);
        }

        // Driven by a parent sequence: local time counts from the child's place in the sequence, its delay included.
        internal void SequenceGoto(float local, bool callbacks)
        {
            if (callbacks) Begin();
            GotoTotal(Math.Min(Math.Max(0f, local - delay), duration * (loops < 0 ? 1 : loops)), callbacks);
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) { Complete(); if (!active) return; }
            active = false;
            playing = false;
            OnKilled();
            if (onKill != null) onKill();
        }

        internal virtual void OnKilled() { }

        public void Complete()
        {
            if (!active || loops < 0) return;
            delayDone = true;
            Begin();
            GotoTotal(duration * loops, true);
        }

        public void Pause() { playing = false; }

        public void Play()
        {
            if (!active || playing) return;
            playing = true;
            playPending = true; // OnPlay is raised on the next step, after any delay
        }

        public void PlayBackwards()
        {
            isBackwards = true;
            Play();
        }

        public void TogglePause()
        {
            if (playing) Pause(); else Play();
        }

        public void Flip() { isBackwards = !isBackwards; }

        /// <summary>
        /// DOTween raises an OnRewind callback here and when a backwards tween reaches its start;
        /// this stub has no such callback.
        /// </summary>
        public void Rewind(bool includeDelay = true)
        {
            if (!active) return;
            GotoTotal(0f, false);
            playing = false;
            startFired = false;
            if (includeDelay) { delayDone = false; delayElapsed = 0f; }
        }

        public void Restart(bool includeDelay = true)
        {
            if (!active) return;
            Rewind(includeDelay);
            isBackwards = false;
            Play();
        }

        public bool IsComplete() { return complete; }
        public bool IsPlaying() { return active && playing; }
        public bool IsActive() { return active; }
    }

    public abstract class Tweener : Tween
    {
        // The target jumps to the end value now and the tween runs from there back to the current value.
        public Tweener From()
        {
            if (!startedUp) { DoFrom(); startedUp = true; }
            return this;
        }

        protected abstract void DoFrom();
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        internal Func<T, T, T> fixEnd; // (start, end) -> end actually used, e.g. the shortest rotation
        readonly T endValue;
        T from, to;

        public ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.endValue = endValue;
            this.duration = duration; this.lerp = lerp; this.add = add;
            DOTween.Register(this);
        }

        protected override void Startup()
        {
            from = getter();
            to = isRelative ? add(from, endValue) : endValue;
            if (fixEnd != null) to = fixEnd(from, to);
        }

        protected override void DoFrom()
        {
            to = getter();
            from = isRelative ? add(to, endValue) : endValue;
            if (fixEnd != null) from = fixEnd(to, from);
            setter(from);
        }

        protected override void Apply(float e, int incLoops)
        {
            setter(lerp(from, to, e + incLoops));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; }

        readonly List<Item> items = new List<Item>();
        float lastTime = -1f;

        internal Sequence()
        {
            easeType = Ease.Linear;
            DOTween.Register(this);
        }

        /// <summary>
        /// Only appending is offered here; DOTween's Sequence also has Insert, Join, Prepend and
        /// their callback forms.
        /// </summary>
        public Sequence Append(Tween t)
        {
            t.sequenceParent = this;
            t.playing = false;
            items.Add(new Item { at = duration, tween = t });
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        protected override void Startup() { }

        protected override void Apply(float e, int incLoops)
        {
            float now = e * duration;
            bool callbacks = WithCallbacks;
            if (now >= lastTime)
            {
                foreach (var item in items.ToArray())
                {
                    if (!active) return;
                    if (item.callback != null)
                    {
                        if (callbacks && lastTime < item.at && item.at <= now) item.callback();
                    }
                    else if (now >= item.at && item.tween.active)
                        item.tween.SequenceGoto(now - item.at, callbacks);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var tw = items[i].tween;
                    if (tw != null && tw.startedUp && tw.active) tw.SequenceGoto(Math.Max(0f, now - items[i].at), false);
                }
            }
            lastTime = now <= 0f ? -1f : now;
        }

        internal override void OnKilled()
        {
            foreach (var item in items)
                if (item.tween != null) item.tween.Kill();
        }
    }
}
