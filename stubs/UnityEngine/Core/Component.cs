// Stand-in for UnityEngine.Component and Behaviour: parts attached to a GameObject; Behaviour adds
// the enabled flag and the Awake/OnEnable/OnDisable life cycle the engine drives.
using System;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Component.</summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    /// <summary>Stand-in for Unity's Behaviour: a component that can be enabled and gets the life-cycle messages.</summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Running;
        internal bool m_Started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    RefreshState();
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;

        /// <summary>Sends Awake (first time active), then OnEnable/OnDisable when the running state changes.</summary>
        internal void RefreshState()
        {
            bool active = !m_Destroyed && m_GameObject.IsLive && !m_GameObject.m_Destroying && m_GameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake");
                active = !m_Destroyed && m_GameObject.activeInHierarchy;
            }
            bool run = active && m_Enabled;
            if (run != m_Running)
            {
                m_Running = run;
                Messages.Send(this, run ? "OnEnable" : "OnDisable");
            }
        }
    }
}
