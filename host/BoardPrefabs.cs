// Host: the board prefabs the game loads by name ("CellBlock", "DefaultChip", "CellMask", "CellFrame",
// "CellPreview") and the enemy, effector and effect prefabs of GridEventFactory, built in code as
// assets with the fields the game's classes read. No art: sprites are blank tk2d placeholders.
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Builds the board prefabs as assets and registers the ones the game loads with Resources.Load.
/// </summary>
public static class BoardPrefabs
{
    /// <summary>GridEventFactory.effectsWithEventPrefabs: freeze effect, then the sweep effects of Volcano, Meteorite, Spider and Whale.</summary>
    public static GameObject[] Effects { get; private set; }

    /// <summary>GridEventFactory.effectorsPrefabs: FrozenRoad, Volcano, Meteorite, Spider.</summary>
    public static GameObject[] Effectors { get; private set; }

    /// <summary>GridEventFactory.enemiesPrefabs in EnemyType order: Fish, Jellyfish, Whale, Wolf, Fox, Mushroom, Star, UFO, SeaHorse, Raccoon, Bat.</summary>
    public static GameObject[] Enemies { get; private set; }

    /// <summary>Enemy colliders cover one cell: enemies are drawn at GridEvent.SCALE_MULTIPLIER times the chip scale.</summary>
    private const float EnemyRadius = 0.5f / GridEvent.SCALE_MULTIPLIER;

    /// <summary>Builds every board prefab and registers the ones loaded by name.</summary>
    public static void Register()
    {
        EngineHost.RegisterResource("CellBlock", EngineHost.BuildAsset(() => new GameObject("CellBlock", typeof(TileView))));
        EngineHost.RegisterResource("DefaultChip", EngineHost.BuildAsset(BuildChip));
        EngineHost.RegisterResource("CellMask", EngineHost.BuildAsset(() => MaskView("CellMask")));
        EngineHost.RegisterResource("CellFrame", EngineHost.BuildAsset(() => MaskView("CellFrame")));
        EngineHost.RegisterResource("CellPreview", EngineHost.BuildAsset(() => MaskView("CellPreview")));
        // The sprite collection ChipController swaps chameleon sprites from (tk2dSystem.LoadResourceByName).
        EngineHost.RegisterResource("theme_default", EngineHost.BuildAsset(() => new GameObject("theme_default").AddComponent<tk2dSpriteCollectionData>()));

        Effects = new[]
        {
            EngineHost.BuildAsset(() => Sprite("FreezeEffect", null)),
            EngineHost.BuildAsset(() => LineEffect("VolcanoEffect")),
            EngineHost.BuildAsset(() => LineEffect("MeteoriteEffect")),
            EngineHost.BuildAsset(() => LineEffect("SpiderEffect")),
            EngineHost.BuildAsset(() => LineEffect("WhaleFountain")),
        };
        Effectors = new[]
        {
            EngineHost.BuildAsset(BuildFrozenRoad),
            EngineHost.BuildAsset(() => Enemy("Volcano")),
            EngineHost.BuildAsset(() => Enemy("Meteorite")),
            EngineHost.BuildAsset(() => Enemy("Spider")),
        };
        Enemies = new[]
        {
            EngineHost.BuildAsset(() => Enemy("Fish")),
            EngineHost.BuildAsset(() => Enemy("Jellyfish")),
            EngineHost.BuildAsset(BuildWhale),
            EngineHost.BuildAsset(() => HiddenEnemy("Wolf")),
            EngineHost.BuildAsset(() => HiddenEnemy("Fox")),
            EngineHost.BuildAsset(() => Enemy("Mushroom")),
            EngineHost.BuildAsset(() => Enemy("Star")),
            EngineHost.BuildAsset(() => Enemy("UFO")),
            EngineHost.BuildAsset(() => Enemy("SeaHorse")),
            EngineHost.BuildAsset(() => HiddenEnemy("Raccoon")),
            EngineHost.BuildAsset(() => Enemy("Bat")),
        };
    }

