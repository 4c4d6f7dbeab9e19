// Stand-in for UnityEngine.Component and Behaviour: parts attached to a GameObject; Behaviour adds
// the enabled flag and the Awake/OnEnable/OnDisable life cycle the engine drives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Component.</summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null) => m_GameObject.SendMessage(methodName, value);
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
