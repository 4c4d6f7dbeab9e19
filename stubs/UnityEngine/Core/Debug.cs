// Stand-in for UnityEngine.Debug: log lines to standard output.
using System;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Debug: one line on standard output per call.</summary>
    public static class Debug
    {
        private static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));

        public static void Log(object message) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        /// <summary>One line: exception type, message and the method that threw.</summary>
        public static void LogException(Exception exception) => Write("Error: ", Describe(exception));

        private static string Describe(Exception e)
        {
            var site = e.TargetSite;
            return $"{e.GetType().FullName}: {e.Message}" + (site == null ? "" : $" (at {site.DeclaringType?.FullName}.{site.Name})");
        }
    }
}
