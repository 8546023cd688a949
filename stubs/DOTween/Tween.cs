// Replaces DOTween: Tween/Tweener (timing, delay, ease, callbacks), TweenCallback, Ease, RotateMode,
// and the Kill / settings extension methods the game calls on tweens.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist in this stub; DOTween's Ease also has others, such as InQuad,
    /// InElastic and InBounce.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        OutQuint, InExpo, InCirc, OutCirc, InBack, OutBack, InOutBack, OutElastic, OutBounce
    }

    /// <summary>
    /// Only Fast exists in this stub, so every rotate call here uses it; DOTween's RotateMode also
    /// has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    /// <summary>One running animation: waits its delay, reads its start value, then moves its
    /// target to the end value over its duration with its ease. Advanced by DOTween each frame.</summary>
    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal UnityEngine.Object target;
        internal bool active = true, started;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal abstract void Startup();
        internal abstract void Apply(float easedTime);

        internal void Update(float dt)
        {
            if (!active) return;
            if (target is not null && target == null) { active = false; return; } // target destroyed: die quietly
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
                if (!active) return;
            }
            elapsed = Math.Min(elapsed + dt, duration);
            Apply(Eased());
            Call(onUpdate);
            if (active && elapsed >= duration)
            {
                active = false;
                Call(onComplete);
            }
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            active = false;
            if (!complete || (target is not null && target == null)) return;
            if (!started) { started = true; Startup(); }
            elapsed = duration;
            Apply(Eased());
            Call(onComplete);
        }

        float Eased()
        {
            float x = duration > 0f ? elapsed / duration : 1f;
            return easeCurve != null ? easeCurve.Evaluate(x) : Evaluate(ease, x);
        }

        static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static float Evaluate(Ease ease, float x)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
            float y = 1f - x;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * x) - 1f) / 2f;
                case Ease.OutQuad: return 1f - y * y;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - 2f * y * y;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1f - y * y * y;
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f - 4f * y * y * y;
                case Ease.OutQuint: return 1f - y * y * y * y * y;
                case Ease.InExpo: return x <= 0f ? 0f : (float)Math.Pow(2, 10 * x - 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - x * x));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - y * y));
                case Ease.InBack: return c3 * x * x * x - c1 * x * x;
                case Ease.OutBack: return 1f - (c3 * y * y * y - c1 * y * y);
                case Ease.InOutBack:
                    return x < 0.5f
                        ? (4f * x * x * ((c2 + 1f) * 2f * x - c2)) / 2f
                        : 1f - (4f * y * y * ((c2 + 1f) * 2f * y - c2)) / 2f;
                case Ease.OutElastic:
                    if (x <= 0f || x >= 1f) return x <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (x < 1f / d) return n * x * x;
                    if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
                    if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
                    x -= 2.625f / d; return n * x * x + 0.984375f;
            }
            return x;
        }
    }

    /// <summary>A tween of one value.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Sets a new end value (and duration if given) and rewinds the tween; with
        /// snapStartValue the start value becomes the target's current value.</summary>
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false);
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is (complete = jump to the end and run OnComplete).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.Kill(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.easeCurve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
