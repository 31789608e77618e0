// Stand-in for UnityEngine.AnimationCurve
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [Serializable]
        struct Key
        {
            public float time;
            public float value;
        }

        [SerializeField] Key[] m_Curve = new Key[0];

        public AnimationCurve() { }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var curve = new AnimationCurve();
            curve.m_Curve = new[] { new Key { time = timeStart, value = valueStart }, new Key { time = timeEnd, value = valueEnd } };
            return curve;
        }

        /// <summary>Straight lines between the keys, held at the first and last key outside them; 0 with no keys.</summary>
        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0)
                return 0f;
            if (time <= m_Curve[0].time)
                return m_Curve[0].value;
            for (int i = 1; i < m_Curve.Length; i++)
            {
                Key a = m_Curve[i - 1], b = m_Curve[i];
                // Keys are joined by straight lines here, while Unity interpolates with each key's
                // tangents, so the two agree only for curves made by Linear.
                if (time <= b.time)
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return m_Curve[m_Curve.Length - 1].value;
        }
    }
}
