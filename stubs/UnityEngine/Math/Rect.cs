// Stand-in for UnityEngine.Rect: an axis-aligned rectangle (x, y = min corner).
using System;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Rect.</summary>
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// x, y and width are read-only here, and only height has a setter. In Unity all four can
        /// be set.
        /// </summary>
        public float x => m_XMin;
        public float y => m_YMin;
        public float width => m_Width;
        public float height { get => m_Height; set => m_Height = value; }
        public Vector2 size => new Vector2(m_Width, m_Height);
        public Vector2 min => new Vector2(xMin, yMin);
        public float xMin => Math.Min(m_XMin, m_XMin + m_Width);
        public float yMin => Math.Min(m_YMin, m_YMin + m_Height);
        public float xMax => Math.Max(m_XMin, m_XMin + m_Width);
        public float yMax => Math.Max(m_YMin, m_YMin + m_Height);

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
    }
}
