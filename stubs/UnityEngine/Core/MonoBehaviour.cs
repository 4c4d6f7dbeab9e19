// Stand-in for UnityEngine.MonoBehaviour: script base class with coroutines and delayed Invoke;
// the engine calls its messages (Awake, Start, Update, ...) by reflection, private ones too.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's MonoBehaviour.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Starts a coroutine; it runs at once up to its first yield. Refused on an inactive object, as in Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy || m_GameObject.m_IsAsset || m_Destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, null);
            World.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            Coroutine co = StartCoroutine((IEnumerator)m.Invoke(this, args));
            if (co != null)
            {
                co.m_MethodName = methodName;
            }
            return co;
        }

        public void StopCoroutine(IEnumerator routine) => World.StopCoroutines(c => c.m_Owner == this && c.m_Root == routine);

        public void StopCoroutine(Coroutine routine) => World.StopCoroutines(c => c == routine);

        public void StopCoroutine(string methodName) => World.StopCoroutines(c => c.m_Owner == this && c.m_MethodName == methodName);

        public void StopAllCoroutines() => World.StopCoroutines(c => c.m_Owner == this);

        /// <summary>Calls the named method after time seconds (scaled time).</summary>
        public void Invoke(string methodName, float time) => World.Invokes.Add(new World.Invocation(this, methodName, Time.time + time, -1f));

        public void InvokeRepeating(string methodName, float time, float repeatRate) => World.Invokes.Add(new World.Invocation(this, methodName, Time.time + time, repeatRate));

        public void CancelInvoke() => World.Invokes.RemoveAll(i => i.Owner == this);

        public void CancelInvoke(string methodName) => World.Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);

        public bool IsInvoking(string methodName) => World.Invokes.Exists(i => i.Owner == this && i.Method == methodName);
    }
}
