// Stand-in for UnityEngine.MonoBehaviour: script base class with coroutines; the engine calls its
// messages (Awake, Start, Update, ...) by reflection, private ones too.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's MonoBehaviour.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Starts a coroutine; it runs at once up to its first yield. Refused on an inactive object, as in Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => BeginCoroutine(routine, null);

        /// <summary>Starts this script's coroutine method of that name (no arguments), as in Unity; only such
        /// coroutines stop by name.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return BeginCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        private Coroutine BeginCoroutine(IEnumerator routine, string methodName)
        {
            if (!m_GameObject.activeInHierarchy || m_GameObject.m_IsAsset || m_Destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            World.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) => World.StopCoroutines(c => c == routine);

        /// <summary>As in Unity, stops this script's coroutines started by that method name.</summary>
        public void StopCoroutine(string methodName) => World.StopCoroutines(c => c.m_Owner == this && c.m_MethodName == methodName);

        public void StopAllCoroutines() => World.StopCoroutines(c => c.m_Owner == this);
    }
}
