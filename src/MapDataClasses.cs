/*
 * GameMap holds one level. Its grid lives row-major in mapArray, and its palette is written to
 * JSON as Color32 values under the name palette. One effector slot per row and column is created
 * on first use. StarsEarned turns a move count into stars. Enemy converts its cell index into X
 * and Y against the map size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameMap
{

	public int worldID;
	public int mapID;
    public int id;
	public int width;
	public int height;
	public string data;
	public int MovesLimit = 30;
	public int[] MovesForStar = new int[3];
	public int[] mapArray;
	public bool isColored = false;
    [Newtonsoft.Json.JsonProperty("palette")]
	public List<Color32> xmlPalette {
        get { return GetXmlPalette(this.palette); }
        set { palette = GetPalette (value); }
    }

	[Newtonsoft.Json.JsonIgnore]
	public List<Color> palette;
	private MapLineEffectors[] effectors;
	public MapLineEffectors[] Effectors {
		get {
			// Allocated on first read with width plus height slots, so width and height must be
			// set first. A 5×4 map gets 9 slots, all None.
			if( effectors == null ) {
				effectors = new MapLineEffectors[width + height];
				for( int i =0; i < effectors.Length;i++){
					effectors[i] = MapLineEffectors.None;

				}
			}
			return effectors;
		}
		set {
			effectors = value;
		}
	}
    public Enemy[] enemies = null;

    public int[,] get2DArray()
    {
        int[,] array = new int[height, width];

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                // Row-major: with width 4, row 1 column 2 reads index 1 × 4 + 2 = 6.
                array[i, j] = mapArray[i * width + j];
            }
        }
        return array;
    }

    public int getMapData(int x, int y)
    {
        return mapArray[y * width + x];
    }

    public override string ToString()
    {
        string result = "[GameMap: id:" + id + " width:" + width + " height:" + height;
        for (int i = 0; i < height; i++)
        {
            result += "\n";
            for (int j = 0; j < width; j++)
            {
                result += mapArray[i * width + j] + "\t,";
            }
        }
        return result;
    }

    // levels statistics api
    public int StarsEarned(int moves) {
        // Scans from the highest star down. With MovesForStar {30, 20, 10} and 15 moves, index 2
        // fails (15 > 10) and index 1 passes, giving 2 stars. Too many moves still earns 1.
        for (int j = MovesForStar.Length - 1; j >= 0; j--) {
            if (moves <= MovesForStar [j]) {
                return j + 1;
            }
        }
        return 1;
    }

	private static List<Color32> GetXmlPalette (List<Color> src) {
        List<Color32> result = null;
        if (src != null) {
            result = new List<Color32>();
            for (var i = 0; i < src.Count; i++) {
                result.Add(src[i]);
            }
        }
        return result;
	}

    private static List<Color> GetPalette (List<Color32> src) {
		var result = new List<Color> ();
        if (src != null) {
            for (var i = 0; i < src.Count; i++) {
                result.Add (src[i]);
            }
        }
        return result;
    }
	private MapLineEffectors GetEffector(int pos, bool isRow = true){
		int actualPos = pos;
		if (!isRow){
			// Column effectors are stored after the height row entries, one per row.
			actualPos = actualPos + height;
		}
		return Effectors[actualPos];
	}

	public bool HasMultipleColors {
		get {
			if( mapArray == null) {
				return false;
			}
			var color = -1;
			foreach (int cell in this.mapArray) {
				// Cells of -1 are skipped, and the map counts as multicoloured once a second
				// distinct value appears.
				if (cell == -1) {
					continue;
				}
				if (color == -1) {
					color = cell;
				} else if( color != cell) {
					return true;
				}
				
			}
			return false;
		}
	}

    public bool HasObjectsToInteract
    {
        get
        {
            if (enemies != null && enemies.Length > 0) {
                return true;
            }
            foreach (var e in Effectors) {
                // Volcano effectors alone do not count as interactive.
                if (e == MapLineEffectors.None || e == MapLineEffectors.Volcano)
                    continue;
                return true;
            }
            return false;
        }
    }
}

[System.Serializable]
public class Enemy {
    public EnemyType type;
    public int CellIndex = -1;
    public int X { get; set; }
    public int Y { get; set; }
    int cachedWidth = 0;
    int cachedHeight = 0;
    bool alive = true;

    /// <summary>
    /// Mirrored coordinates: with width 3, X of 0 gives 2. They read the bounds cached by
    /// InitBounds, which start at zero.
    /// </summary>
    public int ReverseX {
        get { return cachedWidth - X - 1; }
    }
    public int ReverseY {
        get { return cachedHeight - Y - 1; }
    }

    public bool IsAlive {
        get { return alive; }
        set {
            alive = value;
        }
    }

    public void InitStartXY(int width, int height) {

        InitBounds(width, height);
        // Width must be non-zero. With width 3, CellIndex 7 gives X 1 and Y 2.
        X = this.CellIndex % (cachedWidth);
        Y = (this.CellIndex - X) / (cachedWidth);
    }

    public void InitBounds(int width, int height) {
        cachedWidth = width;
        cachedHeight = height;
    }
}
