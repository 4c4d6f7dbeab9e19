/*
 * Star enemy that behaves as a FishEvent but plays SFX.StarMoving through its OnMoveSfx override.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarEvent : FishEvent {

    private const int INITIAL_COUNTDOWN = 1;

    public StarEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) :
        base(prefab, actions, grid, map, enemyIndex) {
    }

    protected override void OnMoveSfx() {
        SFX.StarMoving();
    }
}
