// Stand-in for DOTween (DG.Tweening): the tween object, its settings and controls, as the game calls them.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Stand-in for DOTween's Tween: a timed change of one value, advanced by the runner each frame
    /// (scaled time). Start values are taken when it first updates; the default ease is OutQuad.
    /// </summary>
    public class Tween
    {
        internal object target;
        internal object id;
        internal float duration;
        internal int loops = 1;
        internal bool linearEase;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool active = true;
        internal Action onComplete;

        private float m_Position;
        private int m_CompletedLoops;
        private bool m_Started;
        private Func<Action<float>> m_Startup;
        private Action<float> m_Apply;

        internal Tween(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            m_Startup = startup;
        }

        /// <summary>Total duration; loops included, infinity for infinite loops (DOTween).</summary>
        public float Duration()
        {
            return loops == -1 ? Mathf.Infinity : duration * loops;
        }

        /// <summary>Sends the tween to the given time (loops included); it stays paused.</summary>
        public void Goto(float to)
        {
            if (!active)
            {
                return;
            }
            isPlaying = false;
            int toLoops = duration <= 0 ? 1 : Mathf.FloorToInt(to / duration);
            float toPosition = duration <= 0 ? 0 : to % duration;
            if (loops != -1 && toLoops >= loops)
            {
                toLoops = loops;
                toPosition = duration;
            }
            MoveTo(toPosition, toLoops);
        }

        /// <summary>Rewinds to the start and plays again.</summary>
        public void Restart()
        {
            Rewind();
            Play();
        }

        /// <summary>Pauses the tween.</summary>
        public void Pause()
        {
            isPlaying = false;
        }

        /// <summary>Plays the tween unless it is killed or already complete (DOTween's rule).</summary>
        internal void Play()
        {
            if (active && !isComplete)
            {
                isPlaying = true;
            }
        }

        /// <summary>Kills the tween: it stops at once and never runs again.</summary>
        internal void Kill()
        {
            active = false;
        }

        /// <summary>Back to the start values, paused.</summary>
        internal void Rewind()
        {
            if (!active)
            {
                return;
            }
            isPlaying = false;
            isComplete = false;
            m_Position = 0;
            m_CompletedLoops = 0;
            if (m_Started)
            {
                Apply();
            }
        }

        /// <summary>One frame of the runner.</summary>
        internal void Advance(float deltaTime)
        {
            if (!active || !isPlaying || isComplete)
            {
                return;
            }
            float position = m_Position + deltaTime;
            int completed = m_CompletedLoops;
            if (duration <= 0)
            {
                completed = loops == -1 ? completed + 1 : loops;
                position = duration;
            }
            else
            {
                while (position >= duration && (loops == -1 || completed < loops))
                {
                    position -= duration;
                    completed++;
                }
                if (loops != -1 && completed >= loops)
                {
                    completed = loops;
                    position = duration;
                }
            }
            MoveTo(position, completed);
        }

        private void MoveTo(float position, int completedLoops)
        {
            if (!m_Started)
            {
                m_Started = true;
                m_Apply = m_Startup();
            }
            bool wasComplete = isComplete;
            m_Position = position;
            m_CompletedLoops = completedLoops;
            isComplete = loops != -1 && completedLoops >= loops;
            Apply();
            if (isComplete && !wasComplete)
            {
                isPlaying = false;
                if (autoKill)
                {
                    active = false;
                }
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        private void Apply()
        {
            float t = duration > 0 ? m_Position / duration : 1f;
            if (!linearEase)
            {
                t = -t * (t - 2f);
            }
            m_Apply(t);
        }
    }

    /// <summary>Stand-in for DOTween's chained settings.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Called once when the tween completes, loops included.</summary>
        public static Tween OnComplete(this Tween t, Action action)
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Number of loops; -1 loops forever.</summary>
        public static Tween SetLoops(this Tween t, int loops)
        {
            t.loops = loops;
            return t;
        }
    }
}
