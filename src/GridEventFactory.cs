/*
 * Builds the grid event for a line effector or a map enemy. Each event gets a list of actions and
 * prefabs taken by fixed index from arrays set in the Inspector. Each prefab's index must match
 * the order those arrays are filled in. Unknown types yield null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridEventFactory : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the frozen effect given to every FrozenEventAction. Indices 1 to 3 go to volcano,
    /// meteorite and spider, and index 4 goes to the whale.
    /// </summary>
    public GameObject[] effectsWithEventPrefabs;
    /// <summary>
    /// Indices 0 to 3 hold the frozen road, volcano, meteorite and spider prefabs, in that order.
    /// </summary>
    public GameObject[] effectorsPrefabs;
    /// <summary>
    /// Indices 0 to 10 follow the EnemyType cases below, from fish to bat.
    /// </summary>
    public GameObject[] enemiesPrefabs;

    /// <summary>
    /// Factory method
    /// </summary>
    public GridEvent GetGridEvent(GameGrid grid, GameMap map, MapLineEffectors effector, int cellIndex, int countDown = 0)
    {
        List<ActionWithGridEvent> actions;

        // Action order matters: GridEvent.DoEvent runs actions in list order and stops at the
        // first that returns CANT_DO_EVENT.
        switch (effector)
        {
            case MapLineEffectors.FrozenRoad:
                // The frozen road gets only a DestroyGridEventAction, and its one prefab fills
                // both prefab slots of its base.
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                return new FrozenLineEvent(effectorsPrefabs[0],
                    actions, grid, map, cellIndex);

            case MapLineEffectors.Volcano:
                // Volcano has only the frozen action; meteorite and spider add the destroy action
                // after it.
                actions = new List<ActionWithGridEvent>();
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                return new VolcanoEvent(effectorsPrefabs[1],
                    effectsWithEventPrefabs[1],
                    actions, grid, map, cellIndex);

            case MapLineEffectors.Meteorite:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                actions.Add(new DestroyGridEventAction());
                return new MeteoriteEvent(effectorsPrefabs[2],
                    effectsWithEventPrefabs[2],
                    actions, grid, map, cellIndex);

            case MapLineEffectors.Spider:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                actions.Add(new DestroyGridEventAction());
                return new SpiderEvent(effectorsPrefabs[3],
                     effectsWithEventPrefabs[3],
                     actions, grid, map, cellIndex);

            default:
                return null;
        }
    }


    /// <summary>
    /// Factory method
    /// </summary>
    public GridEvent GetGridEvent(GameGrid grid, GameMap map, int enemyIndex, int countDown = 0)
    {
        List<ActionWithGridEvent> actions;
        // The enemy's type is read from map.enemies at enemyIndex, and the same index is passed to
        // the event.
        switch (map.enemies[enemyIndex].type)
        {
            case EnemyType.Fish:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                actions.Add(new DestroyGridEventAction());
                return new FishEvent(enemiesPrefabs[0],
                    actions, grid, map, enemyIndex);

            case EnemyType.Jellyfish:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                actions.Add(new DestroyGridEventAction());
                return new JellyfishEvent(enemiesPrefabs[1],
                    actions, grid, map, enemyIndex);

            case EnemyType.Whale:
                // Whale, mushroom, star, UFO, sea horse and bat list the destroy action before the
                // frozen one, the reverse of fish and jellyfish.
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                // The whale is the only enemy given a second prefab, effectsWithEventPrefabs[4].
                return new WhaleEvent(enemiesPrefabs[2], effectsWithEventPrefabs[4], actions, grid, map, enemyIndex);

            case EnemyType.Wolf:
                // Wolf, fox and raccoon carry only the destroy action.
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                return new WolfEvent(enemiesPrefabs[3],
                    actions, grid, map, enemyIndex);

            case EnemyType.Fox:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                return new FoxEvent(enemiesPrefabs[4],
                    actions, grid, map, enemyIndex);

            case EnemyType.Mushroom:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                return new MushroomEvent(enemiesPrefabs[5],
                    actions, grid, map, enemyIndex);

            case EnemyType.Star:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                return new StarEvent(enemiesPrefabs[6],
                    actions, grid, map, enemyIndex);

            case EnemyType.UFO:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                return new UFOEvent(enemiesPrefabs[7],
                    actions, grid, map, enemyIndex);

            case EnemyType.SeaHorse:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                return new SeaHorseEvent(enemiesPrefabs[8],
                    actions, grid, map, enemyIndex);

            case EnemyType.Raccoon:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                return new RaccoonEvent(enemiesPrefabs[9],
                    actions, grid, map, enemyIndex);

            case EnemyType.Bat:
                actions = new List<ActionWithGridEvent>();
                actions.Add(new DestroyGridEventAction());
                actions.Add(new FrozenEventAction(effectsWithEventPrefabs[0]));
                return new BatEvent(enemiesPrefabs[10],
                    actions, grid, map, enemyIndex);

            default:
                break;
        }
        return null;
    }
}
