/*
 * Turns a row or column of the grid into blocked ice made of parts, and unblocks the line once
 * every part has melted. The line is blocked on creation and unblocked in DestroyGridEvent. With a
 * cyclic countdown of one, the base DoEvent runs DoEventImpl once per move. If the grid's last
 * lock crossed this line, ShakeIce lowers that part's counter and drives its
 * FrozenLineEventController. ApplyState and UpdateGoPosition rebuild the counters and visuals
 * after an undo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class FrozenLineEvent : BaseLineEventWithParts
{
    private const int INITIAL_COUNTDOWN = 1;
    /// <summary>
    /// Number of hits each part takes before it melts.
    /// </summary>
    private const int SINGLE_EVENT_INITIAL_COUNTDOWN = 3;

    /// <summary>
    /// One counter per element of lineObjects, using the same index; zero or less means that part
    /// has melted.
    /// </summary>
    private int[] eventCountDown;
    protected System.Random generator;

    public FrozenLineEvent(GameObject prefab, List<ActionWithGridEvent> actions, GameGrid grid, GameMap map, int cellIndex)
        : base(prefab, prefab, actions, grid, map, cellIndex)
    {
        StartCountDown = INITIAL_COUNTDOWN;
        CurrentCountDown = StartCountDown;

        IsCyclicEvent = true;

        generator = new System.Random();

        eventCountDown = new int[lineObjects.Length];

        for (int i = 0; i < eventCountDown.Length; i++)
        {
            eventCountDown[i] = SINGLE_EVENT_INITIAL_COUNTDOWN;
            UpdateIceTimer(i);
        }


    }

    protected FrozenLineEvent() : base()
    {

    }

    /// <summary>
    /// Rows are flipped: with map height 8 and y[0] of 2, row 8 - 1 - 2 = 5 is blocked. Columns use
    /// x[0] as is.
    /// </summary>
    protected void SetBlockedStatus(bool isBlocked)
    {
        if (IsHorizontal)
        {
            Grid.blockLst.SetRowBlockedStatus(Map.height - 1 - y[0], isBlocked);
        }
        else
        {
            Grid.blockLst.SetColBlockedStatus(x[0], isBlocked);
        }
    }

    protected override void DoEventImpl()
    {
        if (Grid.IsCompleted())
        {
            return;
        }

        // Only a lock along the same axis hits this line. A horizontal line uses the locked X as
        // the part index; a vertical one uses the locked Y, flipped as in SetBlockedStatus.
        if (IsHorizontal && Grid.LastLockedWasX)
        {
            ShakeIce(Grid.LastLockedX);
        }
        else if (!IsHorizontal && !Grid.LastLockedWasX)
        {
            ShakeIce(Map.height - 1 - Grid.LastLockedY);
        }

        int result = 0;
        for (int i = 0; i < eventCountDown.Length; i++)
        {
            if (eventCountDown[i] <= 0)
            {
                result++;
            }
        }

        // When every part is melted the event destroys itself, which also unblocks the line.
        if (result == eventCountDown.Length)
        {
            DestroyGridEvent();
        }
    }

    protected override void AdditionalInitializationsDuringCreate()
    {
        SetBlockedStatus(true);
    }

    public override void DestroyGridEvent()
    {
        base.DestroyGridEvent();
        SetBlockedStatus(false);
    }

    private void ShakeIce(int pos)
    {
        // The sound plays on every hit, even when this part has already melted and nothing else
        // changes.
        SFX.IceCrashing();

        if (eventCountDown[pos] <= 0)
        {
            return;
        }

        eventCountDown[pos]--;
        
        lineObjects[pos].GetComponent<FrozenLineEventController>().ShakeIce();
        UpdateIceTimer(pos);

        if (eventCountDown[pos] == 0)
        {
            lineObjects[pos].GetComponent<FrozenLineEventController>().IceMelting();
        }
    }

    private void UpdateIceTimer(int pos)
    {
        lineObjects[pos].GetComponent<FrozenLineEventController>().SetNumber(eventCountDown[pos]);
        // Ice is shown at count 1, so it first appears on the hit that takes a part from 2 to 1.
        if (eventCountDown[pos] == 1)
        {
            lineObjects[pos].GetComponent<FrozenLineEventController>().ShowIce();
        }
    }

    public override void ApplyState(GridEvent source)
    {
        // Destroyed is read before the base restore, because an undo that revives a destroyed line
        // must block it again.
        bool prevDestroy = Destroyed;
        base.ApplyState(source);

        if (prevDestroy && !Destroyed)
        {
            SetBlockedStatus(true);
        }

        FrozenLineEvent s = source as FrozenLineEvent;

        // Counters are copied into a new array, so later hits on this event leave the source
        // untouched.
        eventCountDown = new int[s.eventCountDown.Length];
        for (int i = 0; i < eventCountDown.Length; i++)
        {
            eventCountDown[i] = s.eventCountDown[i];
        }

    }

    public override void UpdateGoPosition()
    {
        base.UpdateGoPosition();
        for (int i = 0; i < eventCountDown.Length; i++)
        {
            UpdateIceTimer(i);
            // Melted parts hide their ice at once, without the melting animation.
            if (eventCountDown[i] == 0)
            {
                lineObjects[i].GetComponent<FrozenLineEventController>().IceMelting(false);
            }
        }
    }

    protected override GridEvent GetEmptyEvent()
    {
        return new FrozenLineEvent();
    }



}
