/*
 * Spider form of MeteoriteEvent that keeps its sweep direction, lowers the effect start slightly,
 * lets the main effect travel without shrinking and plays its own sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpiderEvent : MeteoriteEvent {

    public SpiderEvent(GameObject prefab, GameObject effectPrefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int cellIndex) :
        base(prefab, effectPrefab, actions, grid, map, cellIndex) {
        effectStartPos = new Vector3(0.0f, 0.75f);
        isEffectForDestroy = false;
    }

    protected override void PlaySFX() {
        SFX.SpiderAction();
    }
}
