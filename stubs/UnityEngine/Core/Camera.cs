// Stand-in for UnityEngine.Camera: an orthographic camera converting screen and world points for
// real (through the viewport); Render draws nothing.
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Camera (orthographic projection only).</summary>
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => World.Behaviours.OfType<Camera>().FirstOrDefault(c => !c.m_Destroyed && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }

        /// <summary>Normalized viewport rectangle on the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelHeight => (int)PixelRect().height;

        /// <summary>Width over height of the camera's pixel rectangle.</summary>
        public float aspect => PixelRect().width / PixelRect().height;

        /// <summary>When set, pixel sizes are the texture's (nothing is drawn into it).</summary>
        public RenderTexture targetTexture { get; set; }

        /// <summary>The viewport rectangle in pixels of the screen (or of the target texture).</summary>
        private Rect PixelRect()
        {
            Vector2 full = targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height);
            Rect r = rect;
            return new Rect(r.x * full.x, r.y * full.y, r.width * full.x, r.height * full.y);
        }

        private Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 local = new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
            return transform.position + transform.rotation * local;
        }

        private Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(local.x / (orthographicSize * aspect) / 2f + 0.5f, local.y / orthographicSize / 2f + 0.5f, local.z);
        }

        /// <summary>The world point at screen pixel (x, y) and z world units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = PixelRect();
            return ViewportToWorldPoint(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z));
        }

        /// <summary>The screen pixel of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            Rect r = PixelRect();
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        /// <summary>Draws nothing.</summary>
        public void Render()
        {
        }
    }
}
