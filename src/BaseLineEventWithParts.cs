/*
 * A grid event that covers a whole row or column with one prefab instance per cell. cellIndex
 * chooses the line: values below Map.height are taken as a column x, and larger ones give row
 * cellIndex - Map.height. The parts are created under the grid's tiles parent, each part's
 * controller is pointed back at this event, and every action gets the parts array as its parents.
 * The event has no move or per-turn behaviour of its own; its methods lock, unlock, rebuild or
 * drop the parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseLineEventWithParts : GridEvent
{
    protected int cellIndex = 0;
    protected GameObject[] lineObjects;
    protected int[] x, y;
    protected GameObject mainPrefab;

    public BaseLineEventWithParts(GameObject prefabHorizontal, GameObject prefabVertical, List<ActionWithGridEvent> actions,
        GameGrid grid, GameMap map, int cellIndex)
    {
        actionsList = actions;
        Grid = grid;
        Map = map;
        this.cellIndex = cellIndex;


        // One entry per part: a row has width parts, a column height parts.
        x = new int[IsHorizontal ? map.width : map.height];
        y = new int[x.Length];

        mainPrefab = (IsHorizontal) ? prefabHorizontal : prefabVertical;

        // This must run after Map, Grid and cellIndex are set, because IsHorizontal and the part
        // positions read them.
        CreateLineObjects();
    }

    protected BaseLineEventWithParts()
    {

    }

    private void CreateLineObjects()
    {
        lineObjects = new GameObject[(IsHorizontal) ? Map.width : Map.height];
        Transform parent = Grid.GetTilesParent();

        for(int i=0;i< lineObjects.Length;++i)
        {
            CreateSingleLineObject(i, parent);
        }

        foreach (ActionWithGridEvent action in actionsList)
        {
            action.SetParents(lineObjects);
        }

        AdditionalInitializationsDuringCreate();
    }

    protected virtual void AdditionalInitializationsDuringCreate()
    {

    }

    private void CreateSingleLineObject(int pos, Transform parent)
    {
        // Example with Map.height 5: cellIndex 7 makes the line a row, so part pos gets x = pos
        // and y = 2. cellIndex 3 makes it column 3, so each part gets y = pos.
        x[pos] = (IsHorizontal) ? pos : cellIndex;
        y[pos] = (IsHorizontal) ? cellIndex - Map.height : pos;

        lineObjects[pos] = Object.Instantiate(mainPrefab, parent);
        lineObjects[pos].GetComponent<GridEventController>().Logic = this;

        lineObjects[pos].transform.localScale = Grid.GetTilesScale() * SCALE_MULTIPLIER;
        // The grid position uses the flipped row Map.height - y - 1, so on a map 5 high, y 2 lands
        // on tile row 2 and y 0 lands on row 4.
        lineObjects[pos].transform.localPosition = Grid.GetTilesPosition(x[pos], Map.height - y[pos] - 1);
    }

    protected override void DoEventImpl()
    {
        throw new System.NotSupportedException();
    }

    public bool IsHorizontal
    {
        get { return cellIndex >= Map.height; }
    }

    /// <summary>
    /// Destroys every part still there, even when the first one is already gone, then drops the
    /// array.
    /// </summary>
    public override void DestroyGridEvent()
    {
        for(int i=0;i< lineObjects.Length;++i)
        {
            if(lineObjects[i] != null)
            {
                Object.Destroy(lineObjects[i]);
            }
            lineObjects[i] = null;
        }

        lineObjects = null;

        IsCyclicEvent = false;
        CurrentCountDown = 0;

        Destroyed = true;
    }

    public override void ActivateGameObjects()
    {
        // Both this method and DeactivateGameObjects skip a dropped array or destroyed parts, so
        // they can be called after DestroyGridEvent.
        if (lineObjects != null)
        {
            for (int i = 0; i < lineObjects.Length; ++i)
            {
                if (lineObjects[i] != null)
                {
                    lineObjects[i].GetComponent<GridEventController>().Locked = false;
                }
            }
        }
    }

    public override void DeactivateGameObjects()
    {
        if (lineObjects != null)
        {
            for (int i = 0; i < lineObjects.Length; ++i)
            {
                if (lineObjects[i] != null)
                {
                    lineObjects[i].GetComponent<GridEventController>().Locked = true;
                }
            }
        }
    }

    public override void ApplyState(GridEvent source)
    {
        BaseLineEventWithParts castedSource = (BaseLineEventWithParts)source;

        // Fields are copied by reference. This event and the source then share the actions list
        // and the lineObjects, x and y arrays, so destroying parts through one nulls the entries
        // seen by the other. A source of any other type makes the cast throw.
        actionsList = castedSource.actionsList;
        cellIndex = castedSource.cellIndex;
        mainPrefab = castedSource.mainPrefab;
        CurrentCountDown = castedSource.CurrentCountDown;
        Destroyed = castedSource.Destroyed;
        Grid = castedSource.Grid;
        IsCyclicEvent = castedSource.IsCyclicEvent;
        lineObjects = castedSource.lineObjects;
        Map = castedSource.Map;
        StartCountDown = castedSource.StartCountDown;
        x = castedSource.x;
        y = castedSource.y;
        Id = castedSource.Id;
    }

    public override void UpdateGoPosition()
    {
        // After DestroyGridEvent the array is null, so the whole line is rebuilt and the actions
        // get the new parents. Otherwise only missing parts are recreated, and parts that still
        // exist are not moved.
        if (lineObjects == null)
        {
            CreateLineObjects();
        }

        Transform parent = Grid.GetTilesParent();

        for (int i = 0; i < lineObjects.Length; ++i)
        {
            if (lineObjects[i] == null)
            {
                CreateSingleLineObject(i, parent);
            }
        }
    }

    public override void ResetSavedData()
    {
    }

    protected override GridEvent GetEmptyEvent()
    {
        // Returns a blank instance with no map, grid or parts; ApplyState is what fills it.
        return new BaseLineEventWithParts();
    }

    public override void MoveEvent(int x, int y)
    {
        //nothing to move here. It is a line. Method must not be called.
    }

    public override GameGrid.Point GetCoords()
    {
        // For a row this gives (0, row); for a column it gives (column, 0).
        return new GameGrid.Point(x[0], y[0]);
    }

    public override void UndoLastAction()
    {
    }

    public override void UpdateUndoInfo(GridEvent gEvent)
    {
    }

    public override bool IsPlaceAlwaysNeeded()
    {
        return false;
    }

    public override bool IsHidden()
    {
        return false;
    }
}
