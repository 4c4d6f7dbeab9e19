// Host: the "InGame" scene built in code the way Unity's scene file would load it: GameManager with
// GameGrid and GridEventFactory, the board root, the HUD labels, clouds, fader and background, the
// camera framing the board, the pause button, the boosters, the tutorial manager and the
// UIViewManager with the in-game popups. Only the objects and serialized fields the game's classes
// look up or bind; no art.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the InGame scene and the board prefabs with the engine stand-in.
/// </summary>
public static class InGameScene
{
    /// <summary>One strip of the background gradient (GradientsController.gradientPrefab).</summary>
    private static GameObject s_GradientStrip;

    /// <summary>The in-game popup list (UIViewManager.m_AvailScreens).</summary>
    private static UIScreensList s_Screens;

    /// <summary>Builds the board prefabs and registers them and the scene; call after Popups.BuildAll.</summary>
    public static void Register()
    {
        BoardPrefabs.Register();
        s_GradientStrip = EngineHost.BuildAsset(() =>
        {
            var strip = Build.UI("GradientStrip");
            strip.AddComponent<UnityEngine.UI.Extensions.Gradient>();
            return strip;
        });
        s_Screens = Popups.ScreensList(ScreenType.Pause, ScreenType.Fail, ScreenType.Debriefing, ScreenType.Confirm,
            ScreenType.Settings, ScreenType.Shop, ScreenType.NoLives, ScreenType.Briefing, ScreenType.NewBooster,
            ScreenType.BonusCarrot, ScreenType.RateUs);
        EngineHost.RegisterScene(Constants.SceneNames.InGame.ToString(), BuildScene);
    }

    private static void BuildScene()
    {
        // Camera over the board (7.2 x 12.8 world units); GameGrid centres the ~6 unit board on PlayRoot.
        Cam.Create();

        // The board: gameFieldRoot fades in and out with its two clips; PlayRoot holds the tiles.
        var field = Build.Go("GameField");
        var fieldAnim = field.AddComponent<Animation>();
        fieldAnim.AddClip(new AnimationClip { length = 0.5f }, "field_fadein");
        fieldAnim.AddClip(new AnimationClip { length = 0.5f }, "field_fadeout");
        Build.Go("PlayRoot", field.transform);

        // HUD canvas.
        var canvas = Build.UI("IngameCanvas", null, Cam.Width, Cam.Height);
        canvas.AddComponent<Canvas>();
        var c = canvas.transform;

        var background = Build.Image("Background", c);
        var gradient = Build.UI("BackGradient", c, Cam.Width, Cam.Height);
        Build.Add<GradientsController>(gradient, "gradientPrefab", s_GradientStrip, "colors", new Color[0]);

        // Header > HeaderInner > GamePanel > {TimePanel > Time, MovesPanel > Moves}: the depth
        // GameManager.UpdateTimerPanel and PrepareForNonStandardScreen walk up from the time label,
        // and the tutorial hides the moves counter's third parent.
        var header = Build.UI("Header", c, Cam.Width, 160f);
        var headerInner = Build.UI("HeaderInner", header.transform, 600f, 120f);
        var gamePanel = Build.UI("GamePanel", headerInner.transform, 600f, 120f);
        var labelTime = Build.Text("Time", Build.UI("TimePanel", gamePanel.transform).transform);
        var movesCounter = Build.Text("Moves", Build.UI("MovesPanel", gamePanel.transform).transform);
        var levelNo = Build.Text("LevelNo", header.transform);
        var bestInfo = Build.Text("BestInfo", header.transform);

        var fader = Build.Image("Fader", c);
        var leftClouds = Build.UI("LeftCloudBlock", c, Cam.Width, Cam.Height);
        leftClouds.transform.localPosition = new Vector3(-Cam.Width, 0f, 0f);
        var rightClouds = Build.UI("RightCloudBlock", c, Cam.Width, Cam.Height);
        rightClouds.transform.localPosition = new Vector3(Cam.Width, 0f, 0f);

        // The shuffle banner, built inactive (Show activates it).
        var banner = Build.UI("CenterMessage", c, 600f, 200f);
        var center = Build.Add<CenterMessage>(banner, "m_Label", Build.Text("CenterMessageText", banner.transform));
        banner.SetActive(false);

        // The tutorial level's manager (its defaults: level 0, no moves counter).
        Build.Go("TutorialManager").AddComponent<TutorialManager>();

        // GameManager, with GameGrid added first: the grid knows the level's map by the end of its
        // Awake, which GameManager.Awake reads.
        var managerGo = Build.Go("GameManager");
        managerGo.AddComponent<GameGrid>();
        var factory = Build.Add<GridEventFactory>(managerGo,
            "effectsWithEventPrefabs", BoardPrefabs.Effects,
            "effectorsPrefabs", BoardPrefabs.Effectors,
            "enemiesPrefabs", BoardPrefabs.Enemies);
        var manager = Build.Add<GameManager>(managerGo,
            "movesCounter", movesCounter, "labelCenter", center, "labelTime", labelTime,
            "gameFieldRoot", field, "levelNo", levelNo, "bestInfo", bestInfo,
            "background", background, "backGradient", gradient, "faderImage", fader,
            "LeftCloudBlock", leftClouds, "RightCloudBlock", rightClouds, "gridEventFactory", factory);

        // Popup manager: the in-game popups, its fader, the loading bar.
        var uiManagerGo = Build.UI("UIViewManager", c, Cam.Width, Cam.Height);
        Build.Add<UIViewManager>(uiManagerGo,
            "m_AvailScreens", s_Screens, "loadBarPrefab", Popups.LoadingBarPrefab,
            "m_FaderBack", Build.Image("PopupFader", uiManagerGo.transform));

        // In-game UI: the pause button and the boosters.
        var ingameUi = Build.UI("IngameUIView", c, Cam.Width, Cam.Height);
        var ingameView = Build.Add<IngameUIView>(ingameUi, "m_GameMgr", manager);
        Build.Button("PauseButton", ingameUi.transform, ingameView.DoPause);

        // Each booster button wires its own click in Awake; the unlocker shows only the unlocked ones.
        var boostersGo = Build.UI("Boosters", ingameUi.transform, Cam.Width, 160f);
        var types = new[] { EBoosterType.Undo, EBoosterType.Demolisher, EBoosterType.Chameleon, EBoosterType.FrostX1 };
        var boosters = new BoosterController[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            var button = Build.Button("Booster" + types[i], boostersGo.transform);
            boosters[i] = Build.Add<BoosterController>(button.gameObject,
                "m_priceTextField", Build.Text("Price", button.transform), "m_boosterType", types[i]);
        }
        Build.Add<BoostersUnlocker>(boostersGo, "boosters", boosters);
    }
}
