// The "MapScene" built in code: the canvas with its UIViewManager and popups, the map UI and its
// buttons, the scrolling map of MapBlock prefabs with their level buttons, and the hero.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the map scene the way its scene file would: objects, serialized fields, button wiring.
/// </summary>
public static class MapScene
{
    /// <summary>Levels per map block (five, so the shipped levels fill more blocks than MapManager loads at once).</summary>
    public const int LevelsPerBlock = 5;

    /// <summary>Height of one map block in canvas units (one screen).</summary>
    public const float BlockHeight = Cam.Height;

    /// <summary>Scene builder registered as "MapScene".</summary>
    public static void Create()
    {
        Cam.Create();

        var canvasGo = Build.UI("MapCanvas", null, Cam.Width, Cam.Height);
        var canvas = canvasGo.AddComponent<Canvas>();

        // The scrolling map: ScrollRect over the full screen, its content (the map root) grows
        // upwards from the bottom as MapManager stacks the blocks.
        var scroll = Build.UI("MapScroll", canvasGo.transform);
        Stretch((RectTransform)scroll.transform);
        var mapRoot = (RectTransform)Build.UI("MapRoot", scroll.transform, Cam.Width, 0f).transform;
        mapRoot.anchorMin = mapRoot.anchorMax = new Vector2(0.5f, 0f);
        mapRoot.pivot = new Vector2(0.5f, 0f);
        var scrollRect = Build.Add<ScrollRect>(scroll, "m_Content", mapRoot);

        var blocks = MapBlocks(HostSetup.LevelFiles().Length);
        Build.Add<MapManager>(Build.Go("MapManager"),
            "mapBlockPrefabs", blocks, "mapRoot", mapRoot, "canv", canvas, "scrollRect", scrollRect);

        var avatar = EngineHost.BuildAsset(() =>
        {
            var go = Build.UI("Avatar");
            go.AddComponent<BalloonHeroAnimationController>();
            return go;
        });
        Build.Add<HeroController>(Build.UI("Hero", mapRoot),
            "avatarsPrefabs", new[] { avatar }, "canv", canvas, "mapRoot", mapRoot);

        MapUI(canvasGo.transform);

        var fader = Build.Image("Fader", canvasGo.transform);
        Stretch(fader.rectTransform);
        fader.color = new Color(0f, 0f, 0f, 0f);
        Build.Add<UIViewManager>(canvasGo,
            "loadBarPrefab", Popups.LoadingBarPrefab,
            "m_AvailScreens", Popups.ScreensList(ScreenType.Settings, ScreenType.Shop, ScreenType.Confirm,
                ScreenType.NoLives, ScreenType.Briefing, ScreenType.NewBooster),
            "m_FaderBack", fader);
    }

    private static void Stretch(RectTransform rt)
    {
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
    }

    /// <summary>The map's own screen (MapUIView, the bottom of the popup stack) and its buttons.</summary>
    private static void MapUI(Transform parent)
    {
        var go = Build.UI("MapUI", parent);
        Stretch((RectTransform)go.transform);
        var view = go.AddComponent<MapUIView>();
        var t = go.transform;
        Build.Set(view, "lifeIcon", Build.Sprite("life"),
            "m_extraLifeBtn", Build.PPButton("FreeLifeButton", t, view.ShowExtraLifePopup),
            "m_SettingsButton", Build.Button("SettingsButton", t, view.ShowSettings, "MapPane_SettingsButton"),
            "m_MarketButton", Build.Button("ShopButton", t, view.ShowMarket),
            "m_NoAdsButton", Build.Button("NoAdsButton", t, view.RemoveAds));
    }

    /// <summary>
    /// MapBlock prefabs of LevelsPerBlock level buttons each (the last one the rest), one button per
    /// shipped level (at least two blocks: MapManager loads two at a time).
    /// </summary>
    private static GameObject[] MapBlocks(int levelCount)
    {
        int count = Mathf.Max(2, (levelCount + LevelsPerBlock - 1) / LevelsPerBlock);
        return Enumerable.Range(0, count).Select(i => EngineHost.BuildAsset(() => MapBlock(i, Mathf.Clamp(levelCount - i * LevelsPerBlock, 1, LevelsPerBlock)))).ToArray();
    }

    private static GameObject MapBlock(int index, int levels)
    {
        var go = Build.UI("MapBlock" + index, null, 0f, BlockHeight);
        var rt = (RectTransform)go.transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = new Vector2(1f, 0f);
        rt.pivot = new Vector2(0.5f, 0f);
        var buttons = Enumerable.Range(0, levels).Select(k => LevelButton(go.transform, index * LevelsPerBlock + k, k)).ToArray();
        float shade = 1f - 0.1f * index;
        Build.Add<MapBlock>(go, "blockIndex", index, "levelIdOffet", index * LevelsPerBlock, "levelButtons", buttons,
            "upUIColor", new Color(0.4f * shade, 0.7f * shade, 1f * shade), "downUIColor", new Color(0.3f * shade, 0.8f * shade, 0.4f * shade),
            "bgInGameBeginColor", new Color(0.2f, 0.3f * shade, 0.5f * shade),
            "bgColorScheme", new[] { new Color(0.2f, 0.3f, 0.5f * shade), new Color(0.3f, 0.5f * shade, 0.7f), new Color(0.5f * shade, 0.7f, 0.9f) });
        return go;
    }

    /// <summary>Level button k of a block ("Level" + one-based number), zigzagging up the block.</summary>
    private static LevelButtonUI LevelButton(Transform block, int levelId, int k)
    {
        var button = Build.Button("Level" + (levelId + 1), block, null, "LevelButton");
        var rt = (RectTransform)button.transform;
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0f);
        rt.anchoredPosition = new Vector2((k % 2 == 0 ? -1f : 1f) * 150f, 80f + k * (BlockHeight - 160f) / (LevelsPerBlock - 1));
        var stars = Build.UI("Stars", button.transform);
        var ui = Build.Add<LevelButtonUI>(button.gameObject,
            "m_Button", button,
            "m_NumberText", Build.Text("Number", button.transform),
            "m_Stars", Build.Add<BaseImageDisplayController>(stars, "elems", Enumerable.Range(1, 3).Select(i => StartScene.Element("Star" + i, stars.transform)).ToArray()));
        button.onClick.AddListener(ui.OnClick);
        return ui;
    }
}
