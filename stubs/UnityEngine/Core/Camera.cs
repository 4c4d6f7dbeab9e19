// Stand-in for UnityEngine.Camera: an orthographic camera converting screen, viewport and world
// points for real; Render draws nothing.
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Camera (orthographic projection only).</summary>
    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => World.Behaviours.OfType<Camera>().FirstOrDefault(c => !c.m_Destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }

        /// <summary>Normalized viewport rectangle on the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get
            {
                Vector2 full = TargetSize();
                Rect r = rect;
                return new Rect(r.x * full.x, r.y * full.y, r.width * full.x, r.height * full.y);
            }
            set
            {
                Vector2 full = TargetSize();
                rect = new Rect(value.x / full.x, value.y / full.y, value.width / full.x, value.height / full.y);
            }
        }

        public int pixelHeight => (int)pixelRect.height;

        public float aspect
        {
            get => m_Aspect > 0f ? m_Aspect : pixelRect.width / pixelRect.height;
            set => m_Aspect = value;
        }

        /// <summary>When set, pixel sizes are the texture's (nothing is drawn into it).</summary>
        public RenderTexture targetTexture { get; set; }

        private Vector2 TargetSize() => targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height);

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 local = new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(local.x / (orthographicSize * aspect) / 2f + 0.5f, local.y / orthographicSize / 2f + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));

        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));

        /// <summary>Draws nothing.</summary>
        public void Render()
        {
        }
    }
}
