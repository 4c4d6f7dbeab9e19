// The "Start" scene built in code: the managers that live across scenes, the HUD and overlays
// kept on their own roots, the level updater, and the splash that moves on to the map.
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the first scene the way its scene file would: objects, serialized fields, button wiring.
/// </summary>
public static class StartScene
{
    /// <summary>Scene builder registered as "Start".</summary>
    public static void Create()
    {
        Cam.Create();

        Build.Go("InputManager").AddComponent<InputManager>();
        Build.Go("GlobalActions").AddComponent<GlobalActions>();
        // No TimerManager here: TimerManager.Instance makes its own, kept across scene loads with the lives timers.
        Build.Go("RemoteConfig").AddComponent<RemoteConfig>();
        Build.Add<RemoteLevelsConfig>(Build.Go("RemoteLevelsConfig"),
            "url", HostSetup.LevelsUrl, "chinaUrl", HostSetup.LevelsUrl,
            "levelsPrefixName", "level_", "levelsIdFormat", "{0:000}", "levelsSuffixName", ".json",
            "versionFilename", "version.txt", "zipName", "levels.zip",
            "levelsToLoad", HostSetup.LevelFiles().Length);
        Build.Go("Purchaser").AddComponent<Purchaser>();
        // The ads SDK calls back by this GameObject's name.
        Build.Go("AdProxy").AddComponent<AdProxy>();
        Build.Go("NotificationManager").AddComponent<NotificationManager>();
        Build.Go("LocalNotificationsManager").AddComponent<LocalNotificationsManager>();
        Build.Go("MasterAudio").AddComponent<MasterAudio>();
        BriefingTutorial();

        StatsPanel();
        DetailedLifePanel();
        NoInternet();

        // The level updater's loading bar: its parent is kept across scene loads, and the map's
        // UIViewManager takes this one (LoadingBarViewPopups.InstancePopup).
        var loaderCanvas = Build.UI("LoaderCanvas", null, Cam.Width, Cam.Height);
        loaderCanvas.AddComponent<Canvas>();
        Popups.LoadingBar(loaderCanvas.transform);

        var splashCanvas = Build.UI("SplashCanvas", null, Cam.Width, Cam.Height);
        splashCanvas.AddComponent<Canvas>();
        var image = Build.Image("Splash", splashCanvas.transform);
        Build.Add<SplashController>(splashCanvas,
            "screens", new[] { Build.Sprite("splash") }, "screensChina", new[] { Build.Sprite("splash_cn") }, "mainImg", image);

        // The developers' screenshot tools (keys L, K, B, N); HiResScreenShots keeps this object across scene loads.
        var tools = Build.Go("ScreenshotTools");
        tools.AddComponent<HiResScreenShots>();
        tools.AddComponent<ToolScreenShot>();
    }

    /// <summary>The obstacle and booster briefing lists (parallel lists, one entry per type).</summary>
    private static void BriefingTutorial()
    {
        var enemies = System.Enum.GetValues(typeof(EnemyType)).Cast<EnemyType>().Where(e => e != EnemyType.Unknown).ToArray();
        var effectors = System.Enum.GetValues(typeof(MapLineEffectors)).Cast<MapLineEffectors>().Where(e => e != MapLineEffectors.None).ToArray();
        var boosters = System.Enum.GetValues(typeof(EBoosterType)).Cast<EBoosterType>().Where(e => e != EBoosterType.Unknown).ToArray();
        Build.Add<BriefingTutorialManager>(Build.Go("BriefingTutorialManager"),
            "enemiesTypes", enemies,
            "enemiesSprites", enemies.Select(e => Build.Sprite("enemy_" + e)).ToArray(),
            "enemiesSize", enemies.Select(e => Vector3.one).ToArray(),
            "enemiesDescrition", enemies.Select(e => "TUTORIAL_ENEMY_" + e.ToString().ToUpperInvariant()).ToArray(),
            "effectorsTypes", effectors,
            "effectorsSprites", effectors.Select(e => Build.Sprite("effector_" + e)).ToArray(),
            "effectorsSize", effectors.Select(e => Vector3.one).ToArray(),
            "effectorsDescrition", effectors.Select(e => "TUTORIAL_EFFECTOR_" + e.ToString().ToUpperInvariant()).ToArray(),
            "boostersTypes", boosters,
            "boostersSprites", boosters.Select(e => Build.Sprite("booster_" + e)).ToArray(),
            "boostersSize", boosters.Select(e => Vector3.one).ToArray(),
            "boostersDescrition", boosters.Select(e => "TUTORIAL_BOOSTER_" + e.ToString().ToUpperInvariant()).ToArray());
    }

