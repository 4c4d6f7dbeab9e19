// The popup prefabs both UI scenes list in their UIViewManager (UIScreensList assets), and the
// loading bar. Built once per boot as assets; UIViewManager instantiates them by ScreenType.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup prefabs with their serialized fields and button wiring (no art).
/// </summary>
public static class Popups
{
    /// <summary>
    /// Maps each popup's ScreenType to its prefab; BuildAll fills it and ScreensList reads it, so
    /// ScreensList needs BuildAll to have run first.
    /// </summary>
    private static Dictionary<ScreenType, GameObject> s_Prefabs;

    /// <summary>The loading bar prefab (UIViewManager.loadBarPrefab).</summary>
    public static GameObject LoadingBarPrefab { get; private set; }

    /// <summary>Builds every popup prefab and the loading bar prefab (after EngineHost.Reset).</summary>
    public static void BuildAll()
    {
        // Each call replaces the dictionary with eleven freshly built prefabs; a UIScreensList
        // made earlier keeps the prefabs it looked up then, not the new ones.
        s_Prefabs = new Dictionary<ScreenType, GameObject>
        {
            { ScreenType.Pause, EngineHost.BuildAsset(Pause) },
            { ScreenType.Fail, EngineHost.BuildAsset(Fail) },
            { ScreenType.Debriefing, EngineHost.BuildAsset(Debriefing) },
            { ScreenType.Confirm, EngineHost.BuildAsset(Confirm) },
            { ScreenType.Settings, EngineHost.BuildAsset(Settings) },
            { ScreenType.Shop, EngineHost.BuildAsset(Shop) },
            { ScreenType.NoLives, EngineHost.BuildAsset(NoLives) },
            { ScreenType.Briefing, EngineHost.BuildAsset(Briefing) },
            { ScreenType.NewBooster, EngineHost.BuildAsset(NewBooster) },
            { ScreenType.BonusCarrot, EngineHost.BuildAsset(BonusCarrot) },
            { ScreenType.RateUs, EngineHost.BuildAsset(RateUs) },
        };
        // The loading bar prefab comes from the same builder that StartScene calls with a parent;
        // here the parent is null, so the bar is a root object.
        LoadingBarPrefab = EngineHost.BuildAsset(() => LoadingBar(null).gameObject);
    }

    /// <summary>A UIScreensList asset holding the prefabs of the given types.</summary>
    public static UIScreensList ScreensList(params ScreenType[] types)
    {
        // Every type passed must be one of the eleven keys BuildAll adds, or the dictionary
        // indexer throws KeyNotFoundException; for example, MapScene's six types are all present.
        return EngineHost.BuildAsset(() =>
        {
            var list = ScriptableObject.CreateInstance<UIScreensList>();
            // The array keeps the order of the types argument, and a type passed twice gives the
            // same prefab twice.
            return Build.Set(list, "m_AvaliableScreens", types.Select(t => s_Prefabs[t]).ToArray());
        });
    }

    /// <summary>A loading bar (LoadingBarViewPopups) under parent, with its indicators and percent texts.</summary>
    public static LoadingBarViewPopups LoadingBar(Transform parent)
    {
        // Built full screen (720 x 1280 canvas units) so it covers whatever canvas it is parented
        // to.
        var go = Build.UI("LoadingBar", parent, Cam.Width, Cam.Height);
        var description = Build.Text("LoadingDescription", go.transform, "Loading levels");
        var percents = Build.Text("LoadingPercents", go.transform);
        // Both texts start inactive, so the bar shows only its indicators until the view turns the
        // texts on.
        description.gameObject.SetActive(false);
        percents.gameObject.SetActive(false);
        // Three indicator images, Indicator1 to Indicator3, go into m_Indicators in that order.
        return Build.Add<LoadingBarViewPopups>(go,
            "m_Indicators", Enumerable.Range(1, 3).Select(i => Build.Image("Indicator" + i, go.transform)).ToArray(),
            "m_textDescription", description, "m_textLoadingPercents", percents);
    }

    /// <summary>A popup root (RectTransform) with its view component.</summary>
    private static T Root<T>(string name) where T : BasePopupView
    {
        // Every popup root is a parentless full-screen object, and the view sits on it, so
        // view.transform is the root that the buttons below hang from.
        return Build.UI(name, null, Cam.Width, Cam.Height).AddComponent<T>();
    }

    private static GameObject Pause()
    {
        var view = Root<PausePopupView>("PausePopup");
        var t = view.transform;
        // Of the five buttons, only Restart is kept in a field; the others reach the view only
        // through their click handlers.
        var restart = Build.Button("RestartButton", t, view.DoRestart, "PausePopup_RestartButton");
        Build.Button("ContinueButton", t, view.DoContinue);
        Build.Button("SettingsButton", t, view.DoSettings);
        Build.Button("ShopButton", t, view.DoShop);
        Build.Button("MainMenuButton", t, view.DoMainMenu);
        Build.Set(view, "m_RestartBtn", restart);
        return view.gameObject;
    }

