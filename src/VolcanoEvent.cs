/*
 * Grid event for a column obstacle that grows a sprite beside one column over several turns. It
 * then sweeps a line effect along that column, and on each row where the tile is not empty or an
 * enemy stands, it shifts that row left or right at random. cellIndex is the column, and
 * iterationsStep sets the sweep direction and, through it, Y, the row the sprite is placed beyond.
 * DoEventImpl counts eventCountDown down each turn unless Grid.LastLockedWasX, growing the sprite
 * each time; at zero it launches the effect and DoIteration. DoIteration chains itself row by row
 * through the dummy's move callbacks until the stop row, then removes everything and re-enables
 * input.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class VolcanoEvent : GridEvent {

    private const int INITIAL_COUNTDOWN = 1, INITIAL_INTERNAL_EVENT_COUNTDOWN = INITIAL_COUNTDOWN + 2;

    public const int DEPTH = -5, EFFECTS_DEPTH = -2;
    private const float SCALE_DURATION = 1.0f;

    public const float VOLCANO_SCALE_MULTIPLIER = (LineAnimationController.SCALE_MULTIPLIER * 1.5f);

    protected GameObject effect;
    protected GameObject mainPrefab;
    protected GameObject effectPrefab;

    protected int eventCountDown = INITIAL_INTERNAL_EVENT_COUNTDOWN;

    protected int iterationsStart = 0;
    protected int iterationsStep = 1;

    protected int cellIndex = 0;

    protected Vector3 currentStepScale = Vector3.zero;
    protected Vector3 stepScaleDelta;

    protected Vector3 effectStartPos = Vector3.zero;
    protected bool isEffectForDestroy = false;

    protected System.Random generator;

    public VolcanoEvent(GameObject prefab, GameObject effectPrefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int cellIndex) {
        actionsList = actions;
        Grid = grid;
        Map = map;
        iterationsStart = InitialIterationStart;
        iterationsStep = -1;
        currentStepScale = GetGOScale();
        currentStepScale.x = 0.0f;
        currentStepScale.z = 0.0f;
        // Width and depth grow in eventCountDown equal steps while height stays full. With a scale
        // of (3, 2, 3), the sprite starts at (0, 2, 0), each turn adds (1, 0, 1), and it reaches
        // (3, 2, 3) on the third growing turn.
        stepScaleDelta = GetGOScale() / eventCountDown;
        stepScaleDelta.y = 0.0f;
        this.cellIndex = cellIndex;
        mainPrefab = prefab;
        this.effectPrefab = effectPrefab;
        StartCountDown = INITIAL_COUNTDOWN;
        CurrentCountDown = StartCountDown;
        IsCyclicEvent = true;
        GO = null;
        generator = new System.Random();
        // A column outside the map removes the event at once; CreateGO refuses such a column as
        // well.
        if (X >= Map.width) {
            DestroyAll();
        }
    }

    protected VolcanoEvent() { }

    public bool IsFromUpToDown {
        get {
            return iterationsStep > 0;
        }
    }

    public int X {
        get {
            return cellIndex;
        }
    }

    public int Y {
        get {
            return IsFromUpToDown ? (Map.height - 1) : 0;
        }
    }

    private void CreateGO() {
        if (X >= Map.width) {
            return;
        }
        GO = GameObject.Instantiate(mainPrefab, Grid.GetTilesParent());
        GO.transform.localScale = currentStepScale;
        GO.SetActive(false);

        var xy = Grid.GetTilesPosition(X, Y);
        // Sits one cell beyond row Y: further along +y when IsFromUpToDown, along -y otherwise.
        xy.y += IsFromUpToDown ? Grid.CellSizeUnits : -Grid.CellSizeUnits;
        // Gives -5, the same value as this class's DEPTH.
        xy.z = LineAnimationController.DEPTH - 3;
        GO.transform.localPosition = xy;

        GameObject[] parents = { GO };
        foreach (var action in actionsList) {
            action.SetParents(parents);
        }

        effect = GameObject.Instantiate(effectPrefab, Grid.GetTilesParent());
        effect.SetActive(false);
        // LineAnimationController applies this depth to every position it sets afterwards.
        effect.GetComponent<LineAnimationController>().OverrideDepth(EFFECTS_DEPTH);
    }

    protected override void DoEventImpl() {
        // The object is built on the first turn; if the column is off the map, the event destroys
        // itself instead.
        if (GO == null) {
            CreateGO();
            if (GO == null) {
                DestroyGridEvent();
                return;
            }
        }
        --eventCountDown;
        // Undoes the decrement, so turns after which LastLockedWasX holds neither count down nor
        // grow the sprite.
        if (Grid.LastLockedWasX) {
            ++eventCountDown;
        } else {
            SFX.ObstacleExpansion();
            currentStepScale += stepScaleDelta;
            GO.SetActive(true);
            GO.transform.DOScale(currentStepScale, SCALE_DURATION);
        }
        // Runs on the turn the count reaches zero. Input then stays disabled until DoIteration's
        // final callback.
        if (eventCountDown == 0) {
            InputManager.Instance.DisableInput();

            PlaySFX();
            LineAnimationController lac = effect.GetComponent<LineAnimationController>();
            // Snaps both effect parts to effectStartPos instantly before the effect is placed and
            // shown.
            lac.ReturnEffect(effectStartPos, isEffectForDestroy, true);
            var lineEffectStartPos = Grid.GetTilesPosition(X, Y);
            lineEffectStartPos.y += IsFromUpToDown ? Grid.CellSizeUnits : -Grid.CellSizeUnits;
            lac.SetLineEffectStartPos(lineEffectStartPos);
            effect.SetActive(true);
            // The main effect's target is the mirrored row's tile with x 0 to stay in the column.
            // It is made relative to the effect by subtracting its y, plus one or two cells of
            // extra travel depending on direction.
            Vector3 mainEffectTo = Grid.GetTilesPosition(X, (Map.height - Y - 1));
            mainEffectTo.x = 0.0f;
            mainEffectTo.y -= lac.transform.position.y;
            mainEffectTo.y += IsFromUpToDown ? -Grid.CellSizeUnits : (Grid.CellSizeUnits * 2);
            // Passing the row count makes the main effect's move last movementDuration times
            // Map.height.
            lac.SetHeight(Map.height);
            lac.MoveMainEffect(mainEffectTo, isEffectForDestroy);
            
            DoIteration(lac, iterationsStart);
        }
    }

    private void DoIteration(LineAnimationController lac, int i) {
        // Stops one step past the last row. With 6 rows and step -1 from 5, rows 5 down to 0 are
        // visited and i == -1 ends the sweep; stepping up, i == Map.height ends it.
        bool currentStopCondition = IsFromUpToDown ? (i == Map.height) : (i == -1);
        Grid.ForceTilesPositions();
        if (currentStopCondition) {
            lac.ReturnEffect(effectStartPos, isEffectForDestroy, false, () => {
                DestroyAll();
                InputManager.Instance.EnableInput();
            });
        } else {
            // revI is the flipped row used for tile lookups and the grid shift, while i is used
            // for the enemy check and event shift; with 6 rows, i 0 gives revI 5.
            int revI = Map.height - i - 1;
            GlobalActions.Instance.InvokeWithDelay(() => {
                // Each row draws its own direction: 0 gives -1 and 1 gives +1.
                int movementDirection = generator.Next(0, 2) == 0 ? -1 : 1;
                if (!Grid.IsTileEmpty(X, revI) || Grid.IsTileHasEnemy(X, i)) {
                    Grid.shiftHorizontal(revI, movementDirection);
                    // The grid row and the timer's events shift by the same direction, so the
                    // events stay with their tiles.
                    GameManager.Instance.gTimer.ShiftHorizontalEvents(i, movementDirection);
                }

            }, GlobalActions._waitForEndOfFrame, null);
            Vector3 to = Grid.GetTilesPosition(X, revI);
            to.x = 0.0f;
            to.y -= lac.transform.position.y;
            to.y += IsFromUpToDown ? Grid.CellSizeUnits : -Grid.CellSizeUnits;
            // The next row starts only when the dummy's move completes, giving one row per
            // movementDuration.
            lac.MoveEffectDummy(to, () => {
                DoIteration(lac, i + iterationsStep);
            });
        }
    }

    private void DestroyAll() {
        InputManager.Instance.DisableInput();
        if (effect != null) {
            GameObject.Destroy(effect);
        }
        DestroyGridEvent();

        InputManager.Instance.EnableInput();
    }

    /// <summary>
    /// GO and effect are not copied here; UpdateGoPosition creates the object when GO is null.
    /// </summary>
    public override void ApplyState(GridEvent source) {
        VolcanoEvent src = (VolcanoEvent)source;
        actionsList = src.actionsList;
        cellIndex = src.cellIndex;
        CurrentCountDown = src.CurrentCountDown;
        mainPrefab = src.mainPrefab;
        effectPrefab = src.effectPrefab;
        Destroyed = src.Destroyed;
        Grid = src.Grid;
        IsCyclicEvent = src.IsCyclicEvent;
        Map = src.Map;
        StartCountDown = src.StartCountDown;
        Id = src.Id;
        iterationsStart = src.iterationsStart;
        iterationsStep = src.iterationsStep;
        eventCountDown = src.eventCountDown;
        currentStepScale = src.currentStepScale;
        stepScaleDelta = src.stepScaleDelta;
        effectStartPos = src.effectStartPos;
        isEffectForDestroy = src.isEffectForDestroy;
        generator = src.generator;
    }

    protected override GridEvent GetEmptyEvent() {
        return new VolcanoEvent();
    }

    public override void UpdateGoPosition() {
        if (GO == null) {
            CreateGO();
            // CreateGO leaves GO null only for X beyond the map, and such an event is removed at
            // creation, so it never gets here.
            GO.transform.localScale = currentStepScale;
            GO.SetActive(true);
        } else {
            GO.transform.localScale = currentStepScale;
            // A sprite that has not grown yet, with its count still at 3, is hidden again, as
            // before its first turn.
            if (eventCountDown == INITIAL_INTERNAL_EVENT_COUNTDOWN) {
                GO.SetActive(false);
            }
        }
    }

    public override void ResetSavedData() {
    }

    //Заглушка
    public override void MoveEvent(int x, int y) {
    }

    public override GameGrid.Point GetCoords() {
        return new GameGrid.Point(X, Y);
    }

    public override void UndoLastAction() {
    }

    public override void UpdateUndoInfo(GridEvent gEvent) {
    }

    public override bool IsPlaceAlwaysNeeded() {
        return false;
    }

    public override bool IsHidden() {
        return false;
    }

    protected virtual void PlaySFX() {
        SFX.MeteoriteVolcanoAction();
    }

    /// <summary>
    /// Read in the base constructor, where a subclass override already applies; the default pairs
    /// the last row with step -1.
    /// </summary>
    protected virtual int InitialIterationStart {
        get {
            return (Map.height - 1);
        }
    }
}