    /// <summary>The HUD (lives, carrots, score) on its own root, kept across scenes.</summary>
    private static void StatsPanel()
    {
        var root = Build.UI("StatsPanelCanvas", null, Cam.Width, Cam.Height);
        root.AddComponent<Canvas>();
        var panel = Build.UI("StatsPanel", root.transform);
        var stats = root.AddComponent<StatsPanelView>();
        Build.Button("LivesButton", panel.transform, stats.OnLivesClick);
        var lifeIcon = Build.UI("LifeIcon", panel.transform);
        Build.Set(stats, "m_Panel", panel,
            "m_LivesText", Build.Text("LivesText", panel.transform),
            "m_CarrotsText", Build.Text("CarrotsText", panel.transform),
            "m_ScoreText", Build.Text("ScoreText", panel.transform),
            "m_CarrotIcon", Build.Image("CarrotIcon", panel.transform).gameObject,
            "m_LifeView", Build.Add<PlayerLifeView>(lifeIcon,
                "m_EmptyLife", Build.Image("EmptyLife", lifeIcon.transform), "m_LifeFiller", Build.Image("LifeFiller", lifeIcon.transform)));
    }

    /// <summary>The detailed lives panel on its own canvas, kept across scenes; shown from the HUD.</summary>
    private static void DetailedLifePanel()
    {
        var root = Build.UI("LifePanelCanvas", null, Cam.Width, Cam.Height);
        var canvas = root.AddComponent<Canvas>();
        var view = root.AddComponent<DetailedLifePanelView>();
        // A tap outside the panel closes it (the panel's OnPointerClick).
        var catcher = Build.Button("LifePanelClose", root.transform, view.Hide).gameObject;
        catcher.SetActive(false);
        var background = Build.UI("LifePanelBackground", root.transform);
        var content = Build.UI("LifePanelContent", background.transform);
        var group = content.AddComponent<CanvasGroup>();
        group.alpha = 0f;
        group.interactable = false;
        var defaultRoot = Build.UI("DefaultLife", content.transform);
        var unlimRoot = Build.UI("UnlimitedLife", content.transform);
        var buttons = Build.UI("LifeButtons", content.transform);
        var hearts = Build.Add<BaseImageDisplayController>(Build.UI("Hearts", defaultRoot.transform),
            "elems", Enumerable.Range(1, Constants.kMaximumConstantLivesCount).Select(i => Element("Heart" + i, defaultRoot.transform)).ToArray());
        Build.Set(view, "background", background,
            "getForFreeBtn", Build.PPButton("PanelFreeLifeButton", buttons.transform, view.OnGetForFreeBtnClick),
            "purchaseUnlimLifesBtn", Build.PPButton("UnlimitedLivesButton", buttons.transform, view.OnPurchaseUnlimLifesBtnClick),
            "timeForNewLifeText", Build.Text("NewLifeText", defaultRoot.transform),
            "timeForUnlimLifeText", Build.Text("UnlimitedLifeText", unlimRoot.transform),
            "timeForUnlimLifeTimeText", Build.Text("UnlimitedLifeTime", unlimRoot.transform),
            "unlimLifeRoot", unlimRoot, "defaultLifeRoot", defaultRoot, "buttonsRoot", buttons,
            "cGroup", group, "content", (RectTransform)content.transform,
            "animationConfig", new AnimationConfig
            {
                animationSteps = new[]
                {
                    new AnimationConfig.AnimationStep { targetLocalPosition = new Vector2(0f, -Cam.Height), duration = 0f, alpha = 0f },
                    new AnimationConfig.AnimationStep { targetLocalPosition = Vector2.zero, duration = 0.3f, alpha = 1f },
                },
            },
            "heartsController", hearts, "heartIcon", Build.Sprite("heart"),
            "clickCatcher", catcher, "canvas", canvas);
    }

    /// <summary>One lit/unlit image element (a star or a heart) under parent.</summary>
    public static BaseImageDisplayerElement Element(string name, Transform parent)
    {
        var go = Build.UI(name, parent);
        return Build.Add<BaseImageDisplayerElement>(go, "activeImg", Build.Image(name + "On", go.transform));
    }

    /// <summary>The no-internet overlay on its own root, kept across scenes.</summary>
    private static void NoInternet()
    {
        var root = Build.UI("NoInternetCanvas", null, Cam.Width, Cam.Height);
        root.AddComponent<Canvas>();
        var view = root.AddComponent<NoInternetConnectionView>();
        var panel = Build.UI("NoInternetPanel", root.transform);
        Build.Button("NoInternetClose", panel.transform, view.OnCloseClick);
        panel.SetActive(false);
        Build.Set(view, "m_Panel", panel);
    }
}

/// <summary>The scenes' camera: orthographic, tagged MainCamera.</summary>
public static class Cam
{
    public const float Width = 720f;
    public const float Height = 1280f;

    /// <summary>A "Main Camera" at (0, 0, -10), orthographic size 6.4 (7.2 x 12.8 world units).</summary>
    public static void Create()
    {
        var cam = Build.Go("Main Camera", null, "MainCamera").AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 6.4f;
        cam.transform.position = new Vector3(0f, 0f, -10f);
    }
}
