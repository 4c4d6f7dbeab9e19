using UnityEngine;

/// <summary>
/// The game's log helper: passes messages on to Debug.
/// </summary>
public static class LogLog
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void Warning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void Error(object message)
    {
        Debug.LogError(message);
    }
}
