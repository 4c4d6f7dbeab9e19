/*
 * Builds a flat preview mesh of a game map: one quad for each cell whose data is non-negative. The
 * mesh is centred on the object and scaled so the map's longer side spans maxSize. Awake must run
 * before setMap, because it creates the mesh and the buffers and reads the main camera. setMap
 * stores the map and rebuilds the mesh from empty buffers. Quads use palette colours when the map
 * is coloured and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[ RequireComponent( typeof( MeshFilter ) ) ]
[ RequireComponent( typeof( MeshRenderer ) ) ]
public class GridPreview : MonoBehaviour
{
    private Mesh      mesh = null;
    private GameMap   gameMap;
    private System.Collections.Generic.List< Vector3 > verts;
    private System.Collections.Generic.List< int >     tris;
    private System.Collections.Generic.List< Color >   cols;
    private GameGrid  grid;
    private Camera    mainCamera;
    private float     pixelsToWorld;    
    private float     tileSize  = 0.0f;

    public float maxSize      = 0.125f;
    public float extraFramePixels = 4.0f;


    private void Awake()
    {
        verts = new System.Collections.Generic.List<Vector3>();
        tris  = new System.Collections.Generic.List<int>();
        cols  = new System.Collections.Generic.List< Color >();

        mesh             = new Mesh();
        MeshFilter mf    = GetComponent( typeof( MeshFilter ) ) as MeshFilter;
        mf.sharedMesh    = mesh;

        mainCamera       = Camera.main;
        // World units per screen pixel for an orthographic camera; for example, orthographicSize 5
        // over 1000 pixels gives 0.01.
        pixelsToWorld    = mainCamera.orthographicSize * 2.0f / mainCamera.pixelHeight;
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setMap( GameMap aMap, GameGrid grid )
    {
        gameMap      = aMap;
        this.grid    = grid;
        generateMesh();
    }


    /// <summary>
    /// Starts from empty lists, so a second map replaces the quads of the first.
    /// </summary>
    void generateMesh()
    {
        mesh.Clear();
        verts.Clear();
        tris.Clear();
        cols.Clear();
        Vector3 anchor = Vector3.zero;

        // For example, maxSize 0.125 with a 10 by 5 map gives a tile size of 0.0125, so the
        // preview is 0.125 wide and 0.0625 tall.
        tileSize = maxSize / Mathf.Max( gameMap.width, gameMap.height );
        // The anchor centres the quads on the origin; for the 10-wide example, x runs from -0.0625
        // to 0.0625.
        anchor.x = -gameMap.width  * 0.5f * tileSize;
        anchor.y = -gameMap.height * 0.5f * tileSize;
        for ( int y = 0; y < gameMap.height; y++ )
        {
            for ( int x = 0; x < gameMap.width; x++ )
            {
                // Map rows are read in reverse: mesh row 0 takes map row height-1. Because mesh y
                // grows upward, the map's first row ends up at the top.
                int d = gameMap.getMapData( x, gameMap.height - 1 - y );
                if ( d >= 0 )
                {
                    // i is this quad's first vertex index, so the triangle indices point at the
                    // four vertices just added.
                    int i = verts.Count;
                    verts.Add( new Vector3( x * tileSize,       y * tileSize,       0f ) + anchor );
                    verts.Add( new Vector3( ( x + 1 ) * tileSize, y * tileSize,       0f ) + anchor );
                    verts.Add( new Vector3( ( x + 1 ) * tileSize, ( y + 1 ) * tileSize, 0f ) + anchor );
                    verts.Add( new Vector3( x * tileSize,       ( y + 1 ) * tileSize, 0f ) + anchor );
                    // The two triangles (2,1,0) and (0,3,2) are clockwise in the x-y plane, which
                    // Unity treats as front-facing for a camera looking along +z.
                    tris.Add( i + 2 );
                    tris.Add( i + 1 );
                    tris.Add( i + 0 );
                    tris.Add( i + 0 );
                    tris.Add( i + 3 );
                    tris.Add( i + 2 );

                    Color color = Color.white;
                    if ( gameMap.isColored )
                    {
                        // The cell value indexes the palette directly, so the palette needs an
                        // entry for every value the map uses.
                        color = gameMap.palette[d];
                    }

                    // Four colours per quad keep the colour list the same length as the vertex
                    // list, as Mesh.colors requires.
                    cols.Add( color );
                    cols.Add( color );
                    cols.Add( color );
                    cols.Add( color );
                }
            }
        }

        // Vertices are assigned before triangles, so after Clear the triangle indices never point
        // past the vertex array.
        mesh.vertices  = verts.ToArray();
        mesh.colors    = cols.ToArray();
        mesh.triangles = tris.ToArray();

        updateFrames();
    }

    void updateFrames()
    {
    }

}
