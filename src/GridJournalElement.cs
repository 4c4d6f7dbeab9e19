/*
 * Holds one turn of undo data: a tile map and data-only copies of events.
 */
using System.Collections.Generic;

public class GridJournalElement
{
    public GridJournalElement(TileView[,] tilesMap)
    {
        TilesMap = tilesMap;
        GridEvents = new List<GridEvent>();
    }

    public TileView[,] TilesMap
    {
        get;
        private set;
    }

    private List<GridEvent> GridEvents
    {
        get;
        set;
    }

    public GridEvent AddGridEvent(GridEvent gEvent)
    {
        // Saved data is reset on the live event before and after cloning. The copy is returned so
        // the caller can update its undo info.
        gEvent.ResetSavedData();
        GridEvent copy = gEvent.CloneOnlyData();
        GridEvents.Add(copy);
        gEvent.ResetSavedData();
        return copy;
    }

    public System.Collections.IEnumerable GetAllGridEvents()
    {
        return GridEvents;
    }


}
