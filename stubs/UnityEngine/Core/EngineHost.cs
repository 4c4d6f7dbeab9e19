// Stand-in only (not a Unity API): how the host plays Unity's part — scenes, assets, frames, input, settings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Stand-in only: how the host plays Unity's part (scenes, assets, frames, input, settings).</summary>
    public static class EngineHost
    {
        /// <summary>One frame of the simulated clock (unscaled).</summary>
        public const float FrameTime = 1f / 60f;

        private static string s_DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");

        /// <summary>Fresh world: destroys every object at once (no messages), forgets scenes and resources,
        /// time back to 0, input cleared, PlayerPrefs dropped from memory, timeScale 1.</summary>
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Drop();
            MousePosition = Vector3.zero;
            MouseButton = false;
            QuitRequested = false;
        }

        /// <summary>SceneManager.LoadScene(name) runs build; the scene's build index is the registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!World.SceneNames.Contains(name))
            {
                World.SceneNames.Add(name);
            }
            World.SceneBuilders[name] = build;
        }

        /// <summary>Resources.Load(path) returns asset.</summary>
        public static void RegisterResource(string path, Object asset) => World.Resources[path] = asset;

        /// <summary>Objects created inside build are assets (prefabs): in no scene, no messages, not found by queries.</summary>
        public static T BuildAsset<T>(Func<T> build) where T : Object
        {
            World.AssetDepth++;
            try
            {
                return build();
            }
            finally
            {
                World.AssetDepth--;
            }
        }

        /// <summary>Loads a scene now.</summary>
        public static void LoadScene(string name) => World.LoadSceneNow(name);

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                World.Frame();
            }
        }

        /// <summary>Runs frames of FrameTime until that much unscaled time has passed.</summary>
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-3));

        /// <summary>Application.persistentDataPath; temporaryCachePath is DataPath/cache.</summary>
        public static string DataPath
        {
            get => s_DataPath;
            set
            {
                s_DataPath = value;
                PlayerPrefs.Drop();
            }
        }

        /// <summary>Folder of shipped resources (Resources.Load text files).</summary>
        public static string ResourcesPath { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Application.internetReachability.</summary>
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Application.Quit was called (after OnApplicationQuit was sent).</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Screen pixels, origin bottom-left.</summary>
        public static Vector3 MousePosition { get; set; }

        /// <summary>Mouse button 0 held; Input derives Down/Up per frame.</summary>
        public static bool MouseButton { get; set; }

        /// <summary>GetKeyDown(key) is true during the next frame, GetKeyUp(key) during the one after.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour.</summary>
        public static void SetPaused(bool paused) => SendToAll("OnApplicationPause", paused);

        /// <summary>Every live scene/DontDestroyOnLoad GameObject, inactive ones too.</summary>
        public static IEnumerable<GameObject> AllObjects => World.LiveObjects();

        internal static void SendToAll(string message, object arg = null)
        {
            foreach (Behaviour b in World.Behaviours.ToArray())
            {
                if (b is MonoBehaviour && b.m_Awoken && !b.m_Destroyed)
                {
                    Messages.Send(b, message, arg);
                }
            }
        }
    }
}
