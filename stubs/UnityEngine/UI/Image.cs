// Stand-in for UnityEngine.UI.Image: keeps its sprite, override sprite and fill amount.
namespace UnityEngine.UI
{
    /// <summary>Stand-in for Unity's Image.</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [System.NonSerialized]
        private Sprite m_OverrideSprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        /// <summary>Shown instead of sprite while set; reads back sprite when none is set.</summary>
        public Sprite overrideSprite
        {
            get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
            set => m_OverrideSprite = value;
        }

        /// <summary>Filled part of the image, clamped to 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }
}
