// Replaces DOTween: the DOTween static class (DOTween.To, DOTween.KillAll) and the loop that
// advances every live tween once per frame, after the scripts' Update, on the engine's scaled time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.UpdateEnd += Update;
            Engine.ResetHook += () => tweens.Clear();
        }

        internal static void Add(Tween t) { tweens.Add(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                try { t.Update(dt); }
                catch (Exception e) { t.active = false; Debug.LogException(e); } // a failing getter/setter kills its tween
            }
            tweens.RemoveAll(t => !t.active);
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, null);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, LerpColor, null);
        }

        /// <summary>Kills every tween without completing it; returns how many were alive.</summary>
        public static int KillAll()
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active) n++;
                t.Kill(false);
            }
            tweens.Clear();
            return n;
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}
