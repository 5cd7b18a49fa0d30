// Stand-in for Unity's Gradient, GradientColorKey and GradientAlphaKey (UnityEngine): colour and alpha keys blended linearly.
using System;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        // A new gradient is opaque white from start to end.
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Keys are copied in and out and stored sorted by time.
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                GradientColorKey[] sorted = (GradientColorKey[])value.Clone();
                Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
                m_ColorKeys = sorted;
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                GradientAlphaKey[] sorted = (GradientAlphaKey[])value.Clone();
                Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
                m_AlphaKeys = sorted;
            }
        }

        // RGB from the colour keys and alpha from the alpha keys; the end keys hold beyond the ends.
        public Color Evaluate(float time)
        {
            Color rgb = Sample(m_ColorKeys, k => k.time, time, Color.white, (k0, k1, t) => Color.Lerp(k0.color, k1.color, t), k => k.color);
            float alpha = Sample(m_AlphaKeys, k => k.time, time, 1f, (k0, k1, t) => Mathf.Lerp(k0.alpha, k1.alpha, t), k => k.alpha);
            return new Color(rgb.r, rgb.g, rgb.b, alpha);
        }

        // Between the two keys around time, or the nearest end key; fallback with no keys.
        static R Sample<K, R>(K[] keys, Func<K, float> timeOf, float time, R fallback, Func<K, K, float, R> lerp, Func<K, R> valueOf)
        {
            int n = keys.Length;
            if (n == 0) { return fallback; }
            if (time <= timeOf(keys[0])) { return valueOf(keys[0]); }
            if (time >= timeOf(keys[n - 1])) { return valueOf(keys[n - 1]); }
            int i = 0;
            while (timeOf(keys[i + 1]) <= time) { i++; }
            return lerp(keys[i], keys[i + 1], (time - timeOf(keys[i])) / (timeOf(keys[i + 1]) - timeOf(keys[i])));
        }
    }
}
