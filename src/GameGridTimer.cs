/*
 * Keeps the list of grid events, advances them each move and records one turn of undo data.
 * DoCountDown snapshots each event into LastTurn before running it. RestoreLastTurn then matches
 * snapshots to live events by Id and rolls them back, and ClearLastTurn drops the record. Freezing
 * the timer skips countdowns. PrepareEventsStartPositions moves events that need a free tile,
 * trying random tiles and then a full scan, and destroys them when none qualifies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameGridTimer
{
    /// <summary>
    /// Random tries before GetNewEventsPos falls back to scanning every tile.
    /// </summary>
    private const int MAX_RANDOM_ATTEMPTS = 100;
    private List<GridEvent> eventsList;
    private bool isFrozen;

    public GameGridTimer()
    {
        eventsList = new List<GridEvent>();
        isFrozen = false;
        LastTurn = null;
    }

    public void AddEvent(GridEvent gridEvent)
    {
        eventsList.Add(gridEvent);
    }

    public bool HasEvents
    {
        get
        {
            return eventsList.Count > 0;
        }
    }

    public void DoCountDown(int moves = 1)
    {
        // A frozen timer or a non-positive move count leaves the events and the previous LastTurn
        // untouched.
        if (isFrozen || moves <= 0)
        {
            return;
        }

        InputManager.Instance.DisableInput();

        // Each call replaces the previous journal entry, so only one turn can be undone.
        LastTurn = new GridJournalElement(GameGrid.Instance.SavedMap);
        foreach (GridEvent ge in eventsList)
        {
            // Equivalent to "not finished or cyclic": finished one-shot events are neither saved
            // nor run.
            if (!ge.IsCountdownFinished || (ge.IsCountdownFinished && ge.IsCyclicEvent))
            {
                // The snapshot is taken before DoEvent changes the event; UpdateUndoInfo is then
                // called on the snapshot with the updated event.
                GridEvent savedGE = LastTurn.AddGridEvent(ge);
                ge.DoEvent(moves);
                savedGE.UpdateUndoInfo(ge);
            }
        }

        InputManager.Instance.EnableInput();
    }

    public void FreezeTimer(bool freeze = true)
    {
        isFrozen = freeze;
    }

    public bool ActivateAllOfActionType(GridEventActionType actionType)
    {
        bool result = false;
        foreach (GridEvent ge in eventsList)
        {
            if (ge.GetAction(actionType) != null && !ge.IsHidden())
            {
                ge.ActivateGameObjects();
                result = true;
            }
        }

        return result;
    }

    public bool HasEventsOfActionType(GridEventActionType actionType)
    {
        foreach (GridEvent ge in eventsList)
        {
            if (ge.Destroyed || ge.IsHidden())
            {
                continue;
            }
            if (ge.GetAction(actionType) != null)
            {
                return true;
            }
        }
        return false;
    }

    public void DeactivateAll()
    {
        foreach (GridEvent ge in eventsList)
        {
            ge.DeactivateGameObjects();
        }
    }

    public GridJournalElement LastTurn
    {
        get;
        private set;
    }

    public bool CanUndoTurn
    {
        get
        {
            // True after any counted turn until ClearLastTurn; RestoreLastTurn reads LastTurn
            // directly, so it must only be called while this is true.
            return !(LastTurn == null);
        }
    }

    public void RestoreLastTurn()
    {
        // Each snapshot is applied to the live event with the same Id, which then undoes its last
        // action and repositions its object. Snapshots with no live match are skipped.
        foreach (GridEvent ge in LastTurn.GetAllGridEvents())
        {
            foreach (GridEvent actualGe in eventsList)
            {
                if (ge.Id == actualGe.Id)
                {
                    actualGe.ApplyState(ge);
                    actualGe.UndoLastAction();
                    actualGe.UpdateGoPosition();
                }
            }
        }
    }

    public void ClearLastTurn()
    {
        LastTurn = null;
    }

    // if direction > 0 - move right, else move left
    public void ShiftHorizontalEvents(int line, int direction)
    {
        foreach (GridEvent ge in eventsList)
        {
            if (ge.Destroyed)
            {
                continue;
            }

            // Only live events whose Y equals line move, each by direction columns.
            GameGrid.Point gridEventPos = ge.GetCoords();

            if (gridEventPos.Y == line)
            {
                ge.MoveEvent(gridEventPos.X + direction, gridEventPos.Y);
            }
        }
    }

    public void PrepareEventsStartPositions()
    {
        foreach (GridEvent ge in eventsList)
        {
            if (ge.IsPlaceAlwaysNeeded())
            {
                GameGrid.Point pos = GetNewEventsPos(ge.GetCoords());
                // When no tile qualifies anywhere, the event is destroyed.
                if (pos == null)
                {
                    ge.DestroyGridEvent();
                }
                else
                {
                    ge.MoveEvent(pos.X, pos.Y);
                }
            }
        }
    }

    private GameGrid.Point GetNewEventsPos(GameGrid.Point initPos)
    {
        // Tile queries use the flipped row Height - Y - 1, while the enemy check uses y as is. The
        // initial position is kept if its tile is empty.
        if (GameGrid.Instance.IsTileEmpty(initPos.X, GameGrid.Instance.Height - initPos.Y - 1))
        {
            return initPos;
        }
        else
        {
            GameGrid.Point pos = null;
            System.Random rand = new System.Random();
            int x, y;
            bool suitable = false;
            int attempts = 0;

            while (true)
            {
                x = rand.Next(GameGrid.Instance.Width);
                y = rand.Next(GameGrid.Instance.Height);

                bool isInitialPos = x == initPos.X && y == initPos.Y;

                suitable = GameGrid.Instance.AreCurrentAndInitialTilesEmpty(x, GameGrid.Instance.Height - y - 1)
                    && !GameGrid.Instance.IsTileHasEnemy(x, y) && !isInitialPos;

                if (suitable)
                {
                    break;
                }

                attempts++;
                // After 101 failed tries, tiles are scanned row by row from j = 0 and the first
                // that qualifies is taken; the outer loop ends whether or not one was found.
                if (attempts > MAX_RANDOM_ATTEMPTS)
                {
                    for (int j = 0; j < GameGrid.Instance.Height; j++)
                    {
                        for (int i = 0; i < GameGrid.Instance.Width; i++)
                        {
                            isInitialPos = i == initPos.X && j == initPos.Y;
                            suitable = GameGrid.Instance.AreCurrentAndInitialTilesEmpty(i, GameGrid.Instance.Height - j - 1)
                                && !GameGrid.Instance.IsTileHasEnemy(i, j) && !isInitialPos;
                            if (suitable)
                            {
                                x = i;
                                y = j;
                                break;
                            }
                        }
                        if (suitable)
                        {
                            break;
                        }
                    }
                    break;
                }
            }

            // A null result means no tile qualified.
            if (suitable)
            {
                pos = new GameGrid.Point(x, y);
            }
            return pos;
        }
    }
}