    /// <summary>A child object with a blank tk2d sprite (and the renderer tk2d draws with).</summary>
    private static GameObject Sprite(string name, Transform parent)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.AddComponent<MeshRenderer>();
        go.AddComponent<tk2dSprite>();
        return go;
    }

    /// <summary>A DOTween Pro animation scaling its object to <paramref name="to"/>, as set in the inspector.</summary>
    private static DOTweenAnimation Tween(GameObject go, string id, Vector3 to, float duration)
    {
        var anim = go.AddComponent<DOTweenAnimation>();
        anim.id = id;
        anim.animationType = DOTweenAnimationType.Scale;
        anim.endValueV3 = to;
        anim.duration = duration;
        anim.autoPlay = false;
        return anim;
    }

    /// <summary>One chip: ChipController with its sprites, aura, idle animation and mask, and a collider covering the cell.</summary>
    private static GameObject BuildChip()
    {
        var root = new GameObject("DefaultChip");
        var chip = root.AddComponent<ChipController>();
        root.AddComponent<CircleCollider2D>().radius = 0.5f;

        chip.mainSprite = Sprite("main", root.transform);
        chip.mainOnBaseSprite = Sprite("mainOnBase", root.transform);
        var anim = new GameObject("anim");
        anim.transform.SetParent(root.transform, false);
        Tween(anim, "start_move", new Vector3(1.1f, 1.1f, 1f), 0.3f);
        Tween(anim, "free_movement", Vector3.one, 0.3f);
        chip.animationControllers = new[] { anim };
        chip.additionalSprites = new[] { Sprite("additional", anim.transform).GetComponent<tk2dSprite>() };
        chip.auraSprites = new[] { Sprite("aura", root.transform).GetComponent<tk2dSprite>() };
        chip.mask = new GameObject("mask", typeof(MeshFilter), typeof(MeshRenderer));
        chip.mask.transform.SetParent(root.transform, false);
        return root;
    }

    /// <summary>A cell mask, frame or preview: a tk2d sprite with TileMaskView.</summary>
    private static GameObject MaskView(string name)
    {
        var go = Sprite(name, null);
        go.AddComponent<TileMaskView>();
        return go;
    }

    /// <summary>An enemy or effector root: sprite, GridEventController (of type T) with its aura, and a collider for taps.</summary>
    private static GameObject Enemy<T>(string name) where T : GridEventController
    {
        var go = Sprite(name, null);
        var ctrl = go.AddComponent<T>();
        ctrl.activeAura = Sprite("aura", go.transform).GetComponent<tk2dSprite>();
        go.AddComponent<CircleCollider2D>().radius = EnemyRadius;
        return go;
    }

    private static GameObject Enemy(string name)
    {
        return Enemy<GridEventController>(name);
    }

    /// <summary>One ice piece of a FrozenRoad line: digits for the hits left and the ice with its melting tween.</summary>
    private static GameObject BuildFrozenRoad()
    {
        var go = Enemy<FrozenLineEventController>("FrozenRoad");
        var numbers = new GameObject[3];
        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i] = Sprite("number" + (i + 1), go.transform);
        }
        var ice = Sprite("ice", go.transform);
        Tween(ice, "Ice_melting", Vector3.zero, 0.5f);
        Build.Set(go.GetComponent<FrozenLineEventController>(), "numbers", numbers, "effect", ice);
        return go;
    }

    /// <summary>Whale: an enemy with the mask its fountain switches on.</summary>
    private static GameObject BuildWhale()
    {
        var go = Enemy("Whale");
        var mask = new GameObject("mask", typeof(tk2dUIMask));
        mask.transform.SetParent(go.transform, false);
        Build.Set(go.AddComponent<WhaleMaskController>(), "mask", mask.GetComponent<tk2dUIMask>());
        return go;
    }

    /// <summary>An enemy in a hole (Wolf, Fox, Raccoon): HiddenEnemyController with the enemy's show/hide tweens calling back into it.</summary>
    private static GameObject HiddenEnemy(string name)
    {
        var go = Enemy(name);
        var hidden = go.AddComponent<HiddenEnemyController>();
        var enemy = Sprite("enemy", go.transform);
        // Each tween calls the controller's second stage when done, then rewinds the enemy's
        // tweens so the next DOPlayById plays again (DOTween does not replay a completed tween).
        var hide = Tween(enemy, "Enemy_Hide", Vector3.zero, 0.25f);
        hide.onComplete.AddListener(hidden.DoAfterHide);
        hide.onComplete.AddListener(hide.DORewind);
        var show = Tween(enemy, "Enemy_Show", Vector3.one, 0.25f);
        show.onComplete.AddListener(hidden.DoAfterShow);
        show.onComplete.AddListener(show.DORewind);
        Build.Set(hidden, "enemy", enemy, "hole", Sprite("hole", go.transform),
            "hands", new[] { Sprite("handLeft", go.transform), Sprite("handRight", go.transform) });
        return go;
    }

    /// <summary>A sweep effect (lava, meteor trail, web, fountain): LineAnimationController with its parts.</summary>
    private static GameObject LineEffect(string name)
    {
        var go = new GameObject(name);
        var lac = go.AddComponent<LineAnimationController>();
        var mainRoot = new GameObject("mainEffectRoot");
        mainRoot.transform.SetParent(go.transform, false);
        Build.Set(lac, "mainEffectRoot", mainRoot, "mainEffect", Sprite("mainEffect", mainRoot.transform),
            "lineEffectDummy", Sprite("lineEffectDummy", go.transform), "movementDuration", 0.2f);
        return go;
    }
}
