// Stand-in for UnityEngine.Object: base of every engine object, with Unity's null semantics for
// destroyed objects, Instantiate (deep hierarchy clone), Destroy and the FindObjectsOfType queries.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's HideFlags (kept, no effect).</summary>
    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    /// <summary>Stand-in for Unity's Object.</summary>
    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.m_Name : m_Name;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        /// <summary>Equal to null once destroyed; otherwise the same object (hash codes stay by reference).</summary>
        public override bool Equals(object other) => other is Object o ? Compare(this, o) : other == null && !IsAlive(this);

        public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";

        internal static bool IsAlive(Object o) => (object)o != null && !o.m_Destroyed;

        private static bool Compare(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return !IsAlive(a);
            }
            if (aNull)
            {
                return !IsAlive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => Compare(x, y);
        public static bool operator !=(Object x, Object y) => !Compare(x, y);
        public static implicit operator bool(Object exists) => IsAlive(exists);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);

        /// <summary>The clone under parent, keeping its local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj))
            {
                World.PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);

        /// <summary>Marks the root of the object's hierarchy to survive scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroy = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object FindObjectOfType(Type type) => World.FindObjects(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) => World.FindObjects(type).ToArray();
    }
}
