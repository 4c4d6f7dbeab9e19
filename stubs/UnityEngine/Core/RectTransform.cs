// Stand-in for UnityEngine.RectTransform: a Transform placed by anchors, pivot and size inside its
// parent's rectangle; localPosition follows the parent's rect as in Unity.
namespace UnityEngine
{
    /// <summary>Stand-in for Unity's RectTransform.</summary>
    public class RectTransform : Transform
    {
        /// <summary>Stand-in for RectTransform.Axis (only the axis the game sizes).</summary>
        public enum Axis
        {
            Horizontal
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        /// <summary>Replaces a plain Transform by a RectTransform, keeping place, parent and children.</summary>
        internal static RectTransform Replace(Transform old)
        {
            if (old is RectTransform existing)
            {
                return existing;
            }
            GameObject go = old.gameObject;
            var rt = new RectTransform
            {
                m_GameObject = go,
                m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale,
                m_Parent = old.m_Parent,
                m_Children = old.m_Children
            };
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            }
            foreach (Transform child in rt.m_Children)
            {
                child.m_Parent = rt;
            }
            go.m_Components[0] = rt;
            rt.SetLocalPosition(old.m_LocalPosition);
            old.m_Destroyed = true;
            return rt;
        }

        /// <summary>Changing anchors or pivot keeps anchoredPosition and sizeDelta (the rect moves), as in Unity.</summary>
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z);
            set
            {
                m_AnchoredPosition = value;
                m_LocalPosition.z = value.z;
            }
        }

        /// <summary>The rectangle in local space: size from anchors and sizeDelta, origin at -pivot * size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        /// <summary>Sets the width (the only axis here), keeping the anchors.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            m_SizeDelta.x = size - ParentSize().x * (m_AnchorMax.x - m_AnchorMin.x);
        }

        private Vector2 ParentSize() => m_Parent is RectTransform p ? p.rect.size : Vector2.zero;

        private Vector2 Size() => Vector2.Scale(ParentSize(), m_AnchorMax - m_AnchorMin) + m_SizeDelta;

        /// <summary>Where anchoredPosition is measured from, in the parent's local space.</summary>
        private Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            Vector2 anchor = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return pr.min + Vector2.Scale(anchor, pr.size);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = AnchorReference() + m_AnchoredPosition;
            return new Vector3(p.x, p.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = (Vector2)value - AnchorReference();
            m_LocalPosition.z = value.z;
        }
    }
}
