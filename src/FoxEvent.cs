using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Behaves as WolfEvent; this INITIAL_COUNTDOWN is private and not used by the code shown.
/// </summary>
public class FoxEvent : WolfEvent
{
    private const int INITIAL_COUNTDOWN = 1;

    public FoxEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) :
        base(prefab, actions, grid, map, enemyIndex) { }
}
