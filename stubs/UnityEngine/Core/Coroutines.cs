// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction; the engine resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's YieldInstruction.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Resume after the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Resume at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Stand-in for Unity's CustomYieldInstruction: waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    /// <summary>Resume after the given seconds of unscaled (real) time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_WaitTime;
        private float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            m_WaitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f)
                {
                    m_WaitUntil = Time.realtimeSinceStartup + m_WaitTime;
                }
                bool wait = Time.realtimeSinceStartup < m_WaitUntil - 1e-5f;
                if (!wait)
                {
                    m_WaitUntil = -1f;
                }
                return wait;
            }
        }
    }

    /// <summary>Stand-in for Unity's Coroutine: a running IEnumerator (with nested ones) owned by a MonoBehaviour.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        /// <summary>The method name it was started by, else null.</summary>
        internal readonly string m_MethodName;
        internal bool m_Done;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private float m_ResumeAt;
        private int m_SteppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            m_Owner = owner;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => m_Wait is WaitForEndOfFrame;

        /// <summary>True when the coroutine may resume in the normal (after Update) phase of this frame.</summary>
        internal bool Ready()
        {
            if (m_Done || m_SteppedFrame == Time.frameCount)
            {
                return false;
            }
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= m_ResumeAt - 1e-5f;
                case Coroutine c:
                    return c.m_Done;
                case WaitForEndOfFrame _:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>Runs the coroutine up to its next yield.</summary>
        internal void Step()
        {
            m_SteppedFrame = Time.frameCount;
            m_Wait = null;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                if (current is WaitForSeconds w)
                {
                    m_ResumeAt = Time.time + w.m_Seconds;
                }
                return;
            }
        }

        internal void Stop()
        {
            m_Done = true;
            World.Coroutines.Remove(this);
        }
    }
}
