// Stand-in machinery: the running world behind the engine stand-in — the live objects, the frame
// loop (Start, Update, coroutines, LateUpdate, end of frame, destroys), scene loading and queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: the engine's world state and frame loop, driven through EngineHost.</summary>
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<string> SceneNames = new List<string>();
        internal static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        private static readonly List<GameObject> s_Deferred = new List<GameObject>();

        internal static int BuildDepth;
        internal static int AssetDepth;
        internal static bool InFrame;
        internal static bool Loading;
        internal static string PendingScene;
        internal static Scene ActiveScene;

        internal static void Register(GameObject go)
        {
            if (AssetDepth > 0)
            {
                go.m_IsAsset = true;
                return;
            }
            Objects.Add(go);
            if (BuildDepth > 0)
            {
                go.m_Deferred = true;
                s_Deferred.Add(go);
            }
        }

        internal static void AddBehaviour(Behaviour b)
        {
            if (!b.gameObject.m_IsAsset)
            {
                Behaviours.Add(b);
            }
        }

        internal static IEnumerable<GameObject> LiveObjects() => Objects.Where(o => !o.m_Destroyed).ToArray();

        /// <summary>Re-evaluates the life-cycle state of every behaviour in the subtree after an active/parent change.</summary>
        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b)
                {
                    b.RefreshState();
                }
            }
            if (!go.activeInHierarchy)
            {
                StopCoroutines(co => co.m_Owner.m_GameObject == go);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in Coroutines.Where(c => match(c)).ToArray())
            {
                co.Stop();
            }
        }

        /// <summary>Components of the active objects of the subtree, depth first.</summary>
        internal static IEnumerable<Component> InChildren(Transform t)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                yield break;
            }
            foreach (Component c in t.gameObject.m_Components.ToArray())
            {
                yield return c;
            }
            foreach (Transform child in t.m_Children.ToArray())
            {
                foreach (Component c in InChildren(child))
                {
                    yield return c;
                }
            }
        }

        internal static bool MatchesPath(Transform t, string[] parts, bool rooted)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.m_Name != parts[i])
                {
                    return false;
                }
                t = t.m_Parent;
            }
            return !rooted || t == null;
        }

        /// <summary>The components of that type on active objects (the game asks for components only).</summary>
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            return LiveObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components).Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        // ---- scene building -------------------------------------------------------------------

        /// <summary>Runs build with messages held back; afterwards Awake/OnEnable in creation order.</summary>
        internal static void Build(Action build)
        {
            BuildDepth++;
            try
            {
                build();
            }
            finally
            {
                BuildDepth--;
            }
            if (BuildDepth == 0)
            {
                GameObject[] built = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (GameObject go in built)
                {
                    go.m_Deferred = false;
                }
                foreach (GameObject go in built)
                {
                    if (!go.m_Destroyed && go.activeInHierarchy)
                    {
                        foreach (Component c in go.m_Components.ToArray())
                        {
                            (c as Behaviour)?.RefreshState();
                        }
                    }
                }
            }
        }

        internal static void RequestScene(string name)
        {
            // Outside a frame the scene is built at once, within this call. In Unity,
            // SceneManager.LoadScene always completes in the next frame.
            if (InFrame || Loading)
            {
                PendingScene = name;
            }
            else
            {
                LoadSceneNow(name);
            }
        }

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones) and builds the named scene.</summary>
        internal static void LoadSceneNow(string name)
        {
            if (!SceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // As in Unity, the name is matched case-insensitively; the scene keeps its registered name.
            name = SceneNames.Find(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            Loading = true;
            try
            {
                int index = SceneNames.IndexOf(name);
                bool first = ActiveScene.name == null;
                foreach (GameObject go in LiveObjects())
                {
                    if (go.transform.m_Parent == null && !go.m_DontDestroy)
                    {
                        DestroyNow(go);
                    }
                }
                Compact();
                ActiveScene = new Scene(name);
                Build(build);
                // As in Unity, the scripts that initialize as the app starts get OnApplicationPause(false) after
                // their Awake, and the first scene of the run gets no OnLevelWasLoaded.
                if (first)
                {
                    EngineHost.SendToAll("OnApplicationPause", false);
                }
                foreach (Behaviour b in first ? new Behaviour[0] : Behaviours.ToArray())
                {
                    if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                    {
                        Messages.Send(b, "OnLevelWasLoaded", index);
                    }
                }
            }
            finally
            {
                Loading = false;
            }
        }

        // ---- destroying -----------------------------------------------------------------------

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.m_Destroying)
                {
                    return;
                }
                var all = new List<GameObject>();
                Collect(go.transform, all);
                all.ForEach(g => g.m_Destroying = true);
                var behaviours = all.SelectMany(g => g.m_Components.OfType<Behaviour>()).ToArray();
                foreach (Behaviour b in behaviours)
                {
                    if (b.m_Running)
                    {
                        b.m_Running = false;
                        Messages.Send(b, "OnDisable");
                    }
                }
                StopCoroutines(co => co.m_Owner.m_GameObject.m_Destroying);
                foreach (Behaviour b in behaviours)
                {
                    if (b.m_Awoken)
                    {
                        Messages.Send(b, "OnDestroy");
                    }
                }
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    g.m_Components.ForEach(c => c.m_Destroyed = true);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                if (c is Behaviour b)
                {
                    if (b.m_Running)
                    {
                        b.m_Running = false;
                        Messages.Send(b, "OnDisable");
                    }
                    StopCoroutines(co => co.m_Owner == b);
                    if (b.m_Awoken)
                    {
                        Messages.Send(b, "OnDestroy");
                    }
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                Messages.Send(obj, "OnDisable");
                Messages.Send(obj, "OnDestroy");
                obj.m_Destroyed = true;
            }
        }

        private static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.m_Children)
            {
                Collect(child, into);
            }
        }

        private static void Compact()
        {
            Objects.RemoveAll(o => o.m_Destroyed);
            Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // ---- the frame loop -------------------------------------------------------------------

        internal static void Frame()
        {
            InFrame = true;
            var context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(MainThreadContext.Instance);
            try
            {
                Time.Advance();
                Input.BeginFrame();
                foreach (Behaviour b in Behaviours.ToArray())
                {
                    if (b.m_Running && !b.m_Started)
                    {
                        b.m_Started = true;
                        Messages.Send(b, "Start");
                    }
                }
                // As in Unity, FixedUpdate runs once per fixedDeltaTime of scaled time: zero or more times a frame.
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Call("FixedUpdate");
                }
                Call("Update");
                MainThreadContext.Instance.RunPosted();
                foreach (Coroutine co in Coroutines.ToArray())
                {
                    if (co.Ready())
                    {
                        co.Step();
                    }
                }
                Call("LateUpdate");
                foreach (Coroutine co in Coroutines.ToArray())
                {
                    if (!co.m_Done && co.WaitsForEndOfFrame)
                    {
                        co.Step();
                    }
                }
                // Objects destroyed by an OnDestroy here go in the same pass.
                while (PendingDestroy.Count > 0)
                {
                    Object obj = PendingDestroy[0];
                    PendingDestroy.RemoveAt(0);
                    DestroyNow(obj);
                }
                Compact();
            }
            finally
            {
                InFrame = false;
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
            if (PendingScene != null)
            {
                string scene = PendingScene;
                PendingScene = null;
                LoadSceneNow(scene);
            }
        }

        private static void Call(string message)
        {
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (b.m_Running && b.m_Started && Messages.Has(b, message))
                {
                    Messages.Send(b, message);
                }
            }
        }

        /// <summary>Forgets everything at once, without messages.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.m_Destroyed = true;
                go.m_Components.ForEach(c => c.m_Destroyed = true);
            }
            foreach (Coroutine co in Coroutines.ToArray())
            {
                co.m_Done = true;
            }
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            SceneNames.Clear();
            SceneBuilders.Clear();
            Resources.Clear();
            s_Deferred.Clear();
            BuildDepth = 0;
            AssetDepth = 0;
            InFrame = false;
            Loading = false;
            PendingScene = null;
            ActiveScene = default;
        }
    }
}
