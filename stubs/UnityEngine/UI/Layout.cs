// Stand-in for UnityEngine.UI's layout groups, ScrollRect and the Outline effect: they keep
// their settings; ScrollRect's normalized position and a mouse drag over it move its content as Unity's do.
namespace UnityEngine.UI
{
    /// <summary>Stand-in for Unity's HorizontalOrVerticalLayoutGroup (children are not rearranged).</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        [SerializeField]
        protected float m_Spacing;

        public float spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }
    }

    /// <summary>Stand-in for Unity's HorizontalLayoutGroup.</summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    /// <summary>Stand-in for Unity's VerticalLayoutGroup.</summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    /// <summary>Stand-in for Unity's Outline effect.</summary>
    public class Outline : MonoBehaviour
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }
    }

    /// <summary>Stand-in for Unity's ScrollRect (vertical scrolling of content inside the ScrollRect's own rect).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        private RectTransform ViewRect => (RectTransform)transform;

        /// <summary>0 shows the bottom of the content, 1 its top.</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                GetBounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize);
                if (contentSize <= viewSize)
                {
                    return viewMin > contentMin ? 1f : 0f;
                }
                return (viewMin - contentMin) / (contentSize - viewSize);
            }
            set
            {
                GetBounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize);
                float wantedMin = viewMin - value * (contentSize - viewSize);
                Vector3 p = m_Content.localPosition;
                // Local offset in the view converted to the content parent's space.
                float scale = ViewRect.lossyScale.y / m_Content.parent.lossyScale.y;
                p.y += (wantedMin - contentMin) * scale;
                m_Content.localPosition = p;
            }
        }

        private bool m_Dragging;
        private Vector3 m_DragFrom;

        /// <summary>
        /// Stand-in for the drag events: a mouse drag that starts over the view moves the content
        /// vertically with the pointer, kept inside the content's bounds (Clamped movement).
        /// </summary>
        private void Update()
        {
            RectTransform view = ViewRect;
            Vector3 mouse = view.InverseTransformPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                m_Dragging = view.rect.Contains(new Vector2(mouse.x, mouse.y));
            }
            else if (m_Dragging && Input.GetMouseButton(0))
            {
                Vector3 p = m_Content.localPosition;
                p.y += (mouse.y - m_DragFrom.y) * view.lossyScale.y / m_Content.parent.lossyScale.y;
                m_Content.localPosition = p;
                verticalNormalizedPosition = Mathf.Clamp01(verticalNormalizedPosition);
            }
            else
            {
                m_Dragging = false;
            }
            m_DragFrom = mouse;
        }

        /// <summary>Bottom and height of the view and of the content, in the view's local space.</summary>
        private void GetBounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            RectTransform view = ViewRect;
            Rect vr = view.rect;
            viewMin = vr.yMin;
            viewSize = vr.height;
            Rect cr = m_Content.rect;
            float a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.xMin, cr.yMin))).y;
            float b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.xMin, cr.yMax))).y;
            contentMin = Mathf.Min(a, b);
            contentSize = Mathf.Abs(b - a);
        }
    }
}
