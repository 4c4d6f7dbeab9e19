/*
 * A grid enemy that moves one cell per turn in a random direction on a map whose edges wrap, shown
 * by one game object tweened to the new tile. Every position change goes through the same steps:
 * release the enemy's row and column in the grid's BlockList, update X and Y in Map.enemies,
 * register the new row and column, then tween. ApplyState, SaveEnemy and ResetSavedData keep a
 * copy of the enemy record so a state can be restored. Input is disabled while a move tween runs.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FishEvent : GridEvent
{
    private const int INITIAL_COUNTDOWN = 1;

    protected System.Random generator;

    /// <summary>
    /// Index into Map.enemies; the record there holds the live position and the alive flag.
    /// </summary>
    protected int enemyIndex;

    protected GameObject mainPrefab;
    protected float movementDuration = 1.0f;
    protected float rotationDuration = 0.1f;

    /// <summary>
    /// Copy of the enemy record taken by SaveEnemy; null until the first save or after
    /// ResetSavedData.
    /// </summary>
    protected Enemy savedEnemyState = null;

    public FishEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex)
    {
        actionsList = actions;
        Grid = grid;
        Map = map;
        mainPrefab = prefab;
        StartCountDown = INITIAL_COUNTDOWN;
        CurrentCountDown = StartCountDown;
        IsCyclicEvent = true;
        this.enemyIndex = enemyIndex;
        // The start position is set before CreateGO, which registers blocks at it. ForceGOPosition
        // then places the object there without a tween.
        map.enemies[enemyIndex].InitStartXY(map.width, map.height);

        generator = new System.Random();

        CreateGO();
        ForceGOPosition();
    }

    protected FishEvent()
    {

    }

    private void CreateGO()
    {
        GO = GameObject.Instantiate(mainPrefab, Grid.GetTilesParent());
        GO.transform.localScale = Grid.GetTilesScale() * SCALE_MULTIPLIER;

        // Creating the object also marks the record alive and registers its row and column, so a
        // rebuild through UpdateGoPosition revives the enemy.
        Map.enemies[enemyIndex].IsAlive = true;

        Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, true);
        Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, true);

        GameObject[] parents = { GO };
        foreach (ActionWithGridEvent action in actionsList)
        {
            action.SetParents(parents);
        }
    }

    protected override void DoEventImpl()
    {
        int newX = 0;
        int newY = 0;

        bool[] wasCheckedBefore = new bool[Enum.GetNames(typeof(MoveEnum)).Length];

        for (int i = 0; i < wasCheckedBefore.Length; ++i)
        {
            wasCheckedBefore[i] = false;
        }

        // Random draws use Next(0, Length - 1), whose upper bound is exclusive, so the last
        // MoveEnum value is never drawn. Once Length - 1 distinct directions have all failed, the
        // fish is destroyed.
        int maxAmountOfWaysDone = wasCheckedBefore.Length - 1;

        Vector3 lookScale = GO.transform.localScale;

        while (true)
        {
            newX = Map.enemies[enemyIndex].X;
            newY = Map.enemies[enemyIndex].Y;

            // Draws may repeat. A repeated draw re-tests the same cell until an untried direction
            // comes up.
            MoveEnum direction = (MoveEnum) (generator.Next(0, wasCheckedBefore.Length - 1));
            wasCheckedBefore[(int)direction] = true;

            switch (direction)
            {
                case MoveEnum.Up:
                    // Moves wrap at the edges: on a map 5 high, Up from y 4 gives 0, and Down from
                    // y 0 gives 4.
                    newY = newY == Map.height - 1 ? 0 : newY + 1;
                    break;

                case MoveEnum.Down:
                    newY = newY == 0 ? Map.height - 1 : newY - 1;
                    break;

                case MoveEnum.Right:
                    newX = newX == Map.width - 1 ? 0 : newX + 1;
                    break;

                case MoveEnum.Left:
                    newX = newX == 0 ? Map.width - 1 : newX - 1;
                    break;

                default:
                    // Any other drawn value ends the turn without moving.
                    return;
            }

            lookScale = GetLookAtMoveDirection(direction, newX, lookScale);

            // The tile check takes the flipped row Map.height - 1 - newY, while the enemy check
            // takes the map y.
            if (Grid.AreCurrentAndInitialTilesEmpty(newX, Map.height - 1 - newY) && !Grid.IsTileHasEnemy(newX, newY))
            {
                break;
            }
            else
            {
                int ways = 0;
                for (int i = 0; i < wasCheckedBefore.Length; ++i)
                {
                    if (wasCheckedBefore[i]) ways += 1;
                }
                if (maxAmountOfWaysDone == ways)
                {
                    DestroyGridEvent();
                    return;
                }
            }        
        }

        // The old row and column are released before X and Y change, so the counts in BlockList
        // stay balanced.
        Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, false);
        Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, false);

        Map.enemies[enemyIndex].X = newX;
        Map.enemies[enemyIndex].Y = newY;

        Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, true);
        Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, true);

        MoveEnemy(lookScale);
    }

    private Vector3 GetLookAtMoveDirection(MoveEnum newDirection, int newX, Vector3 oldLookDirection)
    {
        // Only the sign of x changes. A plain left move makes it positive and a right move makes
        // it negative, a move that wraps around the edge flips that choice, and up and down keep
        // the old scale. Example: on a map wider than 4, x -2 moving left to column 3 becomes 2.
        Vector3 result = oldLookDirection;
        switch (newDirection)
        {
            case MoveEnum.Left:
                {
                    if(newX == Map.width-1)
                    {
                        result.x = (result.x > 0) ? result.x * -1f : result.x;
                    }
                    else
                    {
                        result.x = (result.x > 0) ? result.x : result.x * -1f;
                    }

                    break;
                }
            case MoveEnum.Right:
                {
                    if(newX == 0)
                    {
                        result.x = (result.x > 0) ? result.x : result.x * -1f;
                    } 
                    else
                    {
                        result.x = (result.x > 0) ? result.x * -1f : result.x;
                    }

                    break;
                }
            default:
                break;
        }

        return result;
    }

    private void MoveEnemy(Vector3 newScale)
    {
        InputManager.Instance.DisableInput();

        OnMoveSfx();

        // The target comes from the already updated enemy record, with z fixed to DEPTH.
        Vector3 whereTo = Grid.GetTilesPosition(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY);
        whereTo.z = DEPTH;

        GO.transform.DOScale(newScale, rotationDuration);
        // Input is turned back on only when the position tween completes, after the subclass
        // callback has run.
        GO.transform.DOLocalMove(whereTo, movementDuration).OnComplete(() => {
            OnMoveCompletedCallback();
            InputManager.Instance.EnableInput();
        });
    }

    protected virtual void OnMoveSfx()
    {
        SFX.WaterEnemyMoving();
    }

    protected virtual void OnMoveCompletedCallback()
    {

    }

    public override void DestroyGridEvent()
    {
        base.DestroyGridEvent();
        // The release uses the enemy's current position, which matches the last registration made
        // by a move or by CreateGO.
        Map.enemies[enemyIndex].IsAlive = false;
        Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, false);
        Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, false);

        DeathAnimation();
    }

    protected virtual void DeathAnimation()
    {
    }

    /// <summary>
    /// Copies fields by reference, including the random generator and actions list, but the enemy
    /// record is replaced by a copy of the saved one.
    /// </summary>
    public override void ApplyState(GridEvent source)
    {
        FishEvent castedSource = (FishEvent)source;

        CurrentCountDown = castedSource.CurrentCountDown;
        enemyIndex = castedSource.enemyIndex;
        generator = castedSource.generator;
        movementDuration = castedSource.movementDuration;
        rotationDuration = castedSource.rotationDuration;
        actionsList = castedSource.actionsList;
        Destroyed = castedSource.Destroyed;
        mainPrefab = castedSource.mainPrefab;
        Grid = castedSource.Grid;
        IsCyclicEvent = castedSource.IsCyclicEvent;
        Map = castedSource.Map;
        StartCountDown = castedSource.StartCountDown;
        Id = castedSource.Id;

        // A source without a snapshot takes one now from its own map record, so there is always a
        // record to copy from.
        if (castedSource.savedEnemyState == null)
        {
            castedSource.SaveEnemy();
        }

        // GO is not copied, so a blank event from GetEmptyEvent touches no blocks here; its
        // CreateGO registers them later. A live event releases its current cells before the record
        // is replaced, and registers the restored cells below.
        if(Map.enemies[enemyIndex].IsAlive && GO != null)
        {
            Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, false);
            Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, false);
        }

        // The map gets a copy of the source's snapshot and this event keeps another, so later
        // moves change neither snapshot.
        Map.enemies[enemyIndex] = castedSource.savedEnemyState;
        SaveEnemy();
        Map.enemies[enemyIndex] = savedEnemyState;
        SaveEnemy();

        if(Map.enemies[enemyIndex].IsAlive && GO != null)
        {
            Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, true);
            Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, true);
        }
    }

    private void SaveEnemy()
    {
        // A new object is made each time, so later moves of the map record leave the snapshot
        // unchanged.
        savedEnemyState = new Enemy();
        savedEnemyState.CellIndex = Map.enemies[enemyIndex].CellIndex;
        savedEnemyState.IsAlive = Map.enemies[enemyIndex].IsAlive;
        savedEnemyState.type = Map.enemies[enemyIndex].type;
        savedEnemyState.InitBounds(Map.width, Map.height);
        savedEnemyState.X = Map.enemies[enemyIndex].X;
        savedEnemyState.Y = Map.enemies[enemyIndex].Y;
    }

    public override void ResetSavedData()
    {
        // The next ApplyState that reads this event as its source takes a fresh snapshot.
        savedEnemyState = null;
    }

    public override void UpdateGoPosition()
    {
        if (GO == null)
        {
            CreateGO();
        }

        ForceGOPosition();
    }

    private void ForceGOPosition()
    {
        Vector3 whereTo = Grid.GetTilesPosition(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].ReverseY);
        whereTo.z = DEPTH;

        // Sets the position directly, with no tween and no change of facing.
        GO.transform.localPosition = whereTo;
    }

    protected override GridEvent GetEmptyEvent()
    {
        return new FishEvent();
    }

    public override void MoveEvent(int x, int y)
    {
        // Each axis wraps by one step only: on a map 6 wide, x 6 becomes 0 and x -1 becomes 5.
        if(x >= Map.width)
        {
            x = 0;
        }
        else if (x < 0)
        {
            x = Map.width - 1;
        }

        if (y >= Map.height)
        {
            y = 0;
        }
        else if (y < 0)
        {
            y = Map.height - 1;
        }

        // A cell held by an enemy is taken: a row shift moves every enemy of the row in turn, and
        // the start-position push lands on the fish's own cell.
        if (!Grid.AreCurrentAndInitialTilesEmpty(x, Map.height - y - 1) && !Grid.IsTileHasEnemy(x, y))
        {//Original position have no tile anymore. You are dead.
            DestroyGridEvent();
        }
        else
        {
            // The current scale is reused, so a pushed fish keeps facing the same way.
            Vector3 scale = GO.transform.localScale;
            Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, false);
            Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, false);

            Map.enemies[enemyIndex].X = x;
            Map.enemies[enemyIndex].Y = y;

            Grid.blockLst.SetRowBlockedStatus(Map.enemies[enemyIndex].ReverseY, true);
            Grid.blockLst.SetColBlockedStatus(Map.enemies[enemyIndex].X, true);

            MoveEnemy(scale);
        }
    }

    public override GameGrid.Point GetCoords()
    {
        // Returns map coordinates, not the flipped tile row.
        return new GameGrid.Point(Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].Y);
    }

    public override void UndoLastAction()
    {
    }

    public override void UpdateUndoInfo(GridEvent gEvent)
    {
    }

    public override bool IsPlaceAlwaysNeeded()
    {
        return true;
    }

    public override bool IsHidden()
    {
        return false;
    }
}
