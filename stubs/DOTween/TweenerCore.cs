// Replaces DOTween: TweenerCore (a tween of one value through a getter and a setter), the
// DOGetter/DOSetter delegates, and the plugin option types named in its type arguments.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T2, float, T1> lerp;
        T1 startValue;
        T2 endValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> lerp, UnityEngine.Object target)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.target = target;
            DOTween.Add(this);
        }

        internal override void Startup() { startValue = getter(); }

        internal override void Apply(float easedTime) { setter(lerp(startValue, endValue, easedTime)); }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            // A value of another type throws InvalidCastException in this stub, whereas DOTween
            // logs an error and returns the tween unchanged.
            endValue = (T2)newEndValue;
            if (newDuration >= 0f) duration = newDuration;
            if (snapStartValue && started) startValue = getter();
            elapsed = 0f;
            return this;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}
