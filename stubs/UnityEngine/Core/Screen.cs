// Stand-in for UnityEngine.Screen and SystemInfo: a fixed 720 x 1280 portrait screen; a per-machine device id.
using System;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Screen: fixed size.</summary>
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }

    /// <summary>Stand-in for Unity's SystemInfo.</summary>
    public static class SystemInfo
    {
        /// <summary>A stable id of this machine (hash of its name), as Unity's per-device id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha = System.Security.Cryptography.SHA1.Create();
                byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
