// Replaces DOTween: the shortcut extension methods (DOMove, DOJump, DOScale, DORotate, DOColor,
// DOAnchorPos...) on the engine types the game animates.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(() => target.position, x => target.position = x, endValue, duration, snapping, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(() => target.position.x, x => { Vector3 p = target.position; target.position = new Vector3(x, p.y, p.z); }, endValue, duration, snapping, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(() => target.position.y, y => { Vector3 p = target.position; target.position = new Vector3(p.x, y, p.z); }, endValue, duration, snapping, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(() => target.position.z, z => { Vector3 p = target.position; target.position = new Vector3(p.x, p.y, z); }, endValue, duration, snapping, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(() => target.localPosition, x => target.localPosition = x, endValue, duration, snapping, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(() => target.localPosition.x, x => { Vector3 p = target.localPosition; target.localPosition = new Vector3(x, p.y, p.z); }, endValue, duration, snapping, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(() => target.localPosition.y, y => { Vector3 p = target.localPosition; target.localPosition = new Vector3(p.x, y, p.z); }, endValue, duration, snapping, target);
        }

        /// <summary>Moves to endValue while hopping numJumps parabolic arcs of height jumpPower
        /// (the arcs follow the eased time, as the horizontal move does).</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            // Built as one tweener whose interpolation adds the hops on top of the straight move,
            // whereas DOTween's DOJump returns a Sequence, so Sequence-only calls are not
            // available on this result.
            return new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.position, x => target.position = x, endValue, duration, (a, b, t) =>
            {
                float f = t >= 1f ? 0f : t * jumps - (float)Math.Floor(t * jumps);
                Vector3 p = Lerp(a, b, t, false);
                return Snap(new Vector3(p.x, p.y + jumpPower * 4f * f * (1f - f), p.z), snapping);
            }, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(() => target.localScale, x => target.localScale = x, endValue, duration, false, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return F(() => target.localScale.x, x => { Vector3 s = target.localScale; target.localScale = new Vector3(x, s.y, s.z); }, endValue, duration, false, target);
        }

        /// <summary>Rotates to the euler angles endValue, each axis the short way round (RotateMode.Fast).</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.rotation.eulerAngles, x => target.rotation = Quaternion.Euler(x.x, x.y, x.z), endValue, duration, LerpAngles, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localRotation.eulerAngles, x => target.localRotation = Quaternion.Euler(x.x, x.y, x.z), endValue, duration, LerpAngles, target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(() => target.color, x => target.color = x, endValue, duration, DOTween.LerpColor, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(() => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping, target);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> V3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping, UnityEngine.Object target)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => Lerp(a, b, t, snapping), target);
        }

        static TweenerCore<float, float, FloatOptions> F(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping, UnityEngine.Object target)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) =>
            {
                float v = a + (b - a) * t;
                return snapping ? (float)Math.Round(v) : v;
            }, target);
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t, bool snapping)
        {
            return Snap(new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t), snapping);
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        static Vector3 LerpAngles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Wrap(b.x - a.x) * t, a.y + Wrap(b.y - a.y) * t, a.z + Wrap(b.z - a.z) * t);
        }

        static float Wrap(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f) degrees -= 360f;
            else if (degrees < -180f) degrees += 360f;
            return degrees;
        }
    }
}
