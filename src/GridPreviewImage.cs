/*
 * A UI graphic that renders a GameMap as a grid of filled discs, one per cell with a non-negative
 * color index, and falls back to the base Graphic mesh when no map is set. setMap stores the map
 * and marks the graphic dirty so OnPopulateMesh rebuilds the geometry. The sprite properties mark
 * everything dirty only on a real change, checked by SetPropertyUtility further down. Layout sizes
 * are fixed, and every raycast point is accepted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GridPreviewImage : MaskableGraphic, ISerializationCallbackReceiver, ILayoutElement, ICanvasRaycastFilter {




    [SerializeField]
    private Sprite m_Sprite;
    
    [NonSerialized]
    private Sprite m_OverrideSprite;
    

    private GameMap gameMap = null;
    private GameGrid grid = null;

    public float maxSize = 1f / 8;
    public float extraFramePixels = 4;

    public bool inGamePreview = false;


    public Sprite sprite
    {
        get
        {
            return this.m_Sprite;
        }
        set
        {
            if (SetPropertyUtility.SetClass<Sprite>(ref this.m_Sprite, value))
            {
                this.SetAllDirty();
            }
        }
    }

    public Sprite overrideSprite
    {
        get
        {
            return (!(this.m_OverrideSprite == null)) ? this.m_OverrideSprite : this.sprite;
        }
        set
        {
            if (SetPropertyUtility.SetClass<Sprite>(ref this.m_OverrideSprite, value))
            {
                this.SetAllDirty();
            }
        }
    }

    public override Texture mainTexture
    {
        get
        {
            // Texture choice: the override sprite's texture, else the material's main texture,
            // else the shared white texture.
            if (this.overrideSprite == null)
            {
                if (this.material != null && this.material.mainTexture != null)
                {
                    return this.material.mainTexture;
                }
                return Graphic.s_WhiteTexture;
            }
            else
            {
                return this.overrideSprite.texture;
            }
        }
    }


    void Awake () {

    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        
        Rect r = GetPixelAdjustedRect();
        Vector4 v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);

        if (gameMap == null)
        {
            base.OnPopulateMesh(vh);
            return;
        }

        Color32 color32 = color;

        vh.Clear();

        // Cell size in pixels; for example, a 200 px wide rect over a 10-wide map gives 20 px per
        // cell.
        float chipX = r.width / gameMap.width;
        float chipY = r.height / gameMap.height;

        for (int y = 0; y<gameMap.height; y++)
        {
            for (int x = 0; x<gameMap.width; x++)
            {

                // Map rows are read bottom-up so that map row 0 lands at the top of the rect,
                // since UI y grows upward.
                int colorIdx = gameMap.getMapData(x, gameMap.height - 1 - y);

                if (colorIdx >= 0)
                {

                    int vert = vh.currentVertCount;

                    // Only the in-game preview colors by palette or base chip color; otherwise
                    // every disc uses the graphic's color.
                    if (inGamePreview)
                    {
                        if (gameMap.isColored)
                        {
                            color32 = gameMap.palette[colorIdx];
                        } else
                        {
                            color32 = GameGrid.BASE_CHIP_COLOR;
                        }
                    }

                    int COUNT = 20;
                    float ang = 360f / COUNT;

                    Quaternion q = Quaternion.Euler(0, 0, ang);

                    // Midpoint of the cell, that is v.x + chipX * (x + 0.5) horizontally.
                    Vector3 center = new Vector2((v.x + chipX * x + (v.x + chipX * (x + 1))) / 2, (v.y + chipY * y + (v.y + chipY * (y + 1))) / 2);

                    vh.AddVert(center, color32, new Vector2(0.5f, 0.5f));

                    // The first rim point sits diagonally off center by a 3.5th of the cell. For a
                    // 20 px square cell that is about 8.1 px away, so the disc spans roughly 81%
                    // of the cell.
                    Vector3 p1 = new Vector3(center.x + chipX / 3.5f, center.y + chipY / 3.5f);

                    vh.AddVert(p1, color32, new Vector2(0, 0));

                    Vector3 prev = p1;

                    vh.AddTriangle(vert, vert + 3, vert + 4);

                    // Rotating the rim point 18 degrees 20 times adds vertices 2 through 21, and
                    // the last one lands back on the first rim point. Each step fans a triangle
                    // from the center, giving 22 vertices per disc.
                    for (int i = 2; i <= COUNT + 1; i++)
                    {
                        prev = q * (prev - center) + center;
                        vh.AddVert(prev, color32, new Vector2(0, 0));

                        vh.AddTriangle(vert, vert + (i - 1), vert + i);

                    }

                }

            }
        }

    }

    public void setMap(GameMap aMap, GameGrid grid)
    {
        this.gameMap = aMap;
        this.grid = grid;
        this.SetAllDirty();
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }

    public void CalculateLayoutInputHorizontal()
    {
    }

    public void CalculateLayoutInputVertical()
    {
    }

    public float flexibleHeight { get { return -1; } }
    public float flexibleWidth { get { return -1; } }

    public int layoutPriority { get { return 0; } }

    public float minHeight { get { return 10f; } }

    public float minWidth { get { return 10f; } }

    public float preferredHeight { get { return 100f; } }

    public float preferredWidth { get { return 100f; } }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return true;
    }


}



/// <summary>
/// Change-detecting setters: each assigns only when the value differs and returns whether it did,
/// so callers redraw only on real changes.
/// </summary>
internal static class SetPropertyUtility
{
    public static bool SetColor(ref Color currentValue, Color newValue)
    {
        if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
        {
            return false;
        }
        currentValue = newValue;
        return true;
    }

    public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
    {
        if (currentValue.Equals(newValue))
        {
            return false;
        }
        currentValue = newValue;
        return true;
    }

    public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
    {
        // Two nulls count as equal; otherwise the current value's Equals decides.
        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
        {
            return false;
        }
        currentValue = newValue;
        return true;
    }
}
