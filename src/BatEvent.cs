/*
 * A fish enemy that plays the bat moving sound; everything else comes from FishEvent.
 */
using System.Collections.Generic;
using UnityEngine;

public class BatEvent : FishEvent
{
    public BatEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) :
        base(prefab, actions, grid, map, enemyIndex)
    {
    }

    protected override void OnMoveSfx()
    {
        SFX.BatMoving();
    }
}
