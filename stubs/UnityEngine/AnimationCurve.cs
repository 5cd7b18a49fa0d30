// Stand-in for Unity's AnimationCurve (UnityEngine): Hermite curve through keys, clamped outside them.
using System;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Copies in and out; stored sorted by time.
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                Keyframe[] sorted = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
                m_Keys = sorted;
            }
        }

        public int length { get { return m_Keys.Length; } }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>
        /// Only unweighted Hermite segments are evaluated, and there are no wrap modes: a time
        /// outside the keys always gives the nearest end key's value. This matches Unity's default
        /// clamping but ignores any weighted tangents a Unity curve could have.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) { return 0f; }
            if (time <= m_Keys[0].time) { return m_Keys[0].value; }
            if (time >= m_Keys[n - 1].time) { return m_Keys[n - 1].value; }

            int i = 0;
            while (m_Keys[i + 1].time <= time) { i++; }
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;

            // An infinite tangent makes the segment a step that holds the earlier value.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) { return k0.value; }

            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
