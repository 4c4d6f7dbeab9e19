// Stand-in for UnityEngine.Application and its enums (NetworkReachability, RuntimePlatform,
// SystemLanguage): paths and reachability come from EngineHost settings; Quit ends the run.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's NetworkReachability (Unity's numeric values).</summary>
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    /// <summary>Stand-in for Unity's RuntimePlatform (the platforms the game names, Unity's numeric values).</summary>
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        tvOS = 31
    }

    /// <summary>Stand-in for Unity's SystemLanguage (the device language here, Unity's numeric value).</summary>
    public enum SystemLanguage
    {
        English = 10
    }

    /// <summary>Stand-in for Unity's Application.</summary>
    public static class Application
    {
        public static string persistentDataPath => Dir(EngineHost.DataPath);

        public static string temporaryCachePath => Dir(Path.Combine(EngineHost.DataPath, "cache"));

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static NetworkReachability internetReachability => EngineHost.Reachability;

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static bool isPlaying => true;

        /// <summary>Logs the URL (nothing is opened).</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and flags EngineHost.QuitRequested.</summary>
        public static void Quit()
        {
            if (EngineHost.QuitRequested)
            {
                return;
            }
            EngineHost.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }

        private static string Dir(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
