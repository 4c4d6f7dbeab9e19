// Shared test helper: boots the host's scenes on a fresh data folder, as the app starts.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Boots the game through the host's setup (engine reset, fresh temp data folder, every scene and
/// prefab registered, "Start" loaded) so a test can play it with the host's commands.
/// </summary>
public static class HostFixture
{
    /// <summary>Boots on a new temp data folder and returns its path; with waitSeconds > 0, runs that long (the splash ends at 2 s).</summary>
    public static string Boot(float waitSeconds = 0f, string levelsUrl = "", bool offline = false, string dataPath = null)
    {
        dataPath ??= Path.Combine(Path.GetTempPath(), "hosttest-" + Guid.NewGuid().ToString("N"));
        HostSetup.Boot(dataPath, levelsUrl, offline);
        if (waitSeconds > 0f)
        {
            EngineHost.RunSeconds(waitSeconds);
        }
        return dataPath;
    }

    /// <summary>Boots offline and runs until the map is up (splash over, map screen on the popup stack).</summary>
    public static string BootToMap(string dataPath = null)
    {
        var path = Boot(0f, "", true, dataPath);
        for (int i = 0; i < 600 && !(UIViewManager.Instance != null && UIViewManager.Instance.IsMapUiOnTop && !UIViewManager.Instance.IsBusy); i++)
        {
            EngineHost.RunFrames(6);
        }
        return path;
    }

    /// <summary>Runs one host command line (click NAME, drag-cells ..., key Escape, wait S, ...).</summary>
    public static void Do(string command)
    {
        HostCommands.Run(command);
    }

    /// <summary>The host's `show` text.</summary>
    public static string Show()
    {
        return HostCommands.Show();
    }
}
