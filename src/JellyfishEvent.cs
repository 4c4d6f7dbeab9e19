/*
 * Jellyfish enemy event that reuses FishEvent's behaviour, passing every constructor argument
 * straight to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class JellyfishEvent : FishEvent {

    private const int INITIAL_COUNTDOWN = 1;

    public JellyfishEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) :
        base(prefab, actions, grid, map, enemyIndex) {
    }
}