    private static GameObject Fail()
    {
        var view = Root<FailPopupView>("FailPopup");
        var t = view.transform;
        Build.Button("RestartButton", t, view.DoRestart, "FailPopup_RestartButton");
        // "Level {0}" is a format placeholder the view fills in; m_WatchAdsObj holds the ad
        // button's GameObject, not the button.
        Build.Set(view, "m_LevelLabel", Build.Text("LevelLabel", t, "Level {0}"),
            "m_MessageText", Build.Text("FailMessage", t, Loc.Get("OUT_OF_MOVES_POPUP_TEXT")),
            "m_WatchAdsObj", Build.PPButton("WatchAdButton", t, view.DoBuySomeMoves).gameObject);
        Build.Button("MainMenuButton", t, view.DoMainMenu);
        return view.gameObject;
    }

    private static GameObject Debriefing()
    {
        var view = Root<DebriefingPopupView>("DebriefingPopup");
        var t = view.transform;
        var carrots = Build.UI("CarrotsPanel", t);
        var stars = Build.UI("Stars", t);
        // The particle object is inactive when its ParticleSystem is added, so nothing plays until
        // the view activates it.
        var particles = Build.Go("VolcanoParticles", t);
        particles.SetActive(false);
        // starsDisplay gets three Star elements, Star1 to Star3, each with its own 0.3 second
        // tween.
        Build.Set(view, "m_CarrotsPanel", carrots,
            "m_ScoreLabel", Build.Text("ScoreLabel", t),
            "m_LevelLabel", Build.Text("LevelLabel", t, "Level {0}"),
            "m_MovesSinceStartLabel", Build.Text("MovesLabel", t),
            "m_BonusCarrotLabel", Build.Text("BonusCarrotLabel", carrots.transform),
            "m_ButtonNext", Build.Button("NextButton", t, view.DoNextLevel),
            "m_ButtonRestart", Build.Button("RestartButton", t, view.DoRestart),
            "m_VolcanoParticles", particles.AddComponent<ParticleSystem>(),
            "starsDisplay", Build.Add<StarsDisplay>(stars, "elems", Enumerable.Range(1, 3).Select(i => Star("Star" + i, stars.transform)).ToArray()));
        Build.Button("MainMenuButton", t, view.DoMainMenu);
        return view.gameObject;
    }

    /// <summary>A debriefing star: lit image plus the tween whose duration paces the stars.</summary>
    private static BaseImageDisplayerElement Star(string name, Transform parent)
    {
        var go = Build.UI(name, parent);
        // autoPlay is false, so the tween runs only when started from code.
        var tween = Build.Add<DG.Tweening.DOTweenAnimation>(go, "duration", 0.3f, "autoPlay", false);
        return Build.Add<Star>(go, "activeImg", Build.Image(name + "On", go.transform), "tween", tween);
    }

    private static GameObject Confirm()
    {
        var view = Root<ConfirmPopupView>("ConfirmPopup");
        var t = view.transform;
        // The icon starts hidden; the Confirm button is not stored, while Cancel is stored as a
        // GameObject.
        var icon = Build.Image("ConfirmIcon", t);
        icon.gameObject.SetActive(false);
        Build.Button("ConfirmButton", t, view.DoConfirm);
        Build.Set(view, "m_MessageText", Build.Text("ConfirmMessage", t),
            "m_CancelButton", Build.Button("CancelButton", t, view.DoCancel).gameObject, "m_Icon", icon);
        return view.gameObject;
    }

    private static GameObject Settings()
    {
        var view = Root<SettingsScreenView>("SettingsPopup");
        var t = view.transform;
        // Each On/Off pair is a toggle group, so choosing Off turns On off (the setting follows On).
        Toggle[] Pair(string name)
        {
            var on = Build.Toggle(name + "On", t);
            var off = Build.Toggle(name + "Off", t);
            on.group = off.group = on.gameObject.AddComponent<ToggleGroup>();
            // On comes first and Off second, which the field assignments below rely on (index 0
            // for On, index 1 for Off).
            return new[] { on, off };
        }
        // Three pairs give six toggles: Music, Sound and Vibration, each with On and Off.
        Toggle[] music = Pair("Music"), sound = Pair("Sound"), vibration = Pair("Vibration");
        Build.Set(view, "m_MusicOnToggle", music[0], "m_MusicOffToggle", music[1], "m_SoundOnToggle", sound[0],
            "m_SoundOffToggle", sound[1], "m_VibrationOnToggle", vibration[0], "m_VibrationOffToggle", vibration[1]);
        Build.Button("QuitButton", t, view.ApplicationQuit);
        Build.Button("RestorePurchasesButton", t, view.RestorePurchases);
        Build.Button("CloseButton", t, view.Close);
        return view.gameObject;
    }

