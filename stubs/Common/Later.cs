// Stand-in helper shared by the service stand-ins (store, ads, game server): runs their answers on a later frame, as the real services answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    /// <summary>
    /// Runs queued answers of the service stand-ins on the next frame, from a hidden MonoBehaviour
    /// on a DontDestroyOnLoad GameObject created on first use (a fresh world drops what is queued).
    /// </summary>
    internal class Later : MonoBehaviour
    {
        private static Later s_Instance;
        private readonly List<KeyValuePair<int, Action>> m_Pending = new List<KeyValuePair<int, Action>>();

        /// <summary>Queues action for a later frame than the current one.</summary>
        internal static void Run(Action action)
        {
            if (s_Instance == null)
            {
                var go = new GameObject("[StandInServices]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<Later>();
            }
            s_Instance.m_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        private void Update()
        {
            int frame = Time.frameCount;
            List<KeyValuePair<int, Action>> due = m_Pending.FindAll(p => p.Key < frame);
            m_Pending.RemoveAll(p => p.Key < frame);
            foreach (KeyValuePair<int, Action> p in due)
            {
                p.Value();
            }
        }
    }
}
