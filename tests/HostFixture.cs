// Shared test helper: boots the host's scenes on a fresh data folder, as the app starts.
using System;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;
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

    /// <summary>Runs the action and returns what the game logged meanwhile.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>The host's `show` text.</summary>
    public static string Show()
    {
        return HostCommands.Show();
    }

    /// <summary>Runs frames until the condition holds (at most that many frames), then asserts it.</summary>
    public static void RunUntil(Func<bool> condition, int frames = 2000)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            EngineHost.RunFrames(1);
        }
        Assert.True(condition());
    }

    /// <summary>The screen of that type is on top of the popup stack and the stack is idle.</summary>
    public static bool IsOnTop(ScreenType type)
    {
        var manager = UIViewManager.Instance;
        return manager != null && manager.TopScreen != null && manager.TopScreen.Type == type && !manager.IsBusy;
    }

    /// <summary>A level is played and its board takes drags.</summary>
    public static bool Running()
    {
        return SceneManager.GetActiveScene().name == "InGame" && GameManager.Instance != null
            && GameManager.Instance.CurrentState == GameManager.State.RUNNING && !GameGrid.Instance.isInMove()
            && !GameGrid.Instance.DisabledControl && !InputManager.Instance.IsInputBlocked;
    }

    /// <summary>Puts the board's own tiles so that cell (x, row) holds idAt(x, row).</summary>
    public static void Arrange(GameGrid g, Func<int, int, int> idAt)
    {
        var pools = UnityEngine.Object.FindObjectsOfType<TileView>().GroupBy(t => t.Id).ToDictionary(p => p.Key, p => new System.Collections.Generic.Queue<TileView>(p));
        var state = new TileView[g.Width, g.Height];
        for (int row = 0; row < g.Height; row++)
        {
            for (int x = 0; x < g.Width; x++)
            {
                state[x, row] = pools[idAt(x, row)].Dequeue();
            }
        }
        g.RestoreToState(state);
        RunUntil(() => !g.isInMove());
    }
}
