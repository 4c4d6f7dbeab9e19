// GameGrid: the board of one level. It holds the TileViews, turns the player's drags into row and
// column moves that wrap around the edge, shuffles the board at the start, keeps the one-move undo
// snapshot and tells GameManager and the events when a move or the level is done.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The board: Width x Height tiles under PlayRoot, indexed by (column, tile row) with tile row 0 at
/// the bottom (map row 0 is the top, so tile row = Height - 1 - map row). Sits on the same
/// GameObject as GameManager.
/// </summary>
public class GameGrid : MonoBehaviour
{
    /// <summary>
    /// What the board tells its listeners through OnEventComplete.
    /// </summary>
    public enum EventType
    {
        SHUFFLE_START,
        SHUFFLE_FINISH,
        GAME_FINISH
    }

    /// <summary>
    /// A cell position; a reference type so "no position" is null.
    /// </summary>
    public class Point
    {
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
    }

    /// <summary>
    /// Chip colour of uncoloured maps, whose map values are not palette indexes.
    /// </summary>
    public static readonly Color32 BASE_CHIP_COLOR = new Color32(250, 190, 60, 255);

    /// <summary>
    /// The board's longer side, in PlayRoot units.
    /// </summary>
    private const float FIELD_SIZE_UNITS = 6f;
    /// <summary>
    /// ChipController.UpdateSize maps a view size of 45 to a scale of 1, so a chip is one cell wide.
    /// </summary>
    private const float VIEW_SIZE_PER_UNIT = 45f;
    /// <summary>
    /// How far (in cells) the pointer must travel before the drag picks its row or column.
    /// </summary>
    private const float DRAG_LOCK_CELLS = 0.25f;

    private static GameGrid _instance = null;

    public BlockList blockLst;

    private TileView[,] m_Tiles;
    private TileView[,] m_SavedTiles;
    private Transform m_TilesParent;
    private Vector3 m_RootOrigin;
    private int m_MovingTiles;
    private bool m_MovePending;
    private bool m_Shuffling;
    private bool m_Pressed;
    private bool m_Locked;
    private bool m_DragRow;
    private int m_DragLine;
    private float m_DragOffset;
    private Vector2 m_DragStart;
    private Point m_DragCell;
    private System.Random m_Random = new System.Random();

    public event Action OnMoveComplete;
    public event Action<EventType> OnEventComplete;
    public event Action<int, int> OnSmoothMoveComplete;

    public static GameGrid Instance
    {
        get { return _instance; }
    }

    public GameMap CurrentMap { get; private set; }
    public int Width { get; private set; }
    public int Height { get; private set; }
    /// <summary>
    /// Cell pitch in PlayRoot units.
    /// </summary>
    public float CellSizeUnits { get; private set; }
    /// <summary>
    /// Size handed to chips, masks and previews (45 = one unit).
    /// </summary>
    public float ViewCellSize { get; private set; }
    public int MovesSinceStart { get; set; }
    public bool DisabledControl { get; set; }
    /// <summary>
    /// True when the last move dragged a column (LastLockedX), false when it dragged a row
    /// (LastLockedY, a tile row).
    /// </summary>
    public bool LastLockedWasX { get; private set; }
    public int LastLockedX { get; private set; }
    public int LastLockedY { get; private set; }

    /// <summary>
    /// A new array of the tiles as they stood before the last move.
    /// </summary>
    public TileView[,] SavedMap
    {
        get { return (TileView[,])m_SavedTiles.Clone(); }
    }

