// Stand-in for Unity's legacy Animation (AnimationClip, AnimationState, WrapMode) and the Animator
// (AnimatorStateInfo). Nothing is animated: a playing clip only runs its length over scaled time,
// so its state turns itself off when it has run out (no clip loops here).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's WrapMode.</summary>
    public enum WrapMode
    {
        Default = 0,
        Loop = 2
    }

    /// <summary>Stand-in for Unity's AnimationClip: a name and a length.</summary>
    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds; settable here so the host can describe the clips it adds.</summary>
        public float length { get; set; }
    }

    /// <summary>Stand-in for Unity's AnimationState: the play head of one clip, advanced by scaled time while enabled.</summary>
    public sealed class AnimationState
    {
        private float m_Time;
        private float m_Stamp;
        private bool m_Enabled;

        internal AnimationState(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }

        public float length => clip.length;

        /// <summary>Default: no clip is set to loop here.</summary>
        public WrapMode wrapMode => WrapMode.Default;

        /// <summary>Playing; the state turns itself off (and rewinds) once its length has run.</summary>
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
                m_Time += Time.time - m_Stamp;
                if (m_Time >= length)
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

        private Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip c in m_Clips)
                    {
                        m_States[c.name] = new AnimationState(c);
                    }
                }
                return m_States;
            }
        }

        /// <summary>Adds clip under newName (a copy named newName, as Unity does).</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationClip copy = new AnimationClip { name = newName, length = clip.length };
            m_Clips.Add(copy);
            States[newName] = new AnimationState(copy);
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

        /// <summary>Seconds; an Animator here has no clips, so every state is 0 s long.</summary>
        public float length => 0f;
    }

    /// <summary>Stand-in for Unity's Animator: the current state (set by Play) and the triggers it was given.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized]
        private string m_Current = string.Empty;

        private readonly HashSet<string> m_Triggers = new HashSet<string>();

        public static int StringToHash(string name)
        {
            byte[] b = Encoding.UTF8.GetBytes(name);
            return (int)Crc32.Compute(b, 0, b.Length);
        }

        /// <summary>Enters the state at once.</summary>
        public void Play(string stateName) => m_Current = stateName;

        /// <summary>Kept; nothing here takes transitions.</summary>
        public void SetTrigger(string name) => m_Triggers.Add(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = m_Current };
    }
}
