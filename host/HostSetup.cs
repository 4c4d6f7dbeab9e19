// The host's reusable setup: settings, registration of every scene, prefab and asset, and the
// boot into "Start". Program and the tests both use it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Boots the game the way the player starts the app: fresh engine, host settings, registered
/// scenes and assets, then the "Start" scene.
/// </summary>
public static class HostSetup
{
    /// <summary>The level server's base URL (RemoteLevelsConfig.url), empty when none is given.</summary>
    public static string LevelsUrl { get; private set; } = "";

    /// <summary>Resets the engine and the game's static state, applies the settings, registers everything and loads "Start".</summary>
    public static void Boot(string dataPath, string levelsUrl = "", bool offline = false)
    {
        EngineHost.Reset();
        Statics.Restore();
        Directory.CreateDirectory(dataPath);
        EngineHost.DataPath = dataPath;
        EngineHost.Reachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        LevelsUrl = levelsUrl ?? "";
        Register();
        EngineHost.LoadScene(Constants.SceneNames.Start.ToString());
    }

    /// <summary>Registers the scenes, the prefabs and the `mapworlds` asset by the names the code loads.</summary>
    private static void Register()
    {
        EngineHost.RegisterResource("mapworlds", MapWorlds());
        Popups.BuildAll();
        EngineHost.RegisterScene(Constants.SceneNames.Start.ToString(), StartScene.Create);
        EngineHost.RegisterScene(Constants.SceneNames.MapScene.ToString(), MapScene.Create);
        InGameScene.Register();
    }

    /// <summary>The shipped level files, in order (src/Resources/levels).</summary>
    public static string[] LevelFiles()
    {
        return Directory.GetFiles(Path.Combine(EngineHost.ResourcesPath, "levels"), "*.json").OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }

    /// <summary>The `mapworlds` asset: world 1 whose maps are the shipped level files.</summary>
    private static GameDataRes MapWorlds()
    {
        return EngineHost.BuildAsset(() =>
        {
            var res = ScriptableObject.CreateInstance<GameDataRes>();
            var world = new WorldOfMaps { name = "World 1", id = 1, maps = new List<TextAsset>() };
            foreach (var file in LevelFiles())
            {
                world.maps.Add(new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) });
            }
            res.worlds = new List<WorldOfMaps> { world };
            res.testWorld = new WorldOfMaps { maps = new List<TextAsset>() };
            return res;
        });
    }

    /// <summary>
    /// The game's static fields (singletons, first-launch flags) as a fresh process has them: the
    /// values seen at the first boot are put back at every later boot, so tests start clean.
    /// </summary>
    private static class Statics
    {
        private static List<(FieldInfo field, object value)> s_Initial;

        public static void Restore()
        {
            if (s_Initial == null)
            {
                s_Initial = new List<(FieldInfo, object)>();
                foreach (var name in new[] { "Game", "Plugins" })
                {
                    var types = Assembly.Load(name).GetTypes();
                    // Closed generic bases (MonoSingleton<T>) hold their own statics.
                    foreach (var type in types.Concat(types.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType)).Where(t => !t.ContainsGenericParameters).Distinct())
                    {
                        foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            try
                            {
                                if (!f.IsLiteral && !f.IsInitOnly)
                                {
                                    s_Initial.Add((f, f.GetValue(null)));
                                }
                            }
                            catch (TypeInitializationException)
                            {
                            }
                        }
                    }
                }
                return;
            }
            foreach (var (field, value) in s_Initial)
            {
                field.SetValue(null, value);
            }
        }
    }
}
