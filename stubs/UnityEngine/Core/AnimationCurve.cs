// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve evaluated linearly between its keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Keyframe.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>Stand-in for Unity's AnimationCurve (linear between keys, clamped outside them).</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys.OrderBy(k => k.time).ToList();
        }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set => m_Keys = value.OrderBy(k => k.time).ToList();
        }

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
