// Stand-in for UnityEngine.GameObject: a named, tagged node holding components, with active flags.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's GameObject.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_Deferred;
        internal bool m_DontDestroy;
        internal bool m_Destroying;

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            World.Register(this);
            Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            foreach (Type c in components)
            {
                if (c != typeof(RectTransform) && c != typeof(Transform))
                {
                    AddComponent(c);
                }
            }
        }

        public Transform transform => (Transform)m_Components[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted as a tag here. In Unity, setting a tag that is not defined in the
        /// Tag Manager throws a UnityException.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>In the running world (not an asset, not waiting for its scene build to finish, not destroyed).</summary>
        internal bool IsLive => !m_IsAsset && !m_Deferred && !m_Destroyed;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            World.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent (m_Type0) is added here. Unity adds
            // every type the attribute names, up to three.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return componentType == typeof(RectTransform) ? RectTransform.Replace(transform) : transform;
            }
            // DisallowMultipleComponent is not checked here, so a second copy of such a component
            // is always added. Unity logs an error and adds nothing.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillDefaults(c);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour b)
            {
                World.AddBehaviour(b);
                b.RefreshState();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        /// <summary>The first T on this object or its descendants, active ones only.</summary>
        public T GetComponentInChildren<T>() => World.InChildren(transform).OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => World.InChildren(transform).OfType<T>().ToArray();

        /// <summary>The first T on this object or its ancestors, active ones only.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object (Unity's SendMessage).</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Messages.Send(mb, methodName, value);
                }
            }
        }

        /// <summary>Finds an active object by name, or by path "a/b/c" ("/a" = root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in World.LiveObjects())
            {
                if (go.activeInHierarchy && World.MatchesPath(go.transform, parts, rooted))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, and null from
        /// FindGameObjectWithTag. Unity throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }
}
