// Stand-in for Unity's legacy Animation (AnimationClip, AnimationState, WrapMode) and the Animator
// (AnimatorStateInfo). Nothing is animated: a playing clip only runs its length over scaled time,
// so isPlaying turns false when a non-looping clip has run out.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's WrapMode.</summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    /// <summary>Stand-in for Unity's AnimationClip: a name, a length and a wrap mode.</summary>
    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds; settable here so the host can describe the clips it adds.</summary>
        public float length { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    /// <summary>Stand-in for Unity's AnimationState: the play head of one clip, advanced by scaled time while enabled.</summary>
    public sealed class AnimationState
    {
        private float m_Time;
        private float m_Stamp;
        private bool m_Enabled;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            wrapMode = clip.wrapMode;
        }

        public string name { get; }

        public AnimationClip clip { get; }

        public float length => clip.length;

        public WrapMode wrapMode { get; set; }

        public float speed { get; set; } = 1f;

        /// <summary>Playing; a Once/Default clip turns itself off (and rewinds) once its length has run.</summary>
        public bool enabled
        {
            get
            {
                Advance();
                return m_Enabled;
            }
            set
            {
                Advance();
                m_Enabled = value;
            }
        }

        public float time
        {
            get
            {
                Advance();
                return m_Time;
            }
            set
            {
                m_Time = value;
                m_Stamp = Time.time;
            }
        }

        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        private void Advance()
        {
            if (m_Enabled)
            {
                m_Time += (Time.time - m_Stamp) * speed;
                if (m_Time >= length && (wrapMode == WrapMode.Default || wrapMode == WrapMode.Once))
                {
                    m_Enabled = false;
                    m_Time = 0f;
                }
            }
            m_Stamp = Time.time;
        }
    }

    /// <summary>Stand-in for Unity's Animation component: named clips that play by name.</summary>
    public sealed class Animation : Behaviour
    {
        [SerializeField]
        private List<AnimationClip> m_Clips = new List<AnimationClip>();

        [NonSerialized]
        private Dictionary<string, AnimationState> m_States;

        public AnimationState this[string name] => States.TryGetValue(name, out AnimationState s) ? s : null;

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States.Values)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip c in m_Clips)
                    {
                        m_States[c.name] = new AnimationState(c.name, c);
                    }
                }
                return m_States;
            }
        }

        /// <summary>Adds clip under newName (a copy named newName, as Unity does).</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationClip copy = new AnimationClip { name = newName, length = clip.length, wrapMode = clip.wrapMode };
            m_Clips.Add(copy);
            States[newName] = new AnimationState(newName, copy);
        }

        /// <summary>Plays the clip of that name, stopping the others; false when there is none. A clip already playing is not rewound.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The AnimationClip '" + animation + "' used by the Animation component '" + name + "' could not be found.");
                return false;
            }
            foreach (AnimationState s in States.Values)
            {
                if (s != state)
                {
                    s.enabled = false;
                }
            }
            if (!state.enabled)
            {
                state.time = 0f;
                state.enabled = true;
            }
            return true;
        }

        /// <summary>Stops and rewinds every clip.</summary>
        public void Stop()
        {
            foreach (AnimationState s in States.Values)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        /// <summary>Applies the current pose in Unity; there is no pose here.</summary>
        public void Sample()
        {
        }
    }

    /// <summary>Stand-in for Unity's AnimatorStateInfo.</summary>
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public int shortNameHash => Animator.StringToHash(m_Name);

        public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);

        public float length { get; internal set; }

        public float normalizedTime { get; internal set; }

        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
    }

    /// <summary>Stand-in for Unity's Animator: the current state (set by Play) and the triggers it was given.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: a state the host declares, with its length in seconds.</summary>
        [Serializable]
        public class State
        {
            public string name;
            public float length;
        }

        /// <summary>Stand-in only: the states the host declared (lengths for GetCurrentAnimatorStateInfo).</summary>
        public List<State> states = new List<State>();

        [NonSerialized]
        private string m_Current = string.Empty;

        [NonSerialized]
        private float m_StartTime;

        private readonly HashSet<string> m_Triggers = new HashSet<string>();

        public static int StringToHash(string name)
        {
            byte[] b = Encoding.UTF8.GetBytes(name);
            return (int)Crc32.Compute(b, 0, b.Length);
        }

        /// <summary>Enters the state at once.</summary>
        public void Play(string stateName)
        {
            m_Current = stateName;
            m_StartTime = Time.time;
        }

        /// <summary>Kept until reset; nothing here takes transitions.</summary>
        public void SetTrigger(string name) => m_Triggers.Add(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            State s = states.Find(x => x.name == m_Current);
            float length = s != null ? s.length : 0f;
            return new AnimatorStateInfo
            {
                m_Name = m_Current,
                length = length,
                normalizedTime = length > 0f ? (Time.time - m_StartTime) / length : 0f
            };
        }
    }
}
