using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Behaves as WolfEvent; its private INITIAL_COUNTDOWN is not used.
/// </summary>
public class FoxEvent : WolfEvent
{
    private const int INITIAL_COUNTDOWN = 1;

    public FoxEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) :
        base(prefab, actions, grid, map, enemyIndex) { }
}
