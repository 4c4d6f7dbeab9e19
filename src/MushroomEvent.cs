/*
 * Enemy event that recolours the tile it stands on, then hides for several turns before
 * reappearing on another free cell. Each turn DoEventImpl does one of three things: it paints a
 * non-empty tile a different palette color and hides, it counts a hidden turn in hiddenCd, or,
 * once that count is at its maximum, it picks a new cell, moves the sprite there and shows it. The
 * enemy's coordinates live in Map.enemies[enemyIndex], shared with the map, while lastChangedColor
 * and lastChangedPosition keep what UndoLastAction needs. ApplyState, SaveEnemy and
 * UpdateGoPosition copy state for undo and rebuild the object from it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MushroomEvent : GridEvent {
    private const int INITIAL_COUNTDOWN = 1;

    private const int MAX_HIDDEN_COUNTDOWN = 5;
    private const int HIDDEN_COUNTDOWN_RESET_VALUE = 0;

    private const int MAX_RANDOM_ATTEMPTS = 100;

    /// <summary>
    /// Hidden turns: 0 means visible and painting sets it to 1. Each later hidden turn adds one, so
    /// after a paint it counts 2, 3, 4, 5, and the fifth turn after the paint moves and shows the
    /// mushroom.
    /// </summary>
    private int hiddenCd;

    protected System.Random generator;

    protected int enemyIndex;

    protected GameObject mainPrefab;

    protected int lastChangedColor = -1;
    protected GameGrid.Point lastChangedPosition = null;

    protected Enemy savedEnemyState = null;

    public MushroomEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex) {
        actionsList = actions;
        Grid = grid;
        Map = map;
        StartCountDown = INITIAL_COUNTDOWN;
        CurrentCountDown = StartCountDown;
        IsCyclicEvent = true;
        this.enemyIndex = enemyIndex;
        mainPrefab = prefab;
        Map.enemies[enemyIndex] = Map.enemies[enemyIndex];
        Map.enemies[enemyIndex].InitStartXY(Map.width, Map.height);
        generator = new System.Random();

        CreateGO();
        MoveEnemy();
        hiddenCd = 0;
    }

    protected MushroomEvent() { }

    private void CreateGO() {
        GO = GameObject.Instantiate(mainPrefab, Grid.GetTilesParent());
        // Marks the map's enemy alive again whenever the object is rebuilt, including through
        // UpdateGoPosition after undo.
        Map.enemies[enemyIndex].IsAlive = true;
        GO.transform.localScale = Grid.GetTilesScale() * LineAnimationController.SCALE_MULTIPLIER;
        // Actions are re-parented to the new object so they act on it.
        GameObject[] parents = { GO };
        foreach (var action in actionsList) {
            action.SetParents(parents);
        }
        hiddenCd = 0;
    }

    public override bool IsHidden() {
        return hiddenCd != HIDDEN_COUNTDOWN_RESET_VALUE;
    }

    protected override void DoEventImpl() {
        if (!IsHidden()) {
            // Chameleon tiles are not recoloured; the mushroom stays visible and does nothing this
            // turn.
            if (Grid.IsTileChameleon(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY)) {
                return;
            }
            // Only a tile that is not empty gets painted, so on an empty tile the mushroom waits
            // visibly.
            if (!Grid.IsTileEmpty(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY)) {
                int newColor = 0;
                // Draws until the color differs from the current one, so it needs a palette of at
                // least two colors; with fewer there is nothing else to paint.
                if (Map.palette != null && Map.palette.Count > 1) {
                    do {
                        newColor = generator.Next(0, Map.palette.Count);
                    } while (Grid.GetTilesId(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY) == newColor);
                } else {
                    return;
                }
                // Records the old color and the cell, in the same ReverseY row order used by
                // ChangeTileColor, so UndoLastAction can restore them.
                lastChangedColor = Grid.GetTilesId(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY);
                lastChangedPosition = new GameGrid.Point(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY);

                Grid.ChangeTileColor(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY, newColor);
                ++hiddenCd;
                HideMushroom(true);
            }
        } else if (hiddenCd >= MAX_HIDDEN_COUNTDOWN) {
            // If no free cell is found, hiddenCd stays at its maximum and the move is retried on
            // the next turn.
            if (ChooseNewPosition()) {
                hiddenCd = HIDDEN_COUNTDOWN_RESET_VALUE;
                MoveEnemy();
                HideMushroom(false);
            }
        } else {
            ++hiddenCd;
        }
    }

    private void HideMushroom(bool hide) {
        GO.SetActive(!hide);
    }

    /// <summary>
    /// Picks a random cell whose current and initial tiles are empty, holds no enemy and differs
    /// from the enemy's own cell; after 100 failed draws it scans row by row. Returns false when
    /// none qualifies, and the coordinates are then left as they were.
    /// </summary>
    private bool ChooseNewPosition() {
        int chosenX, chosenY;  //where hole is located
        bool isPositionFound = false;
        int cnt = 0;
        while (true) {
            chosenX = generator.Next(Map.width);
            chosenY = generator.Next(Map.height);
            var isSpriteLocation = (chosenX == Map.enemies[enemyIndex].X) && (chosenY == Map.enemies[enemyIndex].Y);
            // Tile checks use the flipped row Map.height - y - 1, while the enemy check and the
            // stored Y use the unflipped row; with a height of 8, y 0 checks tile row 7.
            isPositionFound = Grid.AreCurrentAndInitialTilesEmpty(chosenX, (Map.height - chosenY - 1))
                && (!Grid.IsTileHasEnemy(chosenX, chosenY)) && (!isSpriteLocation);
            if (isPositionFound) {
                break;
            } else {
                ++cnt;
                // On the 101st miss it falls back to a row-by-row scan, and the outer loop ends
                // after that scan whether or not a cell was found.
                if (cnt > MAX_RANDOM_ATTEMPTS) {
                    for (int j = 0; j < Map.height; ++j) {
                        for (int k = 0; k < Map.width; ++k) {
                            isSpriteLocation = (k == Map.enemies[enemyIndex].X) && (j == Map.enemies[enemyIndex].Y);
                            isPositionFound = Grid.AreCurrentAndInitialTilesEmpty(k, (Map.height - j - 1))
                                && (!Grid.IsTileHasEnemy(k, j)) && (!isSpriteLocation);
                            if (isPositionFound) {
                                chosenX = k;
                                chosenY = j;
                                break;
                            }
                        }
                        if (isPositionFound) {
                            break;
                        }
                    }
                    break;
                }
            }
        }
        if (isPositionFound) {
            Map.enemies[enemyIndex].X = chosenX;
            Map.enemies[enemyIndex].Y = chosenY;
        }
        return isPositionFound;
    }

    private void MoveEnemy() {
        // Places the sprite at the cell's tile position, looked up with ReverseY, at the line
        // effects' depth.
        Vector3 pos = Grid.GetTilesPosition(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY);
        pos.z = LineAnimationController.DEPTH;
        GO.transform.localPosition = pos;
    }

    /// <summary>
    /// Copies state for undo. The enemy is restored from a copy of the source's snapshot, taken on
    /// first use, and then snapshotted again for this event.
    /// </summary>
    public override void ApplyState(GridEvent source) {
        MushroomEvent src = (MushroomEvent)source;
        actionsList = src.actionsList;
        CurrentCountDown = src.CurrentCountDown;
        Destroyed = src.Destroyed;
        enemyIndex = src.enemyIndex;
        generator = src.generator;
        Grid = src.Grid;
        hiddenCd = src.hiddenCd;
        IsCyclicEvent = src.IsCyclicEvent;
        Map = src.Map;
        StartCountDown = src.StartCountDown;
        Id = src.Id;

        lastChangedColor = src.lastChangedColor;
        lastChangedPosition = src.lastChangedPosition;

        if (src.savedEnemyState == null) {
            src.SaveEnemy();
        }
        // The map gets a copy of the source's snapshot and this event keeps another, so later
        // moves change neither snapshot.
        Map.enemies[enemyIndex] = src.savedEnemyState;
        SaveEnemy();
        Map.enemies[enemyIndex] = savedEnemyState;
        SaveEnemy();
    }

    public override void ResetSavedData() {
        savedEnemyState = null;
    }

    private void SaveEnemy() {
        // Builds a new Enemy instead of keeping the map's reference, so later changes to the map
        // entry do not alter the snapshot.
        savedEnemyState = new Enemy();
        savedEnemyState.CellIndex = Map.enemies[enemyIndex].CellIndex;
        savedEnemyState.IsAlive = Map.enemies[enemyIndex].IsAlive;
        savedEnemyState.type = Map.enemies[enemyIndex].type;
        savedEnemyState.InitBounds(Map.width, Map.height);
        savedEnemyState.X = Map.enemies[enemyIndex].X;
        savedEnemyState.Y = Map.enemies[enemyIndex].Y;
    }

    public override void UpdateGoPosition() {
        // CreateGO also sets hiddenCd to 0, so a rebuilt mushroom is shown as visible.
        if (GO == null) {
            CreateGO();
        }
        MoveEnemy();
        HideMushroom(IsHidden());
    }

    protected override GridEvent GetEmptyEvent() {
        return new MushroomEvent();
    }

    public override void MoveEvent(int x, int y) {
        // Input stays disabled for the one-second move and comes back only when the tween
        // completes.
        InputManager.Instance.DisableInput();
        Map.enemies[enemyIndex].X = x;
        Map.enemies[enemyIndex].Y = y;
        Vector3 whereToMove = Grid.GetTilesPosition(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY);
        whereToMove.z = LineAnimationController.DEPTH;
        GO.transform.DOLocalMove(whereToMove, 1.0f).OnComplete(() => {
            InputManager.Instance.EnableInput();
        });
    }

    public override GameGrid.Point GetCoords() {
        // Returns the unflipped Y, unlike the tile lookups, which use ReverseY.
        return new GameGrid.Point(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].Y);
    }

    public override void UndoLastAction() {
        // Restores the painted tile only while the mushroom is visible. The record is cleared
        // afterwards, so a second undo does nothing.
        if (hiddenCd == HIDDEN_COUNTDOWN_RESET_VALUE) {
            if (lastChangedPosition != null) {
                Grid.ChangeTileColor(lastChangedPosition.X, lastChangedPosition.Y, lastChangedColor);
                lastChangedPosition = null;
                lastChangedColor = -1;
            }
        }
    }

    public override void UpdateUndoInfo(GridEvent gEvent) {
        // Copies only the undo record; gEvent is expected to be a MushroomEvent.
        lastChangedColor = (gEvent as MushroomEvent).lastChangedColor;
        lastChangedPosition = (gEvent as MushroomEvent).lastChangedPosition;
    }

    public override bool IsPlaceAlwaysNeeded() {
        return false;
    }

    public override void DestroyGridEvent() {
        // A destroyed mushroom no longer holds its cell.
        base.DestroyGridEvent();
        Map.enemies[enemyIndex].IsAlive = false;
    }
}
