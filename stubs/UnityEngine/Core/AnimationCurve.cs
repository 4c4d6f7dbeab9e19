// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve evaluated linearly between its keys.
// Keys come only from serialized data (Instantiate copies them); none is given here, so a curve is empty.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Keyframe.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }

    /// <summary>Stand-in for Unity's AnimationCurve (linear between keys, clamped outside them).</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private List<Keyframe> m_Keys = new List<Keyframe>();

        /// <summary>The value at time; 0 for an empty curve.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Count; i++)
            {
                Keyframe a = m_Keys[i - 1];
                Keyframe b = m_Keys[i];
                if (time <= b.time)
                {
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            }
            return m_Keys[m_Keys.Count - 1].value;
        }
    }
}
