// Stand-in for UnityEngine.UI.Text: keeps the string it shows (nothing is drawn).
namespace UnityEngine.UI
{
    /// <summary>Stand-in for Unity's Text.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
    }
}
