/*
 * Decides whether a map should brief the player on an enemy or line effector not yet seen, or on a
 * booster not yet unlocked, and supplies that item's sprite, size and description from inspector
 * lists. HasNewObstacle and HasNewBooster store the chosen item in the last-item fields. The Get
 * methods read those fields, and the Register methods mark the item in GameData and save. So a
 * check must run before its getters and before registering. The object survives scene loads and is
 * reached through a static property.
 */
using System.Collections.Generic;
using UnityEngine;

public class BriefingTutorialManager : MonoBehaviour
{

    /// <summary>
    /// Stays null until Start runs, and a later instance's Start would overwrite it.
    /// </summary>
    static BriefingTutorialManager instance = null;
    public static BriefingTutorialManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Each type list is index-aligned with the sprite, size and description lists below it. Entry
    /// n of every list belongs to the type at index n, so all four lists need matching order and
    /// must contain every type asked for.
    /// </summary>
    [SerializeField]
    List<EnemyType> enemiesTypes;
    [SerializeField]
    List<Sprite> enemiesSprites;
    [SerializeField]
    List<Vector3> enemiesSize;
    [SerializeField]
    List<string> enemiesDescrition;

    [SerializeField]
    List<MapLineEffectors> effectorsTypes;
    [SerializeField]
    List<Sprite> effectorsSprites;
    [SerializeField]
    List<Vector3> effectorsSize;
    [SerializeField]
    List<string> effectorsDescrition;

    [SerializeField]
    List<EBoosterType> boostersTypes;
    [SerializeField]
    List<Sprite> boostersSprites;
    [SerializeField]
    List<Vector3> boostersSize;
    [SerializeField]
    List<string> boostersDescrition;

    EnemyType lastEnemy;
    MapLineEffectors lastEffector;
    EBoosterType lastBooster;
    /// <summary>
    /// Picks whether the getters and RegisterNewObstacle read lastEnemy or lastEffector.
    /// </summary>
    bool isLastWasEnemy;

    void Start()
    {
        lastEnemy = EnemyType.Unknown;
        lastEffector = MapLineEffectors.None;
        lastBooster = EBoosterType.Unknown;
        isLastWasEnemy = true;

        DontDestroyOnLoad(this);
        instance = this;
    }

    /// <summary>
    /// Enemies are checked before effectors, and the first unseen one in array order wins. When
    /// nothing is new, both last fields are reset, so the obstacle getters return null or zero
    /// whatever the flag holds.
    /// </summary>
    public bool HasNewObstacle(GameMap map) 
    {
        if (map.enemies != null) {
            foreach (var e in map.enemies) {
                if (!GameData.Get().HasTutorialUsedEnemy(e.type)) {
                    lastEnemy = e.type;
                    isLastWasEnemy = true;
                    return true;
                }
            }

        } else {
            lastEnemy = EnemyType.Unknown;
        }

        foreach (var e in map.Effectors) {
            // None marks a line with no effector and is never offered.
            if (e == MapLineEffectors.None) continue;
            if (!GameData.Get().HasTutorialUsedEffector(e)) {
                lastEffector = e;
                isLastWasEnemy = false;
                return true;
            }
        }

        lastEnemy = EnemyType.Unknown;
        lastEffector = MapLineEffectors.None;

        return false;

    }

    public void RegisterNewObstacle()
    {
        if (isLastWasEnemy) {
            // The used-check keeps the same type from being added twice, and Save runs only when
            // something was added.
            if (lastEnemy != EnemyType.Unknown && !GameData.Get().HasTutorialUsedEnemy(lastEnemy)) {
                GameData.Get().TutorialUsedEnemies.Add(lastEnemy, true);

                GameData.Get().Save();
            }
        } else {
            if (lastEffector != MapLineEffectors.None && !GameData.Get().HasTutorialUsedEffector(lastEffector)) {
                GameData.Get().TutorialUsedEffectors.Add(lastEffector, true);

                GameData.Get().Save();
            }
        }
    }

    public Sprite GetObstacleSprite()
    {
        if (isLastWasEnemy) {
            if (lastEnemy != EnemyType.Unknown) {
                return enemiesSprites[enemiesTypes.FindIndex((e) => { return e == lastEnemy; })];
            }
        } else {
            if (lastEffector != MapLineEffectors.None) {
                return effectorsSprites[effectorsTypes.FindIndex((e) => { return e == lastEffector; })];
            }
        }

        return null;

    }

    public Vector3 GetObstacleSize()
    {
        if (isLastWasEnemy) {
            if (lastEnemy != EnemyType.Unknown) {
                return enemiesSize[enemiesTypes.FindIndex((e) => { return e == lastEnemy; })];
            }
        } else {
            if (lastEffector != MapLineEffectors.None) {
                return effectorsSize[effectorsTypes.FindIndex((e) => { return e == lastEffector; })];
            }
        }

        return Vector3.zero;

    }

    public string GetObstaclesDescription()
    {
        if (isLastWasEnemy) {
            if (lastEnemy != EnemyType.Unknown) {
                return enemiesDescrition[enemiesTypes.FindIndex((e) => { return e == lastEnemy; })];
            }
        } else {
            if (lastEffector != MapLineEffectors.None) {
                return effectorsDescrition[effectorsTypes.FindIndex((e) => { return e == lastEffector; })];
            }
        }

        return null;

    }




    /// <summary>
    /// Undo wins over Demolisher. Undo is offered once the current level reaches the minimum, and
    /// Demolisher only when the current map has enemies or an interactive effector. Returning false
    /// leaves lastBooster unchanged.
    /// </summary>
    public bool HasNewBooster()
    {
        var map = GameData.Get().GetCurrentMap(true);
        if (!GameData.Get().HasUnlockedBooster(EBoosterType.Undo)) {
            if (GameData.CurrentLevelId >= Constants.kUndoMinLevel) {

                lastBooster = EBoosterType.Undo;
                return true;
            }
        }
        if (!GameData.Get().HasUnlockedBooster(EBoosterType.Demolisher) 
            && map.HasObjectsToInteract
        ) {

            lastBooster = EBoosterType.Demolisher;
            return true;
        }

        return false;
    }

    public void RegisterNewBooster()
    {
        if (!GameData.Get().HasUnlockedBooster(lastBooster)) {
            GameData.Get().UnlockedBoosters.Add(lastBooster, true);
        }
        // Save runs even when the booster was already unlocked.
        GameData.Get().Save();

    }

    /// <summary>
    /// No guard here: call only after HasNewBooster returned true, so that lastBooster is a type
    /// listed in boostersTypes.
    /// </summary>
    public Sprite GetBoosterSprite()
    {
        return boostersSprites[boostersTypes.FindIndex((b) => { return b == lastBooster; })];
    }

    public Vector3 GetBoosterSize()
    {
        return boostersSize[boostersTypes.FindIndex((b) => { return b == lastBooster; })];
    }

    public string GetBoosterDescription()
    {
        return boostersDescrition[boostersTypes.FindIndex((b) => { return b == lastBooster; })];
    }
}
