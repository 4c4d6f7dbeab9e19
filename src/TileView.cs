/*
 * Moves one chip on the game grid, keeping positions in cell units and turning them into local
 * positions by multiplying by the grid's cell size. Create instantiates the CellBlock prefab under
 * PlayRoot, and init builds the chip and places it. updatePosition starts a glide that Update
 * damps toward the target, pairing it with the grid's beginTileMove and endTileMove. On arrival
 * the tile snaps, picks a color target from the grid's wrong-place check and may destroy itself,
 * while updateColors fades the chip toward that color.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileView : MonoBehaviour {

    public GameGrid grid;
    public Color goodTileColor = Color.white;
    public Color wrongTileColor = Color.gray;
    [HideInInspector]
    public const int EMPTY_TILE_ID = -1;

    private int _id;
    public static float SpeedMultiplier = 1.0f;
    public bool isInMove = false;
    private bool _isInMove;
    private Vector3 newPosition;
    private Vector3 curVel;
    private Vector2 currentPosition;
    private ChipController chip;
    private List<Color> palette = null;
    private Color newColor;
    private Color curColor;
    public bool KillOnFinishMove { get; set; }
    public bool IsUsedInShuffle { get; set; }
    public bool IsChameleon{ get{ return chip.IsChameleon;} set{chip.IsChameleon = value;} }
    /// <summary>
    /// Id is the chip's id once a chip exists, and otherwise the stored one.
    /// </summary>
    public int Id {
        get { return (chip != null)? chip.Id : _id; }
    }
    public GameObject GO { get; private set; }

    public int CurrentX {
        get { return Mathf.RoundToInt(currentPosition.x); }
    }

    public int CurrentY {
        get { return Mathf.RoundToInt(currentPosition.y); }
    }

    public Vector2 CurrentPosition {
        get { return currentPosition;}
    }

    void Awake () {
        curColor = Color.white;
        newColor = Color.white;
    }

    private void Start ()
    {
    }

    void Update () {
        if (isInMove) {
            // The glide ends once within 0.01 units of the target; SmoothDamp's smooth time is 0.1
            // s divided by SpeedMultiplier, so 0.05 s at a multiplier of 2.
            if ((transform.localPosition - this.newPosition * grid.CellSizeUnits).magnitude > 0.01f) {
                this.transform.localPosition = Vector3.SmoothDamp(this.transform.localPosition, this.newPosition * grid.CellSizeUnits, ref this.curVel, 0.1f/SpeedMultiplier);
            }else {
                grid.endTileMove();
                isInMove = false;
                currentPosition = newPosition;
                // Snaps exactly onto the cell so that damping leaves no residual offset.
                this.transform.localPosition = newPosition * grid.CellSizeUnits;
                if(grid.isWrongPlace(newPosition, 0)){
                    newColor = wrongTileColor;
                }else{
                    newColor = goodTileColor;
                }
                if (KillOnFinishMove){
                    Destroy(this.gameObject);
                }
            }
        }
        updateColors();
    }

    void updateColors () {
        if (newColor != curColor) {
            // Each frame moves a share of the way toward the target; at 60 fps the lerp factor is
            // about 0.17.
            curColor = Color.Lerp(curColor, newColor, Time.deltaTime * 10f);
            chip.UpdateColor(curColor);
        }
    }

    public void init (Vector2 pos, int id, GameObject go, List<Color> aPallette = null) {
        palette = aPallette;
        setId(id);
        // setId runs before the chip exists, so only the tile's own id, colors and name are set
        // there; the chip gets the id through Create.
        chip = ChipController.Create(Vector2.zero, gameObject, id, palette);
        currentPosition = pos;
        newPosition = pos;
        updateSize();
        GO = go;
        this.transform.localPosition = currentPosition * grid.CellSizeUnits;
    }

    void updateSize(){
        if(chip != null){
            chip.UpdateSize(new Vector3(grid.ViewCellSize, grid.ViewCellSize, grid.ViewCellSize));
        }
    }

    public Vector3 GetTilesScale () {
        if (chip != null) {
            return chip.Scale;
        }
        return Vector3.zero;
    }

    public void setId (int _id) {
        // With a non-empty palette the id indexes it and the good and wrong colors become the same
        // entry, while EMPTY_TILE_ID and other negative ids keep the current colors.
        if (_id >= 0 && palette != null && palette.Count > 0) {
            goodTileColor = palette[_id];
            wrongTileColor = palette[_id];
        }
        this._id = _id;
        if(chip != null){
            chip.SetId (_id);
        }
        this.name = string.Format("cell id{0}", this._id);
    }

    public void updatePosition (int x, int y) {
        Vector2 p = new Vector2(x, y);
        // A move to the cell the tile is at or already gliding to returns early, so no
        // beginTileMove is issued without its matching end.
        if(this.newPosition == p){
            return;
        }
        // A tile still gliding is only redirected: its one endTileMove comes on arrival.
        bool wasInMove = this.isInMove;
        this.isInMove = true;
        this.newPosition = p;
        this.curVel = Vector3.zero;
        if (!wasInMove) {
            grid.beginTileMove();
        }
    }

    public void updateOffsetPosition (float aX, float aY) {
        // The offset is in local units, not cells, and currentPosition stays unchanged.
        this.transform.localPosition = currentPosition * grid.CellSizeUnits + new Vector2(aX, aY);
    }

    /// <summary>
    /// Jumps to a cell with no glide and no begin or end move call; a glide already in progress
    /// then ends on the next frame at this cell.
    /// </summary>
    public void forcePosition (int x, int y) {
        Vector2 p = new Vector2(x, y);
        this.currentPosition = p;
        this.newPosition = p;
        this.transform.localPosition = currentPosition * grid.CellSizeUnits;
    }

    public void Activate () {
        if(chip != null){
            chip.UpdateAura (true);
        }
    }

    public void Deactivate () {
        chip.UpdateAura (false);
    }

    public static TileView Create (Vector2 pos, GameGrid grid, int id = 0, List<Color> aPal = null) {
        GameObject playRoot = GameObject.Find("PlayRoot");
        GameObject prefab = Resources.Load ("CellBlock") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        TileView self = go.GetComponent(typeof(TileView)) as TileView;
        // The grid must be set before init, which uses it for size and position.
        self.transform.SetParent(playRoot.transform);
        self.grid = grid;
        self.init (pos, id, go, aPal);

        return self;
    }

    public void SetAnimationState (bool playState) {
        if(chip != null){
            chip.SetAnimationState (playState);
        }
    }
}
