// Issue 8 jobs 1, 2, 14, 15, 17, 18, 19 through the host's scenes: the start with the level server
// or offline, the map, the save across runs, localisation, notifications, analytics and the tools.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of the start: levels downloaded from a level server or played from the bundled files, the
/// map, the save, the language, notifications, analytics and the debug tools. Unlike the other test
/// classes, this one uses its own RunUntil, with a real sleep between frames, so that real network
/// transfers keep up.
/// </summary>
public class StartJobsTests
{
    [Fact]
    public void LevelServerLevelsAreDownloadedUnpackedAndPlayed()
    {
        // A GUID makes the temporary folder unique, so the bundled level files are copied into a
        // folder of their own.
        var levels = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "startjobs-lv-" + Guid.NewGuid().ToString("N"))).FullName;
        foreach (var file in HostSetup.LevelFiles())
        {
            File.Copy(file, Path.Combine(levels, Path.GetFileName(file)));
        }
        // level_001's MovesLimit goes from 10 to 77, so seeing 77 in the game proves the served
        // files were used.
        File.WriteAllText(Path.Combine(levels, "level_001.json"), File.ReadAllText(Path.Combine(levels, "level_001.json")).Replace("\"MovesLimit\": 10", "\"MovesLimit\": 77"));
        // The server reports version 5, and its process is stopped when the test ends.
        using var server = LevelServer.Start(levels, 5);

        var data = HostFixture.Boot(0f, server.Url);
        RunUntil(() => RemoteLevelsConfig.Instance != null && RemoteLevelsConfig.Instance.IsInitialized);

        // level_013.json in the data folder shows the zip was downloaded and unpacked there.
        Assert.True(File.Exists(Path.Combine(data, "level_013.json")));
        Assert.Equal(5, GameData.Get().levelsVersion);
        Assert.Equal(77, GameData.Get().GetLevelMap(0).MovesLimit);
        RunUntil(() => HostFixture.Show().Contains("Buttons: LivesButton, SettingsButton"));
        Assert.DoesNotContain("No-internet view", HostFixture.Show());
        Directory.Delete(levels, true);
    }

    [Fact]
    public void OfflineOrUnreachableServerShowsNoInternetAndPlaysBundledLevels()
    {
        // The first boot is the offline case.
        HostFixture.Boot(0f, "", true);
        // The splash picks among screensChina, whatever the length of screens.
        var splash = UnityEngine.Object.FindObjectOfType<SplashController>();
        var china = Build.Sprite("china");
        // screens gets 50 sprites and screensChina gets one; after two frames mainImg must hold
        // that very sprite object.
        Build.Set(splash, "screens", Enumerable.Range(0, 50).Select(i => Build.Sprite("s" + i)).ToArray(), "screensChina", new[] { china });
        EngineHost.RunFrames(2);
        Assert.Same(china, ((Image)Build.Get(splash, "mainImg")).sprite);
        Assert.Contains("No-internet view: shown", HostFixture.Show());
        // The bundled level 1 keeps a MovesLimit of 10.
        Assert.Equal(10, GameData.Get().GetLevelMap(0).MovesLimit);

        // Online, but nothing answers at the URL, or no URL is set: the no-internet view, no error.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The empty URL is the case where no server is set.
        foreach (var url in new[] { "http://127.0.0.1:" + port + "/", "" })
        {
            string log = HostFixture.Log(() =>
            {
                HostFixture.Boot(0f, url);
                RunUntil(() => RemoteLevelsConfig.Instance != null && RemoteLevelsConfig.Instance.IsInitialized);
            });
            Assert.DoesNotContain("Error:", log);
            Assert.Contains("No-internet view: shown", HostFixture.Show());
        }
        // Nothing was downloaded, so levelsVersion stays 0.
        Assert.Equal(0, GameData.Get().levelsVersion);
        Assert.Equal(10, GameData.Get().GetLevelMap(0).MovesLimit);
    }

    [Fact]
    public void CutOffOrLateZipEndsTheUpdate()
    {
        // The zip breaks off halfway: the update ends, the part is not opened and the loading bar goes.
        string log = HostFixture.Log(() =>
        {
            // The body is 200000 zero bytes, and the headers announce all of them, but only 100000
            // are written before the connection closes.
            HostFixture.Boot(0f, ZipServer(new byte[200000], 100000, null));
            RunUntil(() => RemoteLevelsConfig.Instance != null && RemoteLevelsConfig.Instance.IsInitialized);
        });
        Assert.True(RemoteLevelsConfig.Instance.IsInitialized);
        Assert.DoesNotContain("ZipException", log);
        Assert.DoesNotContain("Loading bar: shown", HostFixture.Show());

        // The zip comes only after the no-internet view: the update was stopped and unpacks nothing.
        var zip = new MemoryStream();
        // leaveOpen is true, so the memory stream stays usable after disposing the archive writes
        // out the zip.
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        {
            foreach (var file in HostSetup.LevelFiles())
            {
                archive.CreateEntryFromFile(file, Path.GetFileName(file));
            }
        }
        // The zip is held back until release is set, so the game reaches the no-internet view
        // first.
        var release = new ManualResetEventSlim();
        var data = HostFixture.Boot(0f, ZipServer(zip.ToArray(), (int)zip.Length, release));
        RunUntil(() => RemoteLevelsConfig.Instance != null && RemoteLevelsConfig.Instance.IsInitialized);
        Assert.Contains("No-internet view: shown", HostFixture.Show());
        release.Set();
        // RunUntil waits up to its 1800 frames for the file and returns quietly; the assert then
        // checks that it never appeared.
        RunUntil(() => File.Exists(Path.Combine(data, "level_001.json")));
        Assert.False(File.Exists(Path.Combine(data, "level_001.json")));
    }

    [Fact]
    public void MapLoadsBlocksWhileScrolling()
    {
        HostFixture.BootToMap();
        HostFixture.Do("click Level3");
        HostFixture.Do("wait 1");
        // Level 3 is locked, so the click opens nothing and MainUI is the only popup. Removing \r
        // lets the \n match on every platform.
        Assert.Contains("Popups: MainUI(MapUI)\n", HostFixture.Show().Replace("\r", ""));

        for (int i = 0; i < 3; i++)
        {
            // Three drags from y 1100 to 100 scroll the map until buttons 6 to 13 are loaded. The
            // four drags back return to the start, where level 11 is no longer loaded.
            HostFixture.Do("drag 360 1100 360 100");
        }
        HostFixture.Do("wait 0.5");
        Assert.Contains("Level buttons: 6 locked, 7 locked, 8 locked, 9 locked, 10 locked, 11 locked, 12 locked, 13 locked", HostFixture.Show());
        for (int i = 0; i < 4; i++)
        {
            HostFixture.Do("drag 360 100 360 1100");
        }
        HostFixture.Do("wait 0.5");
        Assert.Contains("1 open, 2 locked", HostFixture.Show());
        Assert.DoesNotContain("11 locked", HostFixture.Show());
    }

    [Fact]
    public void ProgressSurvivesRestartAndDamagedSaveStartsFresh()
    {
        var data = HostFixture.BootToMap();
        // Saved results: level 1 with 3 stars and level 2 with 1 star, which the map shows as "3*"
        // and "1*".
        GameData.Get().SetLevelPassedStat(0, 3, 120, 4);
        GameData.Get().SetLevelPassedStat(1, 1, 40, 9);
        Assert.StartsWith(data, GameData.GetSavePath());

        HostFixture.BootToMap(data);
        // Reading back the two passed levels also opens level 3.
        Assert.Contains("Level buttons: 1 open 3*, 2 open 1*, 3 open, 4 locked", HostFixture.Show());

        // The save is cut off mid-array. The next boot starts fresh with only level 1 open and
        // writes an empty levelsStatPassed.
        File.WriteAllText(GameData.GetSavePath(), "{\"launches\": 4, \"lastUnlockLevelId\": 3, \"currency\": [");
        HostFixture.BootToMap(data);
        Assert.Contains("Level buttons: 1 open, 2 locked", HostFixture.Show());
        Assert.Contains("\"levelsStatPassed\":{}", File.ReadAllText(GameData.GetSavePath()));
    }

    [Fact]
    public void TextsComeFromTheSavedLanguageTable()
    {
        var data = HostFixture.BootToMap();
        GameData.Get().languageCode = "ru";
        // The language code is saved, so the next boot loads the Russian table.
        GameData.Get().Save();

        HostFixture.BootToMap(data);
        HostFixture.Do("click SettingsButton");
        HostFixture.Do("wait 1");
        HostFixture.Do("click QuitButton");
        HostFixture.Do("wait 1");
        Assert.Contains("ConfirmMessage: Вы действительно хотите выйти из игры?", HostFixture.Show());
    }

    [Fact]
    public void NotificationsScheduledOnPauseAndClearedOnResume()
    {
        // Scheduled is static, so it is cleared of notices left by earlier tests.
        LocalNotification.Scheduled.Clear();
        HostFixture.BootToMap();
        Assert.True(GameData.Get().pushRegistered);
        Assert.Equal("0", OneSignal.Tags["levels_cleared"]);

        // A spent life makes the pause schedule the lives-full notice, and resume clears every
        // notice.
        GameData.Get().PlayerLives.SpendLife();
        HostFixture.Do("pause");
        Assert.Contains(LocalNotification.Scheduled.Values, n => n.Message == "Your lives are full again. Come and play!");
        Assert.All(LocalNotification.Scheduled.Values, n => Assert.Equal("Tile Puzzle", n.Title));
        HostFixture.Do("resume");
        Assert.Empty(LocalNotification.Scheduled);

        // Unlimited lives ending 3 hours after the next noon: the 3-hours-left notice falls at noon, inside the allowed hours.
        DateTime noon = DateTime.Today.AddHours(DateTime.Now.Hour < 12 ? 12 : 36);
        // The private field is set by reflection to that number of seconds.
        typeof(LivesManager).GetField("m_TimeUnlimitedLivesLeft", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(GameData.Get().PlayerLives, (noon - DateTime.Now).TotalSeconds + 3 * 60 * 60);
        HostFixture.Do("pause");
        Assert.Contains(LocalNotification.Scheduled.Values, n => n.Message == "Your unlimited lives run out soon.");
    }

    [Fact]
    public void AnalyticsEventsReachFacebook()
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output from both boots is captured, and the original writer is put back in
        // finally, even if a boot throws.
        Console.SetOut(log);
        try
        {
            var data = HostFixture.Boot(1f, "", true);
            // The second boot uses the first boot's data folder, so it counts as launch 2.
            HostFixture.Boot(1f, "", true, data);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Contains("FB event: First Launch", log.ToString());
        Assert.Contains("FB event: Launch {Count=2}", log.ToString());
    }

    [Fact]
    public void ScreenshotToolsWriteFilesAndDebugToolsWork()
    {
        var data = HostFixture.BootToMap();
        var shots = Path.Combine(Application.dataPath, "screenshots");
        try
        {
            // The L key switches to Russian and writes screenshot_2 2.png into the data folder.
            HostFixture.Do("key L");
            HostFixture.Do("wait 0.5");
            Assert.Equal("ru", SmartLocalization.LanguageManager.Instance.LoadedLanguage);
            Assert.True(File.Exists(Path.Combine(data, "screenshot_2 2.png")));
            // The B key fills screenshots/ru with 5 folders.
            HostFixture.Do("key B");
            HostFixture.Do("wait 1");
            Assert.Equal(5, Directory.GetDirectories(Path.Combine(shots, "ru")).Length);
            HostFixture.Do("key N");
            HostFixture.Do("wait 1");
            // After the K key, the camera covers the full screen again.
            HostFixture.Do("key K");
            HostFixture.Do("wait 0.5");
            Assert.Equal(new Rect(0f, 0f, 1f, 1f), Camera.main.rect);
            var files = Directory.GetFiles(shots, "*.png", SearchOption.AllDirectories).Select(f => f.Replace('\\', '/')).ToList();
            Assert.Contains(files, f => f.Contains("/IPHONE_4_PORTRAIT_640x960/"));
            Assert.Contains(files, f => f.Contains("/en/IPHONE_5_PORTRAIT_640x1136/"));
            Assert.Contains(files, f => f.Contains("/ru/IPHONE_5_PORTRAIT_640x1136/"));
        }
        finally
        {
            // The screenshots folder under Application.dataPath is removed even when an assert
            // fails.
            if (Directory.Exists(shots))
            {
                Directory.Delete(shots, true);
            }
        }

        var config = Path.Combine(data, "config.xml");
        // The second map has spaces around its values, which still parse to 5, 6 and 7.
        File.WriteAllText(config, "<config><maps><map id=\"1\" width=\"2\" height=\"2\"><data>0,1,2,3</data></map><map id=\"2\" width=\"3\" height=\"1\"><data>5, 6, 7</data></map></maps></config>");
        var maps = ConfigParser.Parse(config);
        Assert.Equal(new[] { 0, 1, 2, 3 }, maps[0].mapArray);
        Assert.Equal(new[] { 5, 6, 7 }, maps[1].mapArray);
        File.WriteAllText(config, "<config><maps><map id=\"1\" width=\"1\" height=\"1\"><data>300</data></map></maps></config>");
        // A value of 300 does not fit the type the parser reads into, so Parse throws
        // OverflowException.
        Assert.Throws<OverflowException>(() => ConfigParser.Parse(config));
    }

    /// <summary>Runs frames, a few real milliseconds apart so real downloads keep up, until done or 30 game seconds.</summary>
    private static void RunUntil(Func<bool> done)
    {
        // At most 1800 frames, with a 2 ms sleep between them; it stops early once done is true
        // and never fails by itself.
        for (int i = 0; i < 1800 && !done(); i++)
        {
            EngineHost.RunFrames(1);
            Thread.Sleep(2);
        }
    }

    /// <summary>A level server on a free port: version 5, then the zip's first `sent` bytes (after release, when given) and a close.</summary>
    private static string ZipServer(byte[] zip, int sent, ManualResetEventSlim release)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // A background thread serves connections until the process ends, so it never keeps the
        // test run alive.
        new Thread(() =>
        {
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                // A request line that contains "version" gets the answer "5"; every other request
                // gets the zip.
                bool version = reader.ReadLine().Contains("version");
                // Skips the request headers up to the blank line that ends them.
                while (reader.ReadLine() != "")
                {
                }
                byte[] body = version ? Encoding.ASCII.GetBytes("5") : zip;
                int length = version ? body.Length : sent;
                if (!version)
                {
                    release?.Wait();
                }
                // Content-Length is always the full body length, so when sent is shorter the
                // answer looks cut off.
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\n\r\n"));
                // Two writes, so the game sees the download progress before it breaks off.
                stream.Write(body, 0, length / 2);
                stream.Flush();
                Thread.Sleep(100);
                // The second write ends the body at sent bytes, and disposing the client then
                // closes the connection.
                stream.Write(body, length / 2, length - length / 2);
            }
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
    }

    /// <summary>The level server stand-in on a free port, serving the given level folder; stopped on Dispose.</summary>
    private sealed class LevelServer : IDisposable
    {
        private Process m_Process;

        public string Url { get; private set; }

        /// <summary>
        /// CallerFilePath gives the path of this source file, so serve.py is found at
        /// tests/../stubs/levels-server/serve.py.
        /// </summary>
        public static LevelServer Start(string levels, int version, [CallerFilePath] string here = "")
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The free port is found the same way as in the unreachable-server test.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var script = Path.Combine(Path.GetDirectoryName(here), "..", "stubs", "levels-server", "serve.py");
            var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in new[] { script, port.ToString(), "--version", version.ToString(), "--levels", levels })
            {
                info.ArgumentList.Add(arg);
            }
            var server = new LevelServer { m_Process = Process.Start(info), Url = "http://127.0.0.1:" + port + "/" };
            // It prints one line once it listens.
            server.m_Process.StandardOutput.ReadLine();
            return server;
        }

        public void Dispose()
        {
            // Kill(true) stops the whole process tree; WaitForExit then waits until it has ended.
            m_Process.Kill(true);
            m_Process.WaitForExit();
        }
    }
}
