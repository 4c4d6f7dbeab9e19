/*
 * Meteorite form of VolcanoEvent. After the base constructor, it makes the sweep index rise from 0
 * by 1 instead of falling from Map.height - 1, raises the effect's start point and sets the
 * destroying effect mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeteoriteEvent : VolcanoEvent {

    private const int INITIAL_COUNTDOWN = 1;

    public MeteoriteEvent(GameObject prefab, GameObject effectPrefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int cellIndex) :
        base(prefab, effectPrefab, actions, grid, map, cellIndex) {
        iterationsStart = InitialIterationStart;
        iterationsStep = 1;
        effectStartPos = new Vector3(0.0f, 0.8f);
        isEffectForDestroy = true;
    }

    protected override int InitialIterationStart {
        get {
            return 0;
        }
    }
}
