// Stand-in for UnityEngine.MonoBehaviour: script base class with coroutines; the engine calls its
// messages (Awake, Start, Update, ...) by reflection, private ones too.
using System.Collections;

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
            var co = new Coroutine(this, routine);
            World.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) => World.StopCoroutines(c => c == routine);

        /// <summary>As in Unity, stops only coroutines started by method name; none is here
        /// (StartCoroutine takes an IEnumerator), so this stops nothing.</summary>
        public void StopCoroutine(string methodName)
        {
        }

        public void StopAllCoroutines() => World.StopCoroutines(c => c.m_Owner == this);
    }
}
