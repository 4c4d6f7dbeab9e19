/*
 * A cyclic grid event for a wolf that switches between hidden and shown each time it fires. When
 * it appears, it jumps to a random free tile and blocks that tile's grid row and column; when it
 * hides, the same row and column are released. A move can push a shown wolf to a neighbouring
 * tile, with wrapping at the edges. ApplyState copies state from another event, restores the
 * enemy's position through separate snapshots and re-applies the blocks. The constructor needs the
 * enemy slot to exist in the map, because it sets the start position and then creates, places and
 * animates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class WolfEvent : GridEvent
{
    #region Constants
    private const int INITIAL_COUNTDOWN = 1;
    private const int MAX_RANDOM_ATTEMPTS = 100;
    private const int WOLF_DEPTH = 100;

    #endregion

    /// <summary>
    /// True while the wolf is visible and its row and column are blocked. DoEventImpl, MoveEvent
    /// and ApplyState change it.
    /// </summary>
    private bool shown;

	protected System.Random generator;
    protected int enemyIndex;

    protected GameObject mainPrefab;
    /// <summary>
    /// Snapshot used by ApplyState; null means no snapshot has been taken, and ResetSavedData
    /// clears it.
    /// </summary>
    protected Enemy savedEnemyState = null;

    public WolfEvent(GameObject prefab, 
        List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int enemyIndex)
    {
        actionsList = actions;
        this.Grid = grid;
        this.Map = map;
        this.StartCountDown = INITIAL_COUNTDOWN;
        this.CurrentCountDown = this.StartCountDown;
        this.IsCyclicEvent = true;
        
        this.enemyIndex = enemyIndex;
        mainPrefab = prefab;

        Map.enemies [enemyIndex] = Map.enemies [enemyIndex];
        Map.enemies [enemyIndex].InitStartXY (Map.width, Map.height);

        this.generator = new System.Random ();

        // The object must exist before MoveEnemy and PlayAnimation, which both read GO. CreateGO
        // leaves shown false, so the first animation is played for a hidden wolf.
        CreateGO ();
        MoveEnemy ();
        PlayAnimation ();
    }

    protected WolfEvent ()
    {
    }

    private void CreateGO ()
    {
        GO = MonoBehaviour.Instantiate (mainPrefab, Grid.GetTilesParent());
        Map.enemies [enemyIndex].IsAlive = true;
        shown = false;

        GO.transform.localScale = Grid.GetTilesScale() * SCALE_MULTIPLIER;

        // Every action gets the new object as its parent, so they must be set again whenever GO is
        // rebuilt.
        var gos = new GameObject[] { GO };
        foreach (var a in actionsList) {
            a.SetParents (gos);
        }
    }

    protected override void DoEventImpl()
	{

        // Each firing flips visibility; a wolf that was hidden by a blocked move therefore
        // reappears on the next firing at a fresh tile.
        shown = !shown;

        if (shown) {
            bool foundFreeTile = ChooseNewPosition ();
            if (foundFreeTile) {
                MoveEnemy ();
                PlayAnimation ();
            } else {
                // With no free tile the wolf stays hidden, so nothing gets blocked or released.
                shown = false;
                return;
            }
        } else
        {
            PlayAnimation();
        }

        // ReverseY is the grid row for the enemy's map Y. Blocking follows shown, so appearing
        // blocks and hiding releases the row and column the wolf occupies.
        Grid.blockLst.SetRowBlockedStatus (Map.enemies [enemyIndex].ReverseY, shown);
        Grid.blockLst.SetColBlockedStatus (Map.enemies [enemyIndex].X, shown);
    }

    /// <summary>
    /// Tries up to 101 random tiles, then scans the whole board row by row. X and Y are written
    /// only when a free tile is found.
    /// </summary>
    private bool ChooseNewPosition()
    {
        bool foundFreeTile = false;
        int x, y;
        int attempts = 0;
        while (true) {
            x = generator.Next (Map.width);
            y = generator.Next (Map.height);
            var isCurrentTile = x == Map.enemies [enemyIndex].X && y == Map.enemies [enemyIndex].Y;
            // A tile qualifies when the grid tiles at the mirrored row are empty, the map tile has
            // no enemy and it is not the wolf's current tile. For example, on a height-6 map, map
            // row 1 is checked as grid row 4.
            foundFreeTile = Grid.AreCurrentAndInitialTilesEmpty (x, Map.height - y - 1) 
                && !Grid.IsTileHasEnemy (x, y)
                && !isCurrentTile;
            if (foundFreeTile) {
                break;
            }

            attempts++;
            // This becomes true on the 101st failed try. The fallback scan then takes the first
            // free tile in row order, starting at map row 0.
            if (attempts > MAX_RANDOM_ATTEMPTS) {
                for (int _y = 0; _y < Map.height; _y++) {
                    for (int _x = 0; _x < Map.width; _x++) {
                        isCurrentTile = _x == Map.enemies [enemyIndex].X && _y == Map.enemies [enemyIndex].Y;
                        foundFreeTile = Grid.AreCurrentAndInitialTilesEmpty (_x, Map.height - _y - 1) 
                            && !Grid.IsTileHasEnemy (_x, _y)
                            && !isCurrentTile;
                        if (foundFreeTile) {
                            x = _x;
                            y = _y;
                            break;
                        }
                    }
                    if (foundFreeTile) {
                        break;
                    }
                }

                // This break runs even when the scan finds nothing, so the method always returns
                // after the scan at the latest.
                break;
            }
        }
        if (foundFreeTile) {
            Map.enemies [enemyIndex].X = x;
            Map.enemies [enemyIndex].Y = y;
        }
        return foundFreeTile;
    }

    private void MoveEnemy()
    {
        Vector3 wolfMovement = Grid.GetTilesPosition(Map.enemies [enemyIndex].X, Map.enemies [enemyIndex].ReverseY);

        // Depth grows with the grid row; for example, ReverseY 2 gives z 300.
        wolfMovement.z = WOLF_DEPTH * (Map.enemies [enemyIndex].ReverseY + 1);

        GO.transform.localPosition = wolfMovement;
    }


    private void PlayAnimation(HiddenEnemyController.AfterAnimationAction callback = null)
    {
        var hc = GO.GetComponent<HiddenEnemyController> ();
        // The controller receives the inverse of shown, plus an optional callback.
        hc.PlayAnimation(!shown, callback);
    }


    #region Save/load
    public override void ApplyState(GridEvent source)
    {
        var wEvent = (WolfEvent)source;
        this.actionsList = wEvent.actionsList;
        this.CurrentCountDown = wEvent.CurrentCountDown;
        this.Destroyed = wEvent.Destroyed;
        this.enemyIndex = wEvent.enemyIndex;
        // The random generator object is shared with the source rather than recreated.
        this.generator = wEvent.generator;
        this.Grid = wEvent.Grid;
        this.IsCyclicEvent = wEvent.IsCyclicEvent;
        this.Map = wEvent.Map;
        this.StartCountDown = wEvent.StartCountDown;
        this.Id = wEvent.Id;
        // With no source snapshot, both events snapshot their current enemies, and no blocks are
        // changed.
        if (wEvent.savedEnemyState == null) {
            wEvent.SaveEnemy ();
            shown = wEvent.shown;
            SaveEnemy ();
        } else {
            // Blocks are released at the old position before the map entry is replaced, and set
            // again at the restored position afterwards, so they move with the wolf.
            if (shown) { //unblock if shown
                Grid.blockLst.SetRowBlockedStatus(Map.enemies [enemyIndex].ReverseY, false);
                Grid.blockLst.SetColBlockedStatus(Map.enemies [enemyIndex].X, false);
            }
            shown = wEvent.shown;
            // The map gets a copy of the source's snapshot and this event keeps another, so later
            // moves change neither snapshot.
            Map.enemies [enemyIndex] = wEvent.savedEnemyState;
            SaveEnemy ();
            Map.enemies [enemyIndex] = savedEnemyState;
            SaveEnemy ();
            if (shown) { //block if shown
                Grid.blockLst.SetRowBlockedStatus(Map.enemies [enemyIndex].ReverseY, shown);
                Grid.blockLst.SetColBlockedStatus(Map.enemies [enemyIndex].X, shown);
            }
        }
    }

    private void SaveEnemy()
    {
        // A new Enemy is built on every save, so an earlier snapshot is never altered by a later
        // one.
        savedEnemyState = new Enemy ();
        savedEnemyState.CellIndex = Map.enemies [enemyIndex].CellIndex;
        savedEnemyState.IsAlive = Map.enemies [enemyIndex].IsAlive;
        savedEnemyState.type = Map.enemies [enemyIndex].type;
        savedEnemyState.InitBounds (Map.width, Map.height);
        savedEnemyState.X = Map.enemies [enemyIndex].X;
        savedEnemyState.Y = Map.enemies [enemyIndex].Y;
    }

    public override void ResetSavedData()
    {
        savedEnemyState = null;
    }

    /// <summary>
    /// Rebuilds the object if it was destroyed, then puts back its position and visibility; the
    /// rebuild keeps the restored shown flag.
    /// </summary>
    public override void UpdateGoPosition()
    {
        // A destroyed object is rebuilt. CreateGO resets shown to false, so the value is saved and
        // put back.
        if (GO == null) {
            bool wasShown = shown;
            CreateGO ();
            shown = wasShown;
        }
        MoveEnemy ();
        PlayAnimation ();
    }
    #endregion

    protected override GridEvent GetEmptyEvent()
    {
        return new WolfEvent ();
    }

    #region Events functions
    public override void MoveEvent(int x, int y)
    {
        // A hidden wolf ignores moves. A shown wolf first releases its row and column.
        if (shown) {//move only when shown
            Grid.blockLst.SetRowBlockedStatus (Map.enemies [enemyIndex].ReverseY, !shown);//unblocking
            Grid.blockLst.SetColBlockedStatus (Map.enemies [enemyIndex].X, !shown);//unblocking
        } else {
            return;
        }
        // Any x at or past the width becomes 0, and any negative x becomes width-1; for example,
        // with width 5, 5 becomes 0 and -1 becomes 4. y wraps the same way.
        x = x >= Map.width ? 0 : x < 0 ? Map.width - 1 : x;
        y = y >= Map.height ? 0 : y < 0 ? Map.height - 1 : y;

        // If the target tile is occupied, the wolf hides where it stands, and its row and column
        // stay released.
        if (!Grid.AreCurrentAndInitialTilesEmpty (x, Map.height - y - 1) 
            || Grid.IsTileHasEnemy (x, y)) {//use default event, it blocks unwanted moving

			shown = false;
            PlayAnimation ();

        } else {//move event
            // Coordinates change at once, so GetCoords reports the new tile during the hide
            // animation. The object moves and the blocks are set only in the callback after that
            // animation.
            Map.enemies [enemyIndex].X = x;
            Map.enemies [enemyIndex].Y = y;
            //event doesn't change blocking row, otherwise it will change position after hiding
            shown = false;
            PlayAnimation (() => {
                MoveEnemy ();
                shown = true;
                Grid.blockLst.SetRowBlockedStatus (Map.enemies [enemyIndex].ReverseY, shown);//blocking
                Grid.blockLst.SetColBlockedStatus (Map.enemies [enemyIndex].X, shown);//blocking
                PlayAnimation();
            });
        }   
    }

    public override GameGrid.Point GetCoords()
    {
        // These are map coordinates; the grid row is ReverseY.
        return new GameGrid.Point (Map.enemies [enemyIndex].X, Map.enemies [enemyIndex].Y); 
    }

    public override void UndoLastAction()
    {

    }

    public override void UpdateUndoInfo(GridEvent gEvent)
    {
    }

    public override void DestroyGridEvent()
    {
        base.DestroyGridEvent();
        // The row and column are released whether or not the wolf is shown.
        Map.enemies [enemyIndex].IsAlive = false;
        Grid.blockLst.SetRowBlockedStatus (Map.enemies [enemyIndex].ReverseY, false);
        Grid.blockLst.SetColBlockedStatus (Map.enemies [enemyIndex].X, false);

        DeathAnimation ();
    }

    private void DeathAnimation ()
    {

    }
    #endregion

    public override bool IsPlaceAlwaysNeeded()
    {
        return false;
    }

	public override bool IsHidden()
	{
		// A wolf that hid because a move was blocked reports hidden until its next firing.
		return !shown;
	}
}
