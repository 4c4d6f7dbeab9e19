// Stand-in for Unity's 2D circle collider: the shape for the mouse hit test that sends
// OnMouseDown/OnMouseUpAsButton.
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's CircleCollider2D.</summary>
    public class CircleCollider2D : Behaviour
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>True when the world point lies inside the circle, in the collider's local space (z ignored).</summary>
        private bool OverlapPoint(Vector2 point)
        {
            Vector2 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return local.sqrMagnitude <= radius * radius;
        }

        /// <summary>The enabled collider under a screen point, nearest to the main camera first.</summary>
        internal static CircleCollider2D HitAtScreenPoint(Vector3 screen)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return null;
            }
            Vector3 world = cam.ScreenToWorldPoint(screen);
            return World.Behaviours.OfType<CircleCollider2D>()
                .Where(c => !c.m_Destroyed && c.isActiveAndEnabled && c.gameObject.IsLive && c.OverlapPoint(world))
                .OrderBy(c => c.transform.position.z)
                .FirstOrDefault();
        }
    }
}
