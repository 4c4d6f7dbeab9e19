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
            set
            {
                if (m_Sprite != value)
                {
                    m_Sprite = value;
                    SetAllDirty();
                }
            }
        }

        /// <summary>Shown instead of sprite while set; reads back sprite when none is set.</summary>
        public Sprite overrideSprite
        {
            get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
            set
            {
                if (m_OverrideSprite != value)
                {
                    m_OverrideSprite = value;
                    SetAllDirty();
                }
            }
        }

        /// <summary>Filled part of the image, clamped to 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount != v)
                {
                    m_FillAmount = v;
                    SetVerticesDirty();
                }
            }
        }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite;
                if (s != null)
                {
                    return s.texture;
                }
                return material != null && material.mainTexture != null ? material.mainTexture : s_WhiteTexture;
            }
        }
    }
}
