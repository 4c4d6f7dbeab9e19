/*
 * Raccoon enemy event: a WolfEvent with no changes, forwarding every constructor argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaccoonEvent : WolfEvent {
    public RaccoonEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) :
        base(prefab, actions, grid, map, enemyIndex) {
    }
}
