// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element's colour, material and
// mesh. Nothing is drawn, so nothing is ever rebuilt (SetAllDirty does nothing).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>Stand-in for Unity's Graphic.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        private static Texture2D s_White;

        [SerializeField]
        protected Color m_Color = Color.white;

        [SerializeField]
        protected Material m_Material;

        /// <summary>The white texture a graphic without a texture draws with.</summary>
        protected static Texture2D s_WhiteTexture => s_White ??= Texture2D.whiteTexture;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual Material material => m_Material;

        public virtual Texture mainTexture => s_WhiteTexture;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Marks the graphic for a rebuild in Unity; nothing is drawn here.</summary>
        public virtual void SetAllDirty()
        {
        }

        /// <summary>The rect transform's rect (no pixel snapping without a canvas renderer).</summary>
        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        /// <summary>Default mesh: one quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    /// <summary>Stand-in for Unity's MaskableGraphic.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>Stand-in for Unity's VertexHelper: the vertices and triangles a graphic builds.</summary>
    public class VertexHelper
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly List<Color32> m_Colors = new List<Color32>();
        private readonly List<Vector2> m_Uv0S = new List<Vector2>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount => m_Positions.Count;

        public void Clear()
        {
            m_Positions.Clear();
            m_Colors.Clear();
            m_Uv0S.Clear();
            m_Indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            m_Positions.Add(position);
            m_Colors.Add(color);
            m_Uv0S.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }
    }

    /// <summary>Stand-in for Unity's ILayoutElement.</summary>
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's ICanvasRaycastFilter.</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
