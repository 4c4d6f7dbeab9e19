// Stand-in for Unity's 2D colliders (Collider2D, CircleCollider2D, BoxCollider2D): shapes for the
// mouse hit test that sends OnMouseDown/OnMouseUpAsButton.
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Collider2D.</summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        /// <summary>True when the world point lies inside the shape (z ignored).</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Inside(new Vector2(local.x - offset.x, local.y - offset.y));
        }

        internal abstract bool Inside(Vector2 local);

        /// <summary>The enabled collider under a screen point, nearest to the main camera first.</summary>
        internal static Collider2D HitAtScreenPoint(Vector3 screen)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return null;
            }
            Vector3 world = cam.ScreenToWorldPoint(screen);
            return World.Behaviours.OfType<Collider2D>()
                .Where(c => !c.m_Destroyed && c.isActiveAndEnabled && c.gameObject.IsLive && c.OverlapPoint(world))
                .OrderBy(c => c.transform.position.z)
                .FirstOrDefault();
        }
    }

    /// <summary>Stand-in for Unity's CircleCollider2D.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Inside(Vector2 local) => local.sqrMagnitude <= radius * radius;
    }

    /// <summary>Stand-in for Unity's BoxCollider2D.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Inside(Vector2 local) => System.Math.Abs(local.x) <= size.x / 2f && System.Math.Abs(local.y) <= size.y / 2f;
    }
}
