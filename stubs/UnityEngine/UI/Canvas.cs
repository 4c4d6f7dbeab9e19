// Stand-in for UnityEngine.Canvas and CanvasGroup. A root canvas (screen-space overlay, the only
// render mode here) drives its own RectTransform as Unity does: centred on the screen in pixels,
// scaled by scaleFactor and sized to the screen divided by it.
namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Canvas.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField]
        private float m_ScaleFactor = 1f;

        [SerializeField]
        private int m_SortingOrder;

        /// <summary>Canvas units to screen pixels; a root canvas scales itself by it.</summary>
        public float scaleFactor => m_ScaleFactor;

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        /// <summary>The screen area the canvas covers, in pixels.</summary>
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        /// <summary>Places a root canvas over the screen, as Unity does.</summary>
        private void Awake()
        {
            if (!(transform is RectTransform rt) || (transform.parent != null && transform.parent.GetComponentInParent<Canvas>() != null))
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
