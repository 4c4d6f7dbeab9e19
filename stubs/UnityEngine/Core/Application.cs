// Stand-in for UnityEngine.Application and its enums (NetworkReachability, RuntimePlatform,
// SystemLanguage): paths and reachability come from EngineHost settings; Quit ends the run.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's NetworkReachability.</summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>Stand-in for Unity's RuntimePlatform (Unity's numeric values).</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        tvOS = 31
    }

    /// <summary>Stand-in for Unity's SystemLanguage (Unity's numeric values).</summary>
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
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
