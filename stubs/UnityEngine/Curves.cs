// Stand-in for the engine's AnimationCurve, Keyframe and Gradient (evaluated for real).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        Keyframe[] m_Keys;
        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); Sort(); }
        public Keyframe[] keys => (Keyframe[])m_Keys.Clone();
        public int length => m_Keys.Length;
        public Keyframe this[int index] => m_Keys[index];
        void Sort() => Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));

        public int AddKey(Keyframe key)
        {
            foreach (var k in m_Keys) if (k.time == key.time) return -1;
            var list = new System.Collections.Generic.List<Keyframe>(m_Keys) { key };
            m_Keys = list.ToArray(); Sort();
            return Array.IndexOf(m_Keys, key);
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
            new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float s = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            timeStart == timeEnd ? new AnimationCurve(new Keyframe(timeStart, valueStart))
                : new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));

        /// <summary>
        /// End values are held outside the key range, and there are no wrap modes or weighted
        /// tangents here, so a curve never loops or ping-pongs as Unity's can.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 0;
            while (time > m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * m1;
        }
    }

    [Serializable]
    public partial struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public partial struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public partial class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_ColorKeys.Clone(); set => m_ColorKeys = Sorted(value); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_AlphaKeys.Clone(); set => m_AlphaKeys = Sorted(value); }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        static T[] Sorted<T>(T[] keys) { var c = keys == null ? new T[0] : (T[])keys.Clone(); Array.Sort(c, (p, q) => Time(p).CompareTo(Time(q))); return c; }
        static float Time(object k) => k is GradientColorKey c ? c.time : ((GradientAlphaKey)k).time;

        /// <summary>
        /// Colours always blend linearly between keys; Unity's Gradient also has a fixed mode that
        /// steps from key to key.
        /// </summary>
        public Color Evaluate(float time)
        {
            var c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                if (time <= m_ColorKeys[0].time) c = m_ColorKeys[0].color;
                else if (time >= m_ColorKeys[n - 1].time) c = m_ColorKeys[n - 1].color;
                else for (int i = 0; i < n - 1; i++)
                        if (time <= m_ColorKeys[i + 1].time)
                        {
                            var k0 = m_ColorKeys[i]; var k1 = m_ColorKeys[i + 1];
                            c = Color.Lerp(k0.color, k1.color, k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 1f);
                            break;
                        }
            }
            float a = 1f;
            n = m_AlphaKeys.Length;
            if (n > 0)
            {
                if (time <= m_AlphaKeys[0].time) a = m_AlphaKeys[0].alpha;
                else if (time >= m_AlphaKeys[n - 1].time) a = m_AlphaKeys[n - 1].alpha;
                else for (int i = 0; i < n - 1; i++)
                        if (time <= m_AlphaKeys[i + 1].time)
                        {
                            var k0 = m_AlphaKeys[i]; var k1 = m_AlphaKeys[i + 1];
                            a = Mathf.Lerp(k0.alpha, k1.alpha, k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 1f);
                            break;
                        }
            }
            c.a = a;
            return c;
        }
    }
}
