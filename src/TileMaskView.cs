/*
 * Creates grid overlay objects from one of three prefabs, places them at a cell position scaled by
 * the grid's cell size, and tints their sprite between an active and a normal color. Create loads
 * the prefab and parents it under the PlayRoot object, then init positions and sizes it. The mask
 * variant is also moved to z -2.
 */
using UnityEngine;

public class TileMaskView : MonoBehaviour{

    public Color activeColor = Color.green;
    public Color normalColor = Color.white;
    private tk2dSprite sprite;

    private void Awake(){
        sprite = this.GetComponent(typeof(tk2dSprite)) as tk2dSprite;
    }

    public void setColored(bool isColored,string spriteName = "round dot solid"){
    }

    public void setColor(Color c){
        if(this.sprite != null){
            this.sprite.color = c;
        }
    }

    /// <summary>
    /// setActive only chooses between the two inspector colors, and setColor skips the tint when
    /// Awake found no sprite.
    /// </summary>
    public void setActive(bool isActive){
        if(isActive){
            setColor(activeColor);
        } else {
            setColor(normalColor);
        }
    }

    public void init (Vector2 pos) {
        GameGrid grid = GameGrid.Instance;
        this.transform.localPosition = pos * grid.CellSizeUnits;
        tk2dSprite sprite = this.GetComponent(typeof(tk2dSprite)) as tk2dSprite;
        sprite.scale = new Vector3(grid.ViewCellSize, grid.ViewCellSize, grid.ViewCellSize);
    }

    /// <summary>
    /// Modes 0, 1 and 2 pick CellMask, CellFrame and CellPreview, and any other mode returns null;
    /// a PlayRoot object and a TileMaskView on the prefab are required.
    /// </summary>
    public static TileMaskView Create (Vector2 pos, int mode = 0) {
        GameObject playRoot;
        playRoot = GameObject.Find("PlayRoot");
        TileMaskView self = null;
        if (mode == 0)
        {
            GameObject prefab = Resources.Load("CellMask") as GameObject;
            GameObject gameObject = GameObject.Instantiate(prefab);
            gameObject.name = "CellMask";
            self = gameObject.GetComponent(typeof(TileMaskView)) as TileMaskView;
            self.transform.parent = playRoot.transform;

            self.init(pos);
            var p = self.transform.position;
            // Set in world space after parenting and init, so the mask ends at z -2 whatever the
            // parent's depth.
            p.z = -2;
            self.transform.position = p;
        }
        if (mode == 1)
        {
            GameObject prefab = Resources.Load("CellFrame") as GameObject;
            GameObject gameObject = GameObject.Instantiate(prefab);
            gameObject.name = "CellFrame";
            self = gameObject.GetComponent(typeof(TileMaskView)) as TileMaskView;
            self.transform.parent = playRoot.transform;

            self.init(pos);
        }
        if (mode == 2)
        {
            GameObject prefab = Resources.Load("CellPreview") as GameObject;
            GameObject gameObject = GameObject.Instantiate(prefab);
            gameObject.name = "CellPreview";
            self = gameObject.GetComponent(typeof(TileMaskView)) as TileMaskView;
            self.transform.parent = playRoot.transform;

            self.init(pos);
            GameGrid grid = GameGrid.Instance;
            // The preview also scales its transform, on top of the sprite scale that init gave it.
            gameObject.transform.localScale = new Vector3(grid.ViewCellSize, grid.ViewCellSize, grid.ViewCellSize);
        }
        return self;
    }
}