    private static GameObject Shop()
    {
        var view = Root<ShopPopupView>("ShopPopup");
        var t = view.transform;
        Build.Set(view, "title", Build.Text("ShopTitle", t, "{0}"));
        // The lives button calls DoBuyLives and shows the price of lives_unlim_24.
        Price(Build.Button("BuyLivesButton", t, view.DoBuyLives), PurchaseItem.lives_unlim_24);
        // Each tuple pairs a carrot count with its product: 5 gives a button named BuyCarrots5
        // that passes 5 along with view.DoBuyCarrots and shows the price of carrot005.
        foreach (var (carrots, product) in new[] { (5, PurchaseItem.carrot005), (25, PurchaseItem.carrot025), (50, PurchaseItem.carrot050) })
        {
            Price(Build.Button("BuyCarrots" + carrots, t, view.DoBuyCarrots, carrots), product);
        }
        Build.Button("CloseButton", t, view.Close);
        return view.gameObject;
    }

    /// <summary>The store's price of product on the buy button (a Text with LocalizePrice).</summary>
    private static void Price(Button button, PurchaseItem product)
    {
        // The price Text is a child of the button, named after it (for example
        // BuyLivesButtonPrice), and productID is the enum's name as text, such as "carrot025".
        Build.Add<LocalizePrice>(Build.Text(button.name + "Price", button.transform).gameObject, "productID", product.ToString());
    }

    private static GameObject NoLives()
    {
        var view = Root<NoLivesView>("NoLivesPopup");
        var t = view.transform;
        // adsButton holds the PPButton itself, unlike the Fail popup, which stores only its
        // GameObject.
        Build.Set(view, "timeLeftText", Build.Text("TimeLeftText", t),
            "adsButton", Build.PPButton("WatchAdButton", t, view.WatchAdForLife));
        Build.Button("ShopButton", t, view.DoShop);
        Build.Button("CloseButton", t, view.Close);
        return view.gameObject;
    }

    private static GameObject Briefing()
    {
        var view = Root<BriefingScreenView>("BriefingPopup");
        var t = view.transform;
        // The obstacle image and text are created under this panel, so hiding the panel hides them
        // together.
        var obstacle = Build.UI("ObstaclePanel", t);
        Build.Set(view, "m_LevelLabel", Build.Text("LevelLabel", t, "Level {0}"),
            "m_Preview", Build.UI("Preview", t).AddComponent<GridPreviewImage>(),
            "m_ObstaclePanel", obstacle,
            "m_ObstacleImage", Build.Image("ObstacleImage", obstacle.transform),
            "m_ObstacleText", Build.Text("ObstacleText", obstacle.transform));
        // It is deactivated only after its fields are set, so the Briefing popup opens with the
        // obstacle panel hidden.
        obstacle.SetActive(false);
        Build.Button("PlayButton", t, view.DoPlay);
        Build.Button("CloseButton", t, view.Close);
        return view.gameObject;
    }

    private static GameObject NewBooster()
    {
        var view = Root<NewBoosterPopup>("NewBoosterPopup");
        var t = view.transform;
        // Both fields take GameObjects rather than the Image and Text components.
        Build.Set(view, "m_BoosterPreview", Build.Image("BoosterPreview", t).gameObject,
            "m_BoosterDescription", Build.Text("BoosterDescription", t).gameObject);
        // OK calls LoadLevel instead of a close handler.
        Build.Button("OkButton", t, view.LoadLevel);
        return view.gameObject;
    }

    private static GameObject BonusCarrot()
    {
        var view = Root<BonusCarrotPopupView>("BonusCarrotPopup");
        // The label hangs straight from the root, and the OK button calls DoClose.
        Build.Set(view, "m_CarrotsLabel", Build.Text("CarrotsLabel", view.transform));
        Build.Button("OkButton", view.transform, view.DoClose);
        return view.gameObject;
    }

    private static GameObject RateUs()
    {
        var view = Root<RateUsPopUp>("RateUsPopup");
        var t = view.transform;
        // Five buttons, RateStar1 to RateStar5, each pass their number with view.SetStars; their
        // Image components are collected in order, so starButtons[0] belongs to RateStar1.
        var stars = Enumerable.Range(1, 5).Select(i => Build.Button("RateStar" + i, t, view.SetStars, i).GetComponent<Image>()).ToArray();
        // starSprite is the "star" sprite, and confirmButton is stored while the Later button is
        // wired only to its handler.
        Build.Set(view, "starButtons", stars, "starSprite", Build.Sprite("star"),
            "confirmButton", Build.Button("ConfirmButton", t, view.Confirm));
        Build.Button("LaterButton", t, view.Later);
        return view.gameObject;
    }
}
