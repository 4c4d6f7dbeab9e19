// Stand-in for DOTween's hidden runner: keeps the live tweens and advances them every frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Stand-in for DOTween's runner: a MonoBehaviour on a DontDestroyOnLoad GameObject created on
    /// first use, whose Update advances every tween by Time.deltaTime. Tweens whose target object
    /// was destroyed are dropped, as DOTween's safe mode does.
    /// </summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent s_Instance;
        private readonly List<Tween> m_Tweens = new List<Tween>();

        /// <summary>Registers a new tween with the runner (creating the runner if needed).</summary>
        internal static Tween Add(Tween tween)
        {
            if (s_Instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DOTweenComponent>();
            }
            s_Instance.m_Tweens.Add(tween);
            return tween;
        }

        /// <summary>The live tweens of a target, optionally only those with the given id.</summary>
        internal static List<Tween> Find(object target, object id)
        {
            var found = new List<Tween>();
            if (s_Instance != null)
            {
                foreach (Tween t in s_Instance.m_Tweens)
                {
                    if (t.active && Equals(t.target, target) && (id == null || Equals(t.id, id)))
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween t in m_Tweens.ToArray())
            {
                if (t.target is Object o && o == null)
                {
                    t.Kill();
                }
                t.Advance(deltaTime);
            }
            m_Tweens.RemoveAll(t => !t.active);
        }
    }
}
