// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Stand-in for Unity's UnityEventBase: the list of listeners, called in the order added.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();

        protected void Add(Delegate call) => m_Calls.Add(call);

        protected void Remove(Delegate call)
        {
            int i = m_Calls.FindIndex(d => d.Equals(call));
            if (i >= 0)
            {
                m_Calls.RemoveAt(i);
            }
        }

        protected Delegate[] Calls => m_Calls.ToArray();

        public void RemoveAllListeners() => m_Calls.Clear();

        /// <summary>Copies the listeners into a clone, re-targeting those whose target was cloned (stand-in for Instantiate).</summary>
        internal void CopyListenersFrom(UnityEventBase source, Func<object, object> remap)
        {
            m_Calls = new List<Delegate>();
            foreach (Delegate d in source.m_Calls)
            {
                object target = d.Target;
                object mapped = target == null ? null : remap(target);
                m_Calls.Add(mapped != null && !ReferenceEquals(mapped, target) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
            }
        }
    }

    /// <summary>Stand-in for Unity's UnityEvent.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (Delegate d in Calls)
            {
                ((UnityAction)d)();
            }
        }
    }

    /// <summary>Stand-in for Unity's UnityEvent with one argument.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls)
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
