// The start: a console program that plays Unity's part. It boots the game's scenes (HostSetup),
// then reads the player's commands from standard input and runs the frame loop.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Entry point: parses the host settings, loads "Start" and runs typed commands until quit or EOF.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        string levelsUrl = "";
        bool offline = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--levels-url": levelsUrl = args[++i]; break;
                case "--offline": offline = true; break;
                default:
                    Console.Error.WriteLine("usage: Host [--data DIR] [--levels-url URL] [--offline]");
                    return 2;
            }
        }
        if (data == null)
        {
            data = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
        }
        Console.WriteLine("Host: data folder " + Path.GetFullPath(data));

        HostSetup.Boot(data, levelsUrl, offline);

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                HostCommands.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e);
            }
        }
        return 0;
    }
}
