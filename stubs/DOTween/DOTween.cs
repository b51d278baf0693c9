// Working replacement for DOTween (DG.Tweening): tweens the scripts use, advanced each frame by UnityEngine.EngineLoop.TweenStep.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutCubic, OutQuart, InQuint, InBack, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public static class DOTween
    {
        static readonly List<Tweener> Live = new List<Tweener>();

        static DOTween()
        {
            EngineLoop.TweenStep += Step;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k));
        }

        public static bool IsTweening(object target)
        {
            return Live.Exists(t => !t.Dead && t.Target == target && !t.TargetGone);
        }

        // Ends every tween with no callbacks (a reset for tests).
        public static void KillAll()
        {
            Live.ForEach(t => t.Dead = true);
            Live.Clear();
        }

        internal static Tweener Add(Tweener t)
        {
            Live.Add(t);
            return t;
        }

        internal static int ForTarget(object target, Action<Tweener> action)
        {
            List<Tweener> hits = Live.FindAll(t => !t.Dead && t.Target == target && !t.TargetGone);
            hits.ForEach(action);
            return hits.Count;
        }

        static void Step()
        {
            foreach (Tweener t in Live.ToArray())
            {
                if (t.Dead)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.Dead = true;
                    continue;
                }
                try
                {
                    t.Advance(t.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.Dead = true;
                    Debug.LogError(e.ToString());
                }
            }
            Live.RemoveAll(t => t.Dead);
        }
    }

    public abstract class Tweener
    {
        internal object Target;
        internal bool Dead, Unscaled;
        readonly float duration;
        float delay, elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        bool started;
        TweenCallback onStart, onUpdate, onComplete;

        protected Tweener(object target, float duration)
        {
            Target = target;
            this.duration = duration;
        }

        internal bool TargetGone
        {
            get { return Target is UnityEngine.Object o && o == null; }
        }

        public Tweener SetEase(Ease value) { ease = value; return this; }
        public Tweener SetDelay(float value) { delay = value; return this; }
        public Tweener SetLoops(int count, LoopType type) { loops = count == 0 ? 1 : count; loopType = type; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { Unscaled = isIndependentUpdate; return this; }
        public Tweener OnStart(TweenCallback action) { onStart = action; return this; }
        public Tweener OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        public abstract Tweener ChangeStartValue(object newStartValue);

        // Reads the from-value (unless ChangeStartValue gave it).
        protected abstract void Begin();

        // Sets the value at raw fraction f of one loop: exactly the from-value at 0, the end value at 1.
        protected abstract void Apply(float f);

        protected float Eased(float x)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return x * (2 - x);
                case Ease.OutCubic: return 1 - (1 - x) * (1 - x) * (1 - x);
                case Ease.OutQuart: return 1 - (1 - x) * (1 - x) * (1 - x) * (1 - x);
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.InBack: return x * x * ((s + 1) * x - s);
                case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
                case Ease.OutBounce:
                    if (x < 1 / 2.75f) return 7.5625f * x * x;
                    if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
                    if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
                    x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
                default: return x;
            }
        }

        internal void Advance(float dt)
        {
            if (!started)
            {
                delay -= dt;
                if (delay > 0)
                {
                    return;
                }
                dt = -delay;
                started = true;
                Begin();
                Call(onStart);
                if (Dead)
                {
                    return;
                }
            }
            elapsed += dt;
            if (duration <= 0 || (loops > 0 && elapsed >= duration * loops))
            {
                Complete();
                return;
            }
            int loop = (int)(elapsed / duration);
            float f = elapsed / duration - loop;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : f);
            Call(onUpdate);
        }

        // Jumps to the end (OnStart is skipped if the delay has not run out, as in DOTween).
        internal void Complete()
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            // A tween with infinite loops (a negative count) is still ended here: it gets an end
            // value, is killed and runs OnComplete. In DOTween, Complete has no effect on
            // infinitely looping tweens.
            Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            Call(onUpdate);
            Dead = true;
            Call(onComplete);
        }

        static void Call(TweenCallback callback)
        {
            try
            {
                if (callback != null)
                {
                    callback();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }

    sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> get;
        readonly DOSetter<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;
        bool startGiven;

        public ValueTweener(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
            : base(target, duration)
        {
            this.get = get;
            this.set = set;
            this.end = end;
            this.lerp = lerp;
        }

        public override Tweener ChangeStartValue(object newStartValue)
        {
            start = (T)newStartValue;
            startGiven = true;
            set(start);
            return this;
        }

        protected override void Begin()
        {
            if (!startGiven)
            {
                start = get();
            }
        }

        protected override void Apply(float f)
        {
            set(f >= 1 ? end : f <= 0 ? start : lerp(start, end, Eased(f)));
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return DOTween.Add(new ValueTweener<float>(target, get, set, end, duration, (a, b, k) => a + (b - a) * k));
        }

        static Tweener Vector(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.Add(new ValueTweener<Vector3>(target, get, set, end, duration, (a, b, k) => a + (b - a) * k));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return Float(t, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Float(t, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Float(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Float(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            return Float(t, () => t.localScale.x, x => { Vector3 s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Image i, float endValue, float duration)
        {
            return Float(i, () => i.color.a, a => { Color c = i.color; c.a = a; i.color = c; }, endValue, duration);
        }

        // Ends the target's tweens with no callbacks (or completes them when complete is true).
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.ForTarget(target, t => { if (complete) t.Complete(); else t.Dead = true; });
        }

        public static int DOComplete(this Component target)
        {
            return DOTween.ForTarget(target, t => t.Complete());
        }

        // As in DOTween, killing a null tween does nothing.
        public static void Kill(this Tweener t)
        {
            if (t != null)
            {
                t.Dead = true;
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // The scripts import this namespace but use none of its option types.
    public struct VectorOptions
    {
    }
}
