/*
 * Sea horse enemy event: a FishEvent with no changes, forwarding every constructor argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeaHorseEvent : FishEvent {
    public SeaHorseEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) :
        base(prefab, actions, grid, map, enemyIndex) {
    }
}