    void Awake()
    {
        _instance = this;
        CurrentMap = GameData.Get().GetCurrentMap();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Builds the board for the map: one tile per cell (empty cells get id -1) and a fresh block
    /// list, centred on PlayRoot's starting place.
    /// </summary>
    public void init(GameMap map)
    {
        if (m_Tiles != null)
        {
            foreach (TileView old in m_Tiles)
            {
                Destroy(old.gameObject);
            }
        }
        else
        {
            m_RootOrigin = GetTilesParent().localPosition;
        }
        CurrentMap = map;
        Width = map.width;
        Height = map.height;
        blockLst = new BlockList(Width, Height);
        CellSizeUnits = FIELD_SIZE_UNITS / Mathf.Max(Width, Height);
        ViewCellSize = CellSizeUnits * VIEW_SIZE_PER_UNIT;
        Vector3 half = new Vector3((Width - 1) * CellSizeUnits, (Height - 1) * CellSizeUnits, 0f) / 2f;
        GetTilesParent().localPosition = m_RootOrigin - Vector3.Scale(half, GetTilesParent().localScale);
        m_MovingTiles = 0;
        m_MovePending = false;
        m_Pressed = false;
        m_Locked = false;
        MovesSinceStart = 0;
        m_Tiles = new TileView[Width, Height];
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                m_Tiles[x, y] = TileView.Create(new Vector2(x, y), this, TargetId(x, y), map.isColored ? map.palette : null);
            }
        }
        m_SavedTiles = (TileView[,])m_Tiles.Clone();
    }

    /// <summary>
    /// Mixes the board with random row and column shifts the player sees, never ending solved.
    /// </summary>
    public void startShuffle()
    {
        RaiseEvent(EventType.SHUFFLE_START);
        StartCoroutine(Shuffle());
    }

    private IEnumerator Shuffle()
    {
        m_Shuffling = true;
        TileView.SpeedMultiplier = RemoteConfig.Instance != null ? RemoteConfig.Instance.tilesSpeedMultiplier : Constants.kTilesSpeedMultiplier;
        int steps = 0;
        while (steps < Width + Height || IsCompleted())
        {
            bool row = Width > 1 && (Height == 1 || m_Random.Next(2) == 0);
            int length = row ? Width : Height;
            ShiftLine(row, m_Random.Next(row ? Height : Width), m_Random.Next(1, length), true);
            steps++;
            while (m_MovingTiles > 0)
            {
                yield return null;
            }
        }
        TileView.SpeedMultiplier = 1f;
        m_Shuffling = false;
        MovesSinceStart = 0;
        m_SavedTiles = (TileView[,])m_Tiles.Clone();
        PlayTilesAnimation();
        RaiseEvent(EventType.SHUFFLE_FINISH);
    }

    /// <summary>
    /// True while tiles glide, the shuffle runs or the player drags a line.
    /// </summary>
    public bool isInMove()
    {
        return m_MovingTiles > 0 || m_Shuffling || m_Locked;
    }

    public void beginTileMove()
    {
        m_MovingTiles++;
    }

    /// <summary>
    /// When the last tile of a player's move arrives, the move is done: OnMoveComplete, then
    /// GAME_FINISH if it completed the board.
    /// </summary>
    public void endTileMove()
    {
        m_MovingTiles--;
        if (m_MovingTiles == 0 && m_MovePending)
        {
            m_MovePending = false;
            PlayTilesAnimation();
            if (OnMoveComplete != null)
            {
                OnMoveComplete();
            }
            CheckGameFinish();
        }
    }

    void Update()
    {
        if (m_Tiles == null)
        {
            return;
        }
        if (DisabledControl || m_Shuffling || m_MovingTiles > 0)
        {
            if (DisabledControl)
            {
                ResetDragPos();
            }
            return;
        }
        if (!m_Pressed && !Input.GetMouseButtonDown(0))
        {
            return;
        }
        Vector2 pointer = PointerPosition();
        if (Input.GetMouseButtonDown(0))
        {
            m_DragCell = new Point(Mathf.RoundToInt(pointer.x / CellSizeUnits), Mathf.RoundToInt(pointer.y / CellSizeUnits));
            m_Pressed = m_DragCell.X >= 0 && m_DragCell.X < Width && m_DragCell.Y >= 0 && m_DragCell.Y < Height;
            m_Locked = false;
            m_DragStart = pointer;
        }
        if (m_Pressed)
        {
            FollowPointer(pointer - m_DragStart);
            if (m_Pressed && Input.GetMouseButtonUp(0))
            {
                EndDrag();
            }
        }
    }

    /// <summary>
    /// Picks the row or column once the pointer has travelled far enough (a blocked line refuses
    /// the drag), then lets the line follow the pointer, wrapping round the edge.
    /// </summary>
    private void FollowPointer(Vector2 delta)
    {
        if (!m_Locked)
        {
            if (delta.magnitude < CellSizeUnits * DRAG_LOCK_CELLS)
            {
                return;
            }
            m_DragRow = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y);
            m_DragLine = m_DragRow ? m_DragCell.Y : m_DragCell.X;
            if (m_DragRow ? blockLst.IsRowBlocked(m_DragLine) : blockLst.IsColBlocked(m_DragLine))
            {
                m_Pressed = false;
                return;
            }
            m_Locked = true;
        }
        m_DragOffset = m_DragRow ? delta.x : delta.y;
        int length = m_DragRow ? Width : Height;
        for (int i = 0; i < length; i++)
        {
            float shown = Mathf.Repeat(i * CellSizeUnits + m_DragOffset + CellSizeUnits / 2f, length * CellSizeUnits) - CellSizeUnits / 2f;
            float offset = shown - i * CellSizeUnits;
            LineTile(i).updateOffsetPosition(m_DragRow ? offset : 0f, m_DragRow ? 0f : offset);
        }
    }

    /// <summary>
    /// Snaps the dragged line by whole cells; a shift that changes the board is one move.
    /// </summary>
    private void EndDrag()
    {
        m_Pressed = false;
        if (!m_Locked)
        {
            return;
        }
        int length = m_DragRow ? Width : Height;
        int steps = Mathf.RoundToInt(m_DragOffset / CellSizeUnits) % length;
        if (steps == 0)
        {
            ResetDragPos();
            return;
        }
        m_Locked = false;
        m_SavedTiles = (TileView[,])m_Tiles.Clone();
        LastLockedWasX = !m_DragRow;
        if (m_DragRow)
        {
            LastLockedY = m_DragLine;
        }
        else
        {
            LastLockedX = m_DragLine;
        }
        MovesSinceStart++;
        m_MovePending = true;
        for (int i = 0; i < Mathf.Abs(steps); i++)
        {
            if (OnSmoothMoveComplete != null)
            {
                OnSmoothMoveComplete(m_DragRow ? Math.Sign(steps) : 0, m_DragRow ? 0 : Math.Sign(steps));
            }
        }
        ShiftLine(m_DragRow, m_DragLine, steps, false);
    }

    /// <summary>
    /// Drops a drag in progress and puts its line back in place.
    /// </summary>
    public void ResetDragPos()
    {
        if (m_Locked)
        {
            int length = m_DragRow ? Width : Height;
            for (int i = 0; i < length; i++)
            {
                LineTile(i).forcePosition(m_DragRow ? i : m_DragLine, m_DragRow ? m_DragLine : i);
            }
        }
        m_Pressed = false;
        m_Locked = false;
    }

    private TileView LineTile(int i)
    {
        return m_DragRow ? m_Tiles[i, m_DragLine] : m_Tiles[m_DragLine, i];
    }

    /// <summary>
    /// Rotates a row (or column) by steps cells and sends its tiles gliding there. With fromOutside
    /// the tiles that wrap start beyond the opposite edge, so every tile travels the same way.
    /// </summary>
    private void ShiftLine(bool row, int line, int steps, bool fromOutside)
    {
        int length = row ? Width : Height;
        TileView[] old = new TileView[length];
        for (int i = 0; i < length; i++)
        {
            old[i] = row ? m_Tiles[i, line] : m_Tiles[line, i];
        }
        for (int i = 0; i < length; i++)
        {
            int to = ((i + steps) % length + length) % length;
            if (row)
            {
                m_Tiles[to, line] = old[i];
            }
            else
            {
                m_Tiles[line, to] = old[i];
            }
            if (fromOutside && to != i + steps)
            {
                old[i].forcePosition(row ? to - steps : line, row ? line : to - steps);
            }
            old[i].updatePosition(row ? to : line, row ? line : to);
        }
    }

    /// <summary>
    /// A forced one-cell shift of a tile row (an event's, not a move).
    /// </summary>
    public void shiftHorizontal(int line, int direction)
    {
        ShiftLine(true, line, direction, true);
    }

    /// <summary>
    /// Ends every glide at once: each tile jumps to its cell and its move is closed.
    /// </summary>
    public void ForceTilesPositions()
    {
        int stopped = 0;
        foreach (TileView tile in m_Tiles)
        {
            stopped += tile.isInMove ? 1 : 0;
            tile.isInMove = false;
        }
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                m_Tiles[x, y].forcePosition(x, y);
            }
        }
        for (int i = 0; i < stopped; i++)
        {
            endTileMove();
        }
    }

    /// <summary>
    /// Undo: puts every tile back where the array says and hands back one move.
    /// </summary>
    public void RestoreToState(TileView[,] state)
    {
        ForceTilesPositions();
        m_Tiles = (TileView[,])state.Clone();
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                m_Tiles[x, y].updatePosition(x, y);
            }
        }
        MovesSinceStart = Mathf.Max(0, MovesSinceStart - 1);
    }

    /// <summary>
    /// A tile is in a wrong place when its id differs from the target of its cell; a chameleon is
    /// right on any coloured cell. shift looks that many cells further along the row (0: the cell
    /// itself).
    /// </summary>
    public bool isWrongPlace(Vector2 pos, int shift)
    {
        int x = ((Mathf.RoundToInt(pos.x) + shift) % Width + Width) % Width;
        int y = Mathf.RoundToInt(pos.y);
        TileView tile = m_Tiles[x, y];
        int target = TargetId(x, y);
        if (tile.Id == target)
        {
            return false;
        }
        return !(target != TileView.EMPTY_TILE_ID && tile.Id != TileView.EMPTY_TILE_ID && tile.IsChameleon);
    }

    public bool IsCompleted()
    {
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                if (isWrongPlace(new Vector2(x, y), 0))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Raises GAME_FINISH when the board is complete.
    /// </summary>
    public void CheckGameFinish()
    {
        if (IsCompleted())
        {
            RaiseEvent(EventType.GAME_FINISH);
        }
    }

    public Transform GetTilesParent()
    {
        if (m_TilesParent == null)
        {
            m_TilesParent = GameObject.Find("PlayRoot").transform;
        }
        return m_TilesParent;
    }

    public Vector3 GetTilesScale()
    {
        return m_Tiles[0, 0].GetTilesScale();
    }

    /// <summary>
    /// Local position of a cell under PlayRoot, the same space the tiles use, at GridEvent.DEPTH:
    /// what is placed there (enemies, line effectors) is in front of the tiles, and a tap reaches it.
    /// </summary>
    public Vector3 GetTilesPosition(int x, int y)
    {
        return new Vector3(x * CellSizeUnits, y * CellSizeUnits, GridEvent.DEPTH);
    }

    public bool IsTileEmpty(int x, int y)
    {
        return m_Tiles[x, y].Id == TileView.EMPTY_TILE_ID;
    }

    /// <summary>
    /// Empty now and empty in the target picture.
    /// </summary>
    public bool AreCurrentAndInitialTilesEmpty(int x, int y)
    {
        return IsTileEmpty(x, y) && TargetId(x, y) == TileView.EMPTY_TILE_ID;
    }

    /// <summary>
    /// A live enemy of the current map at map cell (x, mapY).
    /// </summary>
    public bool IsTileHasEnemy(int x, int mapY)
    {
        if (CurrentMap.enemies == null)
        {
            return false;
        }
        foreach (Enemy enemy in CurrentMap.enemies)
        {
            if (enemy.IsAlive && enemy.X == x && enemy.Y == mapY)
            {
                return true;
            }
        }
        return false;
    }

    public int GetTilesId(int x, int y)
    {
        return m_Tiles[x, y].Id;
    }

    public void ChangeTileColor(int x, int y, int id)
    {
        m_Tiles[x, y].setId(id);
    }

    public bool IsTileChameleon(int x, int y)
    {
        return m_Tiles[x, y].IsChameleon;
    }

    /// <summary>
    /// Highlights the chips the chameleon booster can pick (coloured, not chameleon yet); false
    /// when there are none.
    /// </summary>
    public bool ActivateTiles()
    {
        bool any = false;
        foreach (TileView tile in m_Tiles)
        {
            if (tile.Id != TileView.EMPTY_TILE_ID && !tile.IsChameleon)
            {
                tile.Activate();
                any = true;
            }
        }
        return any;
    }

    public void DeactivateTiles()
    {
        foreach (TileView tile in m_Tiles)
        {
            tile.Deactivate();
        }
    }

    public bool IsAllChameleon()
    {
        foreach (TileView tile in m_Tiles)
        {
            if (tile.Id != TileView.EMPTY_TILE_ID && !tile.IsChameleon)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Chips in their right place play their idle animation; the others stand still.
    /// </summary>
    public void PlayTilesAnimation()
    {
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                m_Tiles[x, y].SetAnimationState(!isWrongPlace(new Vector2(x, y), 0));
            }
        }
    }

    /// <summary>
    /// Target id of tile cell (x, tile row y) in the map picture.
    /// </summary>
    private int TargetId(int x, int y)
    {
        return CurrentMap.getMapData(x, Height - 1 - y);
    }

    /// <summary>
    /// The pointer in PlayRoot's local space.
    /// </summary>
    private Vector2 PointerPosition()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return GetTilesParent().InverseTransformPoint(world);
    }

    private void RaiseEvent(EventType type)
    {
        if (OnEventComplete != null)
        {
            OnEventComplete(type);
        }
    }
}
