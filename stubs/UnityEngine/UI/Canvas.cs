// Stand-in for UnityEngine.Canvas and CanvasGroup. A root screen-space-overlay canvas drives its own
// RectTransform as Unity does: centred on the screen in pixels, scaled by scaleFactor and sized
// to the screen divided by it.
namespace UnityEngine
{
    /// <summary>Stand-in for Unity's RenderMode.</summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    /// <summary>Stand-in for Unity's Canvas.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField]
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        [SerializeField]
        private float m_ScaleFactor = 1f;

        [SerializeField]
        private int m_SortingOrder;

        public RenderMode renderMode
        {
            get => m_RenderMode;
            set
            {
                m_RenderMode = value;
                UpdateRect();
            }
        }

        /// <summary>Canvas units to screen pixels; a root screen-space canvas rescales itself to it.</summary>
        public float scaleFactor
        {
            get => m_ScaleFactor;
            set
            {
                m_ScaleFactor = value;
                UpdateRect();
            }
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        /// <summary>The screen area the canvas covers, in pixels.</summary>
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        /// <summary>Stand-in only: places a root overlay canvas as Unity does (called on Awake and on changes).</summary>
        public void UpdateRect()
        {
            if (m_RenderMode != RenderMode.ScreenSpaceOverlay || !(transform is RectTransform rt)
                || (transform.parent != null && transform.parent.GetComponentInParent<Canvas>() != null))
            {
                return;
            }
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
            rt.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        private void Awake()
        {
            UpdateRect();
        }
    }

    /// <summary>Stand-in for Unity's CanvasGroup: alpha and interactable for everything below it.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        [SerializeField]
        private bool m_Interactable = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }
}
