// Stand-in machinery: how the engine finds and calls a script's message methods (Awake, Update, ...)
// by name, public or private, declared in the script's class or any base class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in only: reflection calls of Unity's messages, exceptions logged as Unity does.</summary>
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived method of that name (the engine's own base classes excluded).</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            if (!s_Cache.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                            && (found == null || m.GetParameters().Length == 0))
                        {
                            found = m;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                s_Cache[(type, name)] = found;
            }
            return found;
        }

        internal static bool Has(Object target, string name) => Find(target.GetType(), name) != null;

        /// <summary>Calls the message if the object has it; a returned IEnumerator (e.g. IEnumerator Start) runs as a coroutine.</summary>
        internal static void Send(Object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return;
            }
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
            }
        }
    }
}
