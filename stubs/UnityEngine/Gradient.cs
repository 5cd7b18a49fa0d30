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
            Color rgb = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                if (time <= m_ColorKeys[0].time) { rgb = m_ColorKeys[0].color; }
                else if (time >= m_ColorKeys[n - 1].time) { rgb = m_ColorKeys[n - 1].color; }
                else
                {
                    int i = 0;
                    while (m_ColorKeys[i + 1].time <= time) { i++; }
                    GradientColorKey k0 = m_ColorKeys[i], k1 = m_ColorKeys[i + 1];
                    rgb = Color.Lerp(k0.color, k1.color, (time - k0.time) / (k1.time - k0.time));
                }
            }

            float alpha = 1f;
            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                if (time <= m_AlphaKeys[0].time) { alpha = m_AlphaKeys[0].alpha; }
                else if (time >= m_AlphaKeys[m - 1].time) { alpha = m_AlphaKeys[m - 1].alpha; }
                else
                {
                    int i = 0;
                    while (m_AlphaKeys[i + 1].time <= time) { i++; }
                    GradientAlphaKey k0 = m_AlphaKeys[i], k1 = m_AlphaKeys[i + 1];
                    alpha = Mathf.Lerp(k0.alpha, k1.alpha, (time - k0.time) / (k1.time - k0.time));
                }
            }

            return new Color(rgb.r, rgb.g, rgb.b, alpha);
        }
    }
}
